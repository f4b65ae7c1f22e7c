/*
 * Storage form of a colour: four channel bytes, converted to and from the WPF colour.
 */
namespace Sytazo.Storage.Standard
{
    /// <summary>
    /// 可存储的颜色。
    /// </summary>
    public struct Color
    {
        /// <summary>透明度通道。</summary>
        public byte A { get; set; }

        /// <summary>红色通道。</summary>
        public byte R { get; set; }

        /// <summary>绿色通道。</summary>
        public byte G { get; set; }

        /// <summary>蓝色通道。</summary>
        public byte B { get; set; }

        /// <summary>从 WPF 颜色转换。</summary>
        public static explicit operator Color(System.Windows.Media.Color color) =>
            new Color { A = color.A, R = color.R, G = color.G, B = color.B };

        /// <summary>转换为 WPF 颜色。</summary>
        public static explicit operator System.Windows.Media.Color(Color color) =>
            System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}
