/*
 * The SWP_* spelling of the SetWindowPos flags.
 */
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows.Native
{
    /// <summary>
    /// The SWP_* names of <see cref="SetWindowPosFlags"/>.
    /// </summary>
    public static class SWP
    {
        /// <summary>Keeps the current size.</summary>
        public const SetWindowPosFlags SWP_NOSIZE = SetWindowPosFlags.IgnoreResize;

        /// <summary>Keeps the current Z order.</summary>
        public const SetWindowPosFlags SWP_NOZORDER = SetWindowPosFlags.IgnoreZOrder;
    }
}
