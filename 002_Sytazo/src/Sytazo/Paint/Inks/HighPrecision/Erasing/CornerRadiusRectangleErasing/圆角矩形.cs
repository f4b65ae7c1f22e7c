/*
 * Describes a rounded rectangle placed on the device by a centre position and a rotation angle in
 * degrees, and builds the outline swept when one such rectangle is joined to another. The four
 * corner-circle centres are computed once, rotated about Position, and cached; both the joining
 * geometry and the corner lookups read that cache. 与另一圆角矩形相连 pairs corner centres of the two
 * rectangles into two side lines, picks a far corner on each end, and offsets these segments by
 * Radius into twelve polygon vertices. It also returns six circle centres in matching order.
 * Contains and GetBounds delegate to a lazily created hit tester.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
    public class 圆角矩形
    {
        /// <summary>
        /// Cache for the four corner-circle centres, filled on the first read of 所有圆角的圆心. All
        /// inputs are get-only and set in the constructor, so the cached values never need
        /// refreshing.
        /// </summary>
        private Point[] _所有圆角的圆心;
        /// <summary>
        /// Created on the first Contains or GetBounds call and reused afterwards, which is valid
        /// because the shape cannot change after construction.
        /// </summary>
        private 圆角矩形HitTester _hitTester;

        /// <summary>
        /// 创建一个表示圆角矩形的几何实例。
        /// </summary>
        /// <param name="width">矩形的宽度。</param>
        /// <param name="height">矩形的高度。</param>
        /// <param name="radius">圆角半径。</param>
        /// <param name="position">此几何实例在设备上的坐标的中心点。</param>
        /// <param name="angle">此几何实例在设备上的的角度，它的角度是以设备的坐标系统的坐标轴为基础。</param>
        public 圆角矩形(double width, double height, double radius, Point position, double angle)
        {
            // Zero is accepted for width, height and radius, because the checks only reject
            // negative values.
            if (width < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(width), "圆角矩形的宽度必须大于 0。");
            }

            if (height < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(height), "圆角矩形的高度必须大于 0。");
            }

            if (radius < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(radius), "圆角矩形的圆角半径必须大于 0。");
            }

            // Each side must be at least twice the radius so the corner circles fit; width 10 with
            // radius 6 throws, while width 12 with radius 6 passes.
            if (width < radius + radius)
            {
                throw new ArgumentOutOfRangeException("width", "圆角矩形的宽度必须大于两倍的圆角半径。");
            }

            if (height < radius + radius)
            {
                throw new ArgumentOutOfRangeException("height", "圆角矩形的高度必须大于两倍的圆角半径。");
            }

            Width = width;
            Height = height;
            Radius = radius;

            Position = position;
            Angle = angle;
        }

        /// <summary>
        /// 宽度。
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// 高度。
        /// </summary>
        public double Height { get; }

        /// <summary>
        /// 圆角半径。
        /// </summary>
        public double Radius { get; }

        /// <summary>
        /// 在设备上的位置。
        /// </summary>
        public Point Position { get; }

        /// <summary>
        /// 在设备上的旋转角度。（以设备的坐标系为基础）
        /// </summary>
        public double Angle { get; }

        /// <summary>
        /// 创建一个表示两个圆角矩形相连后包含途经范围的几何实例。
        /// </summary>
        /// <param name="to">另一个圆角矩形。</param>
        /// <returns>两个圆角矩形相连后形成的图形。</returns>
        public DebuggablePathInfo 与另一圆角矩形相连(圆角矩形 to)
        {
            var result = new DebuggablePathInfo();
            // The line between the two centres is the reference for choosing which corners form
            // the long sides of the swept shape.
            var 位置连线 = new 直线或线段(Position, to.Position);
            result.位置连线 = 位置连线;
            // Each rectangle contributes the two corner centres that 求最远的圆角圆心(直线或线段) ranks
            // farthest from the centre line.
            var 当前圆角矩形到目标圆角矩形 = 求最远的圆角圆心(位置连线);
            var 目标圆角矩形到当前圆角矩形 = to.求最远的圆角圆心(位置连线);

            var 连线1 = new 直线或线段(当前圆角矩形到目标圆角矩形.Item1, 目标圆角矩形到当前圆角矩形.Item1);
            var 连线2 = new 直线或线段(当前圆角矩形到目标圆角矩形.Item2, 目标圆角矩形到当前圆角矩形.Item2);
            var 连线3 = new 直线或线段(当前圆角矩形到目标圆角矩形.Item1, 目标圆角矩形到当前圆角矩形.Item2);
            var 连线4 = new 直线或线段(当前圆角矩形到目标圆角矩形.Item2, 目标圆角矩形到当前圆角矩形.Item1);

            // The pairing whose first line makes the smaller angle with the centre line is kept,
            // which avoids connecting corners diagonally across the path.
            if (连线1.AngleBetween(位置连线) < 连线3.AngleBetween(位置连线))
            {
                result.路径圆心连线1 = 连线1;
                result.路径圆心连线2 = 连线2;
            }
            else
            {
                result.路径圆心连线1 = 连线3;
                result.路径圆心连线2 = 连线4;
            }

            var 连线1新 = result.路径圆心连线1;
            var 连线2新 = result.路径圆心连线2;

            // The two corners already used are excluded, so each rectangle picks the farthest of
            // its remaining two corners from the other rectangle's centre. This corner caps that
            // end of the path.
            var 当前圆角矩形圆角圆心 = 求最远的圆角圆心(to.Position, 连线1新.Point1, 连线2新.Point1);
            var 目标圆角矩形圆角圆心 = to.求最远的圆角圆心(Position, 连线1新.Point2, 连线2新.Point2);

            // The two side lines are shifted by Radius with 位置连线 as the reference, which turns the
            // corner-centre lines into edges of the outline.
            var 点1 = 连线1新.求远离后的新直线(位置连线, Radius);
            var 点2 = 连线2新.求远离后的新直线(位置连线, Radius);

            var 点3 = new 直线或线段(当前圆角矩形圆角圆心, 连线1新.Point1);
            var 点4 = new 直线或线段(当前圆角矩形圆角圆心, 连线2新.Point1);
            var 点5 = new 直线或线段(连线1新.Point2, 目标圆角矩形圆角圆心);
            var 点6 = new 直线或线段(目标圆角矩形圆角圆心, 连线2新.Point2);

            var a = 连线1新.Point1;
            var d = 点5.Point1;
            var c = 点6.Point2;
            var b = 点4.Point2;
            // The cap segments that join the far corner to the side corners are shifted by Radius
            // relative to their own rectangle's centre.
            var 点7 = 点3.求远离后的新直线(Position, Radius);
            var 点8 = 点4.求远离后的新直线(Position, Radius);
            var 点9 = 点5.求远离后的新直线(to.Position, Radius);
            var 点10 = 点6.求远离后的新直线(to.Position, Radius);

            // The vertices are listed in walking order around the outline: first cap, first side,
            // second cap, then the second side reversed so the polygon closes.
            result.十二边形顶点 = new[]
            {
                点7.Point1,
                点7.Point2,
                点1.Point1,
                点1.Point2,
                点9.Point1,
                点9.Point2,
                点10.Point1,
                点10.Point2,
                点2.Point2,
                点2.Point1,
                点8.Point2,
                点8.Point1,
            };

            // Each of these centres sits at a corner of the polygon where two offset edges meet; a
            // circle of 圆角半径 drawn there fills the gap between them.
            result.补齐十二边形顶点空隙的六个圆的圆心 = new[]
            {
                当前圆角矩形圆角圆心,
                a,
                d,
                目标圆角矩形圆角圆心,
                c,
                b
            };

            // When the first three circle centres turn clockwise, both arrays are reversed
            // together, so the vertices and circles keep the same winding and stay index-aligned.
            if (IsClockwise(当前圆角矩形圆角圆心, a, d))
            {
                result.十二边形顶点 = result.十二边形顶点.Reverse().ToArray();
                result.补齐十二边形顶点空隙的六个圆的圆心 = result.补齐十二边形顶点空隙的六个圆的圆心.Reverse().ToArray();
            }

            result.圆角半径 = Radius;
            return result;
        }

        /// <summary>
        /// Ranks the centres that are not excluded by Euclidean distance to point and returns the
        /// largest. First throws if every centre is excluded; with four corners and two excluded,
        /// two candidates remain.
        /// </summary>
        private Point 求最远的圆角圆心(Point point, params Point[] 不参与计算的圆角圆心集合)
        {
            return 所有圆角的圆心
                .Where(p => !不参与计算的圆角圆心集合.Contains(p))
                .Select(p => new
                {
                    Distance = Math.Sqrt((p.X - point.X) * (p.X - point.X) + (p.Y - point.Y) * (p.Y - point.Y)),
                    Point = p
                })
                .OrderByDescending(x => x.Distance)
                .First()
                .Point;
        }

        /// <summary>
        /// Returns the two corner centres farthest from the line, as ranked by line.GetDistance.
        /// </summary>
        private (Point, Point) 求最远的圆角圆心(直线或线段 line)
        {
            var 所有圆角圆心 = this.所有圆角的圆心;
            var arr = 所有圆角圆心.Select(圆心 => (line.GetDistance(圆心), 圆心))
                .OrderByDescending(x => x.Item1).ToArray();

            // When all four distances agree within 0.125, the sort order is arbitrary, so the
            // diagonal corners 0 and 2 are used. For example, a square of 10×10 with radius 1 at
            // angle 0 has every corner 4 from a horizontal line through its centre.
            if (判定长度近似相等(arr.Select(p => p.Item1).ToArray()))
            {
                return (所有圆角圆心[0], 所有圆角圆心[2]);
            }

            return (arr[0].圆心, arr[1].圆心);
        }

        /// <summary>
        /// Corners are built unrotated in the order (+x,+y), (−x,+y), (−x,−y), (+x,−y), so indices
        /// 0 and 2 are diagonal. With width 10, height 6 and radius 1 this gives (4,2), (−4,2),
        /// (−4,−2) and (4,−2) before rotation.
        /// </summary>
        private Point[] 求所有圆角的圆心()
        {
            var x1 = 已知未旋转的圆角圆心坐标求旋转后的圆角圆心坐标(Width / 2 - Radius, Height / 2 - Radius);
            var x2 = 已知未旋转的圆角圆心坐标求旋转后的圆角圆心坐标(-Width / 2 + Radius, Height / 2 - Radius);
            var x3 = 已知未旋转的圆角圆心坐标求旋转后的圆角圆心坐标(-Width / 2 + Radius, -Height / 2 + Radius);
            var x4 = 已知未旋转的圆角圆心坐标求旋转后的圆角圆心坐标(Width / 2 - Radius, -Height / 2 + Radius);
            return new[] { x1, x2, x3, x4 };
        }

        public Point[] 所有圆角的圆心 => _所有圆角的圆心 ?? (_所有圆角的圆心 = 求所有圆角的圆心());

        private Point 已知未旋转的圆角圆心坐标求旋转后的圆角圆心坐标(double x, double y)
        {
            double centerX = this.Position.X;
            double centerY = this.Position.Y;
            // Degrees are converted to radians, and the point is rotated about the origin and then
            // translated to Position. At 90° the corner (4,2) becomes (−2,4) relative to the
            // centre.
            double 度 = this.Angle * Math.PI / 180;
            return new Point(x * Math.Cos(度) - y * Math.Sin(度) + centerX, x * Math.Sin(度) + y * Math.Cos(度) + centerY);
        }

        /// <summary>
        /// Every value is compared with the first one, using a tolerance of 0.125. An empty array
        /// counts as equal.
        /// </summary>
        private static bool 判定长度近似相等(params double[] values)
        {
            if (values.Length == 0) return true;

            var value = values[0];

            return values.All(x => Math.Abs(x - value) < 0.125);
        }

        private static bool IsClockwise(Point pa, Point pb, Point pc)
        {
            // This is the cross product of the vectors from pb to pa and from pb to pc; because
            // the test uses >= 0, collinear points also count as clockwise.
            return (pa.X - pb.X) * (pc.Y - pb.Y) - (pa.Y - pb.Y) * (pc.X - pb.X) >= 0;
        }

        /// <summary>
        /// 获取是否包含了设备上的指定点。
        /// </summary>
        /// <param name="point">设备上的一个点。</param>
        /// <returns>包含时为 true；否则为 false。</returns>
        public bool Contains(Point point)
        {
            return GetHitTester().Contains(point);
        }

        /// <summary>
        /// 获取此几何形状的边界矩形。
        /// </summary>
        /// <returns>此几何形状的边界矩形。</returns>
        public Rect GetBounds()
        {
            return GetHitTester().GetBounds();
        }

        private 圆角矩形HitTester GetHitTester()
        {
            return _hitTester ?? (_hitTester = new 圆角矩形HitTester(this));
        }
    }
}
