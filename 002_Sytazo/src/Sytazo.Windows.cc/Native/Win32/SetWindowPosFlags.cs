/*
 * The SetWindowPos flags the programs and this library use.
 */
using System;

namespace Sytazo.Windows.Native.Win32
{
    /// <summary>
    /// Flags of SetWindowPos (SWP_*).
    /// </summary>
    [Flags]
    public enum SetWindowPosFlags : uint
    {
        /// <summary>SWP_NOSIZE: keeps the current size.</summary>
        IgnoreResize = 0x1,

        /// <summary>SWP_NOMOVE: keeps the current position.</summary>
        IgnoreMove = 0x2,

        /// <summary>SWP_NOZORDER: keeps the current Z order.</summary>
        IgnoreZOrder = 0x4,

        /// <summary>SWP_NOACTIVATE: does not activate the window.</summary>
        DoNotActivate = 0x10,
    }
}
