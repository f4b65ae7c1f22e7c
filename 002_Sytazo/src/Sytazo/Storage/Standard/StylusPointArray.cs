/*
 * Storage form of a stylus point list: X, Y and pressure of each point, converted to and from a
 * StylusPointCollection.
 */
using System.Linq;
using System.Windows.Input;

namespace Sytazo.Storage.Standard
{
    /// <summary>
    /// 可存储的触笔点集。
    /// </summary>
    public class StylusPointArray
    {
        /// <summary>各点的 X 坐标。</summary>
        public double[] X { get; set; }

        /// <summary>各点的 Y 坐标。</summary>
        public double[] Y { get; set; }

        /// <summary>各点的压感。</summary>
        public float[] Pressure { get; set; }

        /// <summary>从触笔点集合转换。</summary>
        public static explicit operator StylusPointArray(StylusPointCollection points) => new StylusPointArray
        {
            X = points.Select(p => p.X).ToArray(),
            Y = points.Select(p => p.Y).ToArray(),
            Pressure = points.Select(p => p.PressureFactor).ToArray()
        };

        /// <summary>转换为触笔点集合。</summary>
        public static explicit operator StylusPointCollection(StylusPointArray array) =>
            new StylusPointCollection(array.X.Select((x, i) => new StylusPoint(x, array.Y[i], array.Pressure[i])));
    }
}
