/*
 * Represents a line through two points in the form a·x + b·y + c = 0. It uses that form to measure
 * point distance, to shift the line sideways by a set distance, and to measure the angle to
 * another line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    /// <summary>
    /// <para>表示两点确定的直线或线段。从它的两个作为标识的点可以生成平面直角坐标系中的一个线性方程。</para>
    /// <para>可以用于计算点到这个直线或线段的距离。</para>
    /// </summary>
    public readonly struct 直线或线段
    {
        /// <summary>
        /// 平面直角坐标系中的一个线性方程的系数
        /// </summary>
        private readonly double _a;

        /// <summary>
        /// 平面直角坐标系中的一个线性方程的系数
        /// </summary>
        private readonly double _b;

        /// <summary>
        /// 平面直角坐标系中的一个线性方程的系数
        /// </summary>
        private readonly double _c;

        /// <summary>
        /// 实例化 <see cref="直线或线段"/>
        /// </summary>
        /// <param name="p1">它在平面直角坐标系中的一点</param>
        /// <param name="p2">它在平面直角坐标系中的另一点</param>
        public 直线或线段(Point p1, Point p2)
        {
            // Equal points would make a and b both zero, and every later division by sqrt(a² + b²)
            // would divide by zero.
            if (p1 == p2)
            {
                throw new ArgumentException("线段的起点和终点不能是同一个点。", "p2");
            }

            Point1 = p1;
            Point2 = p2;

            this._a = p1.Y - p2.Y;              //x 的系数
            this._b = p2.X - p1.X;              //y 的系数
            this._c = p1.X * p2.Y - p2.X * p1.Y;//常量
        }

        public Point Point1 { get; }
        public Point Point2 { get; }

        /// <summary>
        /// 获取某点到此直线或线段的距离。
        /// </summary>
        /// <param name="point">某点</param>
        /// <returns>某点到此直线或线段的距离</returns>
        public double GetDistance(Point point)
        {
            // 点到直线的距离
            var x1 = point.X;
            var y1 = point.Y;
            // Measures distance to the whole infinite line, not clamped to the segment ends.
            // Example: (1,3) to the line above gives |6| / 2 = 3.
            return Math.Abs(this._a * x1 + this._b * y1 + this._c) / Math.Sqrt(this._a * this._a + this._b * this._b);
        }

        /// <summary>
        /// 获取一个具有相同方向的、远离参考点指定距离的线段。
        /// </summary>
        /// <param name="reference">参考点</param>
        /// <param name="offset">偏移距离</param>
        public 直线或线段 求远离后的新直线(Point reference, double offset)
        {
            //化成单位方向向量
            var 化成单位方向向量的分母 = Math.Sqrt(this._a * this._a + this._b * this._b) / offset;
            // (a, b) is the line's normal; dividing it by |normal| / offset scales it to length
            // offset. Example: (0,0)-(2,0) with offset 1 gives a shift of (0,1). Reference (0,5)
            // is 6 from y = -1 and 4 from y = 1, so y = -1 is returned.
            var offsetX = this._a / 化成单位方向向量的分母;
            var offsetY = this._b / 化成单位方向向量的分母;

            var 向一侧偏移后的直线 = new 直线或线段(new Point(Point1.X - offsetX, Point1.Y - offsetY), new Point(Point2.X - offsetX, Point2.Y - offsetY));
            var 向另一侧偏移后的直线 = new 直线或线段(new Point(Point1.X + offsetX, Point1.Y + offsetY), new Point(Point2.X + offsetX, Point2.Y + offsetY));

            // The farther shift wins, so a negative offset gives the same result as its absolute
            // value.
            if (向一侧偏移后的直线.GetDistance(reference) > 向另一侧偏移后的直线.GetDistance(reference))
            {
                return 向一侧偏移后的直线;
            }
            else
            {
                return 向另一侧偏移后的直线;
            }
        }

        /// <summary>
        /// 获取一个具有相同方向的、远离参考点指定距离的线段。
        /// </summary>
        /// <param name="reference">参考点</param>
        /// <param name="offset">偏移距离</param>
        public 直线或线段 求远离后的新直线(直线或线段 reference, double offset)
        {
            //化成单位方向向量
            var 化成单位方向向量的分母 = Math.Sqrt(this._a * this._a + this._b * this._b) / offset;
            var offsetX = this._a / 化成单位方向向量的分母;
            var offsetY = this._b / 化成单位方向向量的分母;

            var 向一侧偏移后的直线 = new 直线或线段(new Point(Point1.X - offsetX, Point1.Y - offsetY), new Point(Point2.X - offsetX, Point2.Y - offsetY));
            var 向另一侧偏移后的直线 = new 直线或线段(new Point(Point1.X + offsetX, Point1.Y + offsetY), new Point(Point2.X + offsetX, Point2.Y + offsetY));

            // Only the reference line's Point1 is used as the reference point.
            if (向一侧偏移后的直线.GetDistance(reference.Point1) > 向另一侧偏移后的直线.GetDistance(reference.Point1))
            {
                return 向一侧偏移后的直线;
            }
            else
            {
                return 向另一侧偏移后的直线;
            }
        }

        /// <summary>
        /// 返回此线段和另一线段相交后的夹角
        /// </summary>
        /// <param name="other">另一线段</param>
        public double AngleBetween(直线或线段 other)
        {
            var a = this._a;
            var b = this._b;
            var c = other._a;
            var d = other._b;

            // The angle between the normals equals the angle between the lines, and Abs folds it
            // into 0 to 90 degrees. Example: a horizontal and a vertical line give cos 0, so 90.
            var cosθ = Math.Abs((a * c + b * d) / (Math.Sqrt(a * a + b * b) * Math.Sqrt(c * c + d * d)));
            // Clamping keeps a rounding error above 1 from turning Acos into NaN.
            cosθ = Math.Max(0, cosθ);
            cosθ = Math.Min(1, cosθ);

            return Math.Acos(cosθ) * 180 / Math.PI;
        }
    }
}
