using System.Windows.Ink;

namespace Sytazo.Internal.Ink
{
    /// <summary>
    /// 矩形形状笔尖，表示一个矩形的笔尖形状。
    /// </summary>
    public sealed class RectangleStylusShape : StylusShape
    {
        /// <summary>
        /// 初始化矩形形状笔尖类的新实例。
        /// </summary>
        /// <param name="width">宽度。</param>
        /// <param name="height">高度。</param>
        public RectangleStylusShape(double width, double height) : this(width, height, 0)
        {
        }

        /// <summary>
        /// 初始化矩形形状笔尖类的新实例。
        /// </summary>
        /// <param name="width">宽度。</param>
        /// <param name="height">高度。</param>
        /// <param name="rotation">旋转，由原点顺时针旋转的度数。</param>
        public RectangleStylusShape(double width, double height, double rotation) : base(StylusTip.Rectangle, width, height, rotation)
        {
        }
    }
}
