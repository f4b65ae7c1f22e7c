/*
 * Tests whether a point lies in a shape made of a polygon plus circles of one shared radius, and
 * gives a box around the polygon. The shape class keeps the vertices, circle centres and radius,
 * which only internal code sets, and passes them to the static helpers. A point is inside when the
 * polygon test or any circle test accepts it.
 */
using System.Linq;
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    /// <summary>
    /// Adds three 直线或线段 values to the inherited shape; only internal code sets them.
    /// </summary>
    public class DebuggablePathInfo : 两个圆角矩形相连后所得的包含途径范围的图形信息
    {
        public 直线或线段 位置连线 { get; internal set; }
        public 直线或线段 路径圆心连线1 { get; internal set; }
        public 直线或线段 路径圆心连线2 { get; internal set; }
    }

    static class Geometry2DHelper
    {
        /// <summary>
        /// Compares squared distances, so no square root is taken. For example, with centre (0,0)
        /// and radius 2, point (1,1) gives 2 ≤ 4 and is inside, while (2,1) gives 5 &gt; 4. A point
        /// on a circle counts as inside, and an empty centre list gives false.
        /// </summary>
        public static bool ContainsInCircles(Point point, Point[] 圆心坐标列表, double 圆角半径)
        {
            var 半径平方 = 圆角半径 * 圆角半径;

            foreach (var 圆心 in 圆心坐标列表)
            {
                if ((point.X - 圆心.X) * (point.X - 圆心.X) + (point.Y - 圆心.Y) * (point.Y - 圆心.Y) <= 半径平方)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The point is inside only if no edge gives a positive cross product, which suits convex
        /// polygons with one winding; edge points count as inside. For the square
        /// (0,0),(1,0),(1,1),(0,1) and point (0.5,0.5), the first pair gives -0.5. An empty array
        /// returns true.
        /// </summary>
        public static bool ContainsInPolygon(Point point, Point[] polygon)
        {
            for (int i = 0; i < polygon.Length; i++)
            {
                // Adding Length before the modulo wraps vertex 0 back to the last vertex.
                if (DoCrossProduct(point, polygon[i], polygon[(i + polygon.Length - 1) % polygon.Length]) > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 计算点相对于两点所在直线的叉积。
        /// </summary>
        private static double DoCrossProduct(Point point,
                                             Point currentPoint,
                                             Point anticlockwiseNextPoint)
        {
            //计算公式：
            //f(x1,y1,x2,y2) = (x1-x)*(y2-y)-(y1-y)* (x2-x);
            //当f > 0 时，点在直线左侧；
            //当f = 0 时，点在直线上；
            //当f < 0 时，点在直线右侧。
            return (currentPoint.X - point.X) * (anticlockwiseNextPoint.Y - point.Y)
                - (currentPoint.Y - point.Y) * (anticlockwiseNextPoint.X - point.X);
        }
    }
    public class 两个圆角矩形相连后所得的包含途径范围的图形信息
    {
        /// <summary>
        /// 表示为此多边形的拐角坐标列表。
        /// </summary>
        public Point[] 十二边形顶点 { get; internal set; }

        /// <summary>
        /// 表示多边形的空隙里的圆的圆心，即连接缝隙的部分的圆。
        /// </summary>
        public Point[] 补齐十二边形顶点空隙的六个圆的圆心 { get; internal set; }

        public double 圆角半径 { get; internal set; }

        /// <summary>
        /// Hits on edges of either part count as inside.
        /// </summary>
        public bool Contains(Point point)
        {
            return ContainsInPolygon(point) || ContainsInCircles(point);
        }

        /// <summary>
        /// The box starts as the zero-size rectangle at vertex 0, so 十二边形顶点 must hold at least one
        /// point.
        /// </summary>
        public Rect GetBounds()
        {
            var 起始计算盒子大小的点 = 十二边形顶点[0];
            var 盒子 = new Rect(起始计算盒子大小的点, new Size(0, 0));

            for (int i = 1; i < 十二边形顶点.Length; i++)
            {
                Point 要计算入盒子的点 = 十二边形顶点[i];

                盒子.Union(要计算入盒子的点);
            }

            return 盒子;
        }

        private bool ContainsInCircles(Point point)
        {
            return Geometry2DHelper.ContainsInCircles(point, 补齐十二边形顶点空隙的六个圆的圆心, 圆角半径);
        }

        private bool ContainsInPolygon(Point point)
        {
            return Geometry2DHelper.ContainsInPolygon(point, 十二边形顶点);
        }
    }
}
