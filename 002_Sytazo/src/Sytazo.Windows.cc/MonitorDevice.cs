/*
 * One display monitor: its device name and its bounds in physical pixels.
 */
using System.Windows;
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows
{
    /// <summary>
    /// A display monitor.
    /// </summary>
    public class MonitorDevice
    {
        internal MonitorDevice(string id, Rectangle bounds)
        {
            Id = id;
            PixelBounds = new Rect(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Gets the device name, such as \\.\DISPLAY1.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the monitor rectangle in screen pixels.
        /// </summary>
        public Rect PixelBounds { get; }
    }
}
