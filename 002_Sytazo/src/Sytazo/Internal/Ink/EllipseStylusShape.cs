using System.Windows.Ink;

namespace Sytazo.Internal.Ink
{
    /// <summary>
    /// 椭圆形状笔尖，表示一个圆形的笔尖形状。
    /// </summary>
    public sealed class EllipseStylusShape : StylusShape
    {
        /// <summary>
        /// 初始化椭圆形状笔尖类的新实例。
        /// </summary>
        /// <param name="width">宽度。</param>
        /// <param name="height">高度。</param>
        /// <param name="rotation">旋转，由原点顺时针旋转的度数。</param>
        public EllipseStylusShape(double width, double height, double rotation = 0) : base(StylusTip.Ellipse, width, height, rotation)
        {
        }
    }
}
