/*
 * Models the region swept by a circle moving from one centre to another: two circles plus the
 * quadrilateral joining them. 圆.求两圆轨迹线 builds that quadrilateral from each circle's diameter
 * perpendicular to the line of centres. 两圆轨迹.Contains tests a point against both circles and then
 * the quadrilateral.
 */
using System;
using System.Windows;
using Sytazo.Windows.Mathematics.Geometries;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    /// <summary>
    /// 表示由两个圆和连接它们的四边形组成的轨迹
    /// </summary>
    class 两圆轨迹
    {
        public 两圆轨迹(圆 圆1, 圆 圆2, 线段 线段1, 线段 线段2, Point[] 四边形的点集)
        {
            this.圆1 = 圆1;
            this.圆2 = 圆2;
            this.线段1 = 线段1;
            this.线段2 = 线段2;
            // Only the point count is checked; Contains assumes the four points form a convex
            // polygon in order.
            if (四边形的点集.Length != 4)
            {
                throw new ArgumentException("此点集不能表示四边形");
            }
            this.四边形的点集 = 四边形的点集;
        }

        /// <summary>
        /// 此轨迹线的其中一个圆
        /// </summary>
        public 圆 圆1 { get; }
        /// <summary>
        /// 此轨迹线的另外一个圆
        /// </summary>
        public 圆 圆2 { get; }
        /// <summary>
        /// 由起点到终点的线段
        /// </summary>
        public 线段 线段1 { get; }
        /// <summary>
        /// 由起点到终点的线段
        /// </summary>
        public 线段 线段2 { get; }

        public Point[] 四边形的点集 { get; }

        /// <summary>
        /// 返回此轨迹线形成的最小包围矩形
        /// </summary>
        public Rect GetBounds()
        {
            // The quadrilateral's corners lie on the two circles, so the union of the circles'
            // boxes already encloses it.
            var 四边形 = 圆1.Bounds;
            四边形.Union(圆2.Bounds);
            return 四边形;
        }

        /// <summary>
        /// 判断此轨迹线是否包含某点
        /// </summary>
        /// <param name="point">某一点</param>
        /// <returns>此轨迹线是否包含某点</returns>
        public bool Contains(Point point)
        {
            if (圆1.Contains(point))
            {
                return true;
            }

            if (圆2.Contains(point))
            {
                return true;
            }

            if (Geometry2DHelper.求点是否在任意凸多边形内部算法(point, 四边形的点集))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 表示一个圆的整体，包括圆心和半径
    /// </summary>
    class 圆
    {
        public 圆(Point 圆心, double 半径)
        {
            this.圆心 = 圆心;
            this.半径 = 半径;
        }

        /// <summary>
        /// 圆心
        /// </summary>
        public Point 圆心 { get; }

        /// <summary>
        /// 半径
        /// </summary>
        public double 半径 { get; }

        /// <summary>
        /// 此圆的包围矩形
        /// </summary>
        public Rect Bounds
        {
            get
            {
                var center = 圆心;
                var radius = 半径;
                return new Rect(new Point(center.X - radius, center.Y - radius), new Size(radius * 2, radius * 2));
            }
        }

        /// <summary>
        /// 判断此圆是否包含某点
        /// </summary>
        /// <param name="point">某一点</param>
        /// <returns>此圆是否包含某点</returns>
        public bool Contains(Point point)
        {
            var radiusSquared = 半径 * 半径;
            // Comparing squared distances avoids a square root; points on the circle count as
            // inside.
            return (point - 圆心).LengthSquared <= radiusSquared;
        }

        /// <summary>
        /// 求此圆与另一个圆之间的轨迹线
        /// </summary>
        /// <param name="另一个圆">另一个圆</param>
        /// <returns>两圆轨迹</returns>
        public 两圆轨迹 求两圆轨迹线(圆 另一个圆)
        {
            var 圆心1 = 圆心;
            var 圆心2 = 另一个圆.圆心;
            var 半径1 = 半径;
            var 半径2 = 另一个圆.半径;

            // (cos, -sin) equals (dy, -dx) divided by the length of 圆心1 - 圆心2, which is a unit
            // vector perpendicular to the line of centres.
            var 圆心连线 = 圆心1 - 圆心2;
            var cos = 圆心连线.GetCos();
            var sin = 圆心连线.GetSin();

            // Example: centres (10,0) and (0,0) with radius 2 give cos 0 and sin 1. The points are
            // (10,-2), (10,2), (0,2), (0,-2), a rectangle walked in order; unequal radii give a
            // trapezoid.
            var 点1 = new Point(圆心1.X + 半径1 * cos, 圆心1.Y - 半径1 * sin);
            var 点2 = new Point(圆心1.X - 半径1 * cos, 圆心1.Y + 半径1 * sin);
            var 点3 = new Point(圆心2.X - 半径2 * cos, 圆心2.Y + 半径2 * sin);
            var 点4 = new Point(圆心2.X + 半径2 * cos, 圆心2.Y - 半径2 * sin);

            // 线段1 and 线段2 are the two sides that run from the first circle to the second.
            var 线段1 = new 线段(点1, 点4);
            var 线段2 = new 线段(点2, 点3);

            return new 两圆轨迹(this, 另一个圆, 线段1, 线段2, new[] { 点1, 点2, 点3, 点4 });
        }
    }

    /// <summary>
    /// 表示由两点确定的线段
    /// </summary>
    class 线段
    {
        public 线段(Point a, Point b)
        {
            A = a;
            B = b;
        }

        public Point A { get; }
        public Point B { get; }
    }
}
