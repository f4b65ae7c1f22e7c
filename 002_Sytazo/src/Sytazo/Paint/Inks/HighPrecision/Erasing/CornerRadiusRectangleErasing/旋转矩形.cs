using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    /// <summary>
    /// 表示一个由四个顶点确定的旋转矩形。
    /// </summary>
    class 旋转矩形
    {
        public 旋转矩形(Point a, Point b, Point c, Point d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public Point A { get; }
        public Point B { get; }
        public Point C { get; }
        public Point D { get; }

        public bool Contains(Point point)
        {
            //向量 AM
            var am = point - A;
            //向量 AB
            var ab = B - A;
            //向量 AM 与 AB 的点积，以及 AB 与自身的点积
            var am_ab = am * ab;
            var ab_ab = ab * ab;

            //向量 AC
            var ac = C - A;
            //向量 AM 与 AC 的点积，以及 AC 与自身的点积
            var am_ac = am * ac;
            var ac_ac = ac * ac;

            if (am_ab > 0 && am_ab < ab_ab && am_ac > 0 && am_ac < ac_ac)
            {
                return true;
            }

            return false;
        }
    }
}
