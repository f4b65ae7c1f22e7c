/*
 * Hit-tests a rotated rounded rectangle as two crossing rectangles plus one circle per corner. The
 * constructor builds each rectangle's corners relative to the shape's centre, rotates them, and
 * moves them to Position.
 */
using System;
using System.Linq;
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    internal class 圆角矩形HitTester
    {
        /// <summary>
        /// Position and 旋转角度弧度 must be set before the rectangles are built, because the rotation
        /// helper reads both.
        /// </summary>
        public 圆角矩形HitTester(圆角矩形 圆角矩形)
        {
            var width = 圆角矩形.Width;
            var height = 圆角矩形.Height;
            var radius = 圆角矩形.Radius;

            Position = 圆角矩形.Position;
            // Converts Angle from degrees to radians, so 90 becomes π/2.
            旋转角度弧度 = 圆角矩形.Angle * Math.PI / 180;

            // 矩形1 is narrowed by the radius on the left and right. For width 10, height 6 and
            // radius 2, it spans x -3..3 and y -3..3.
            var ax = radius - width / 2;
            var ay = -height / 2;
            var bx = width / 2 - radius;
            var by = ay;
            var cx = ax;
            var cy = height / 2;
            var dx = bx;
            var dy = cy;

            矩形1 = 创建旋转之后的矩形(ax, ay, bx, by, cx, cy, dx, dy);

            // 矩形2 is narrowed at the top and bottom. With the same numbers, it spans x -5..5 and y
            // -1..1.
            var e = -width / 2;
            var f = radius - height / 2;
            var g = width / 2;
            var h = f;
            var i = e;
            var j = height / 2 - radius;
            var k = g;
            var l = j;

            矩形2 = 创建旋转之后的矩形(e, f, g, h, i, j, k, l);
            所有圆角的圆心 = 圆角矩形.所有圆角的圆心;
            圆角半径 = 圆角矩形.Radius;
        }

        public bool Contains(Point point)
        {
            // Inside either rectangle or any corner circle counts as a hit.
            return 矩形1.Contains(point) || 矩形2.Contains(point) || Geometry2DHelper.ContainsInCircles(point, 所有圆角的圆心, 圆角半径);
        }

        private 旋转矩形 创建旋转之后的矩形(double ax, double ay, double bx, double by, double cx, double cy, double dx, double dy)
        {
            var 旋转后的a点 = 已知未旋转的相对圆角矩形中心点的坐标求旋转后的相对于零点的坐标(ax, ay);
            var 旋转后的b点 = 已知未旋转的相对圆角矩形中心点的坐标求旋转后的相对于零点的坐标(bx, by);
            var 旋转后的c点 = 已知未旋转的相对圆角矩形中心点的坐标求旋转后的相对于零点的坐标(cx, cy);
            var 旋转后的d点 = 已知未旋转的相对圆角矩形中心点的坐标求旋转后的相对于零点的坐标(dx, dy);
            return new 旋转矩形(旋转后的a点, 旋转后的b点, 旋转后的c点, 旋转后的d点);
        }

        public 旋转矩形 矩形1 { get; }

        public 旋转矩形 矩形2 { get; }

        public Point[] 所有圆角的圆心 { get; }

        public double 圆角半径 { get; }

        public Point Position { get; }

        public double 旋转角度弧度 { get; }

        /// <summary>
        /// Applies the standard rotation, then adds the centre. At 90° the offset (1,0) becomes
        /// (0,1) plus Position.
        /// </summary>
        private Point 已知未旋转的相对圆角矩形中心点的坐标求旋转后的相对于零点的坐标(double x, double y)
        {
            double centerX = this.Position.X;
            double centerY = this.Position.Y;
            double 度 = this.旋转角度弧度;
            return new Point(x * Math.Cos(度) - y * Math.Sin(度) + centerX, x * Math.Sin(度) + y * Math.Cos(度) + centerY);
        }

        public Rect GetBounds()
        {
            var 起始计算盒子大小的点 = 矩形1.A;
            var 盒子 = new Rect(起始计算盒子大小的点, new Size(0, 0));
            var 点集合 = new Point[] { 矩形1.A, 矩形1.B, 矩形1.C, 矩形1.D, 矩形2.A, 矩形2.B, 矩形2.C, 矩形2.D };

            foreach (var 要计算入盒子的点 in 点集合)
            {
                盒子.Union(要计算入盒子的点);
            }

            // 旋转后圆角会超出八个顶点，按圆角所在的圆补齐
            foreach (var 圆心 in 所有圆角的圆心)
            {
                盒子.Union(new Rect(圆心.X - 圆角半径, 圆心.Y - 圆角半径, 圆角半径 * 2, 圆角半径 * 2));
            }

            return 盒子;
        }
    }
}
