/*
 * Supplies the pen and eraser modes used on the desktop board. Because it is disposable, its owner
 * must release it.
 */
using System;

namespace Sytazo.Paint.DesktopMode
{
    public interface IDesktopBoardModesProvider : IDisposable
    {
        /// <summary>
        /// 桌面共创模式下的笔身份
        /// </summary>
        Framework.Mode PenMode { get; }

        /// <summary>
        /// 桌面共创模式下的擦身份
        /// </summary>
        Framework.Mode EraserMode { get; }
    }
}
