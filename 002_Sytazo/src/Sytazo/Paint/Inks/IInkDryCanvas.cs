using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 支持墨迹的Drycanvas
    /// </summary>
    internal interface IInkDryCanvas
    {
        /// <summary>
        /// 墨迹同步器
        /// </summary>
        IInkSynchronizer InkSynchronizer { get; set; }

        /// <summary>
        /// 原始墨迹标签
        /// </summary>
        InkCanvas InkCanvas { get; }
    }
}
