/*
 * Tests whether a point lies in a convex polygon by checking that it stays on the same side of
 * every edge.
 */
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    static class Geometry2DHelper
    {
        /// <summary>
        /// 求点是否在任意凸多边形内部算法
        /// </summary>
        /// <param name="点">要判断的点</param>
        /// <param name="多边形的顶点集">多边形的顶点集合，顺时针或逆时针</param>
        /// <returns>点是否在多边形的内部</returns>
        public static bool 求点是否在任意凸多边形内部算法(Point 点, Point[] 多边形的顶点集)
        {
            //基本思想是通过判断点是不是永远在边的一侧（叉积符号是不是永远是一个符号）
            bool? isPositive = null;
            // Edge i runs to vertex i+1, and the last edge wraps back to vertex 0. Example: the
            // square (0,0),(1,0),(1,1),(0,1) with point (0.5,0.5) gives a cross product of 0.5 on
            // every edge, so the result is true.
            for (int i = 0; i < 多边形的顶点集.Length; i++)
            {
                var b个点索引 = i + 1;
                if (i == 多边形的顶点集.Length - 1)
                {
                    b个点索引 = 0;
                }
                var a = 多边形的顶点集[i];
                var b = 多边形的顶点集[b个点索引];
                var s = Vector.CrossProduct(b - a, 点 - a);
                // A zero cross product, meaning the point is on an edge's line, sets no sign, so
                // boundary points count as inside. An empty vertex array returns true.
                if (s > 0)
                {
                    if (!isPositive.HasValue)
                    {
                        isPositive = true;
                    }
                    else
                    {
                        if (isPositive == false)
                        {
                            return false;
                        }
                    }
                }
                else if (s < 0)
                {
                    if (!isPositive.HasValue)
                    {
                        isPositive = false;
                    }
                    else
                    {
                        if (isPositive == true)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
