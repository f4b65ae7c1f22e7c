using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 拥有前景色
    /// </summary>
    public interface IForegroundColor
    {
        /// <summary>
        /// 前景色
        /// </summary>
        Color ForegroundColor { get; set; }
    }
}
