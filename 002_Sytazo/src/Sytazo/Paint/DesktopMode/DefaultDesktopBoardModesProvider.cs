/*
 * Supplies the pen and eraser modes for the desktop board, creating each one the first time it is
 * asked for and reusing it afterwards. Dispose switches off and disposes the pen mode, but only if
 * it was ever created.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks;
using System;

namespace Sytazo.Paint.DesktopMode
{
    /// <summary>
    /// 默认的主机应用模式提供程序。
    /// </summary>
    public class DefaultDesktopBoardModesProvider : IDesktopBoardModesProvider
    {
        private bool disposedValue;
        /// <summary>
        /// Lazy, so a mode that is never used is never built, and repeated reads return one
        /// instance.
        /// </summary>
        private readonly Lazy<EraserMode> _eraserMode = new Lazy<EraserMode>(() => { return new EraserMode(); });
        private readonly Lazy<SoftPenInputFromBoardWritingMode> _penMode = new Lazy<SoftPenInputFromBoardWritingMode>(() => { return new SoftPenInputFromBoardWritingMode(); });

        /// <summary>
        /// 获取笔墨模式。
        /// </summary>
        public Mode PenMode => _penMode.Value;

        /// <summary>
        /// 获取擦除模式。
        /// </summary>
        public Mode EraserMode => _eraserMode.Value;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Checking IsValueCreated avoids building the pen mode merely to dispose it.
                    if (_penMode.IsValueCreated)
                    {
                        _penMode.Value.SwitchOff();
                        _penMode.Value.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            // Tells the garbage collector that no finalizer run is needed for this object.
            GC.SuppressFinalize(this);
        }
    }
}
