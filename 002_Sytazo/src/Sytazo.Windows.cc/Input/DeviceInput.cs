/*
 * Captures and releases the pointer device for an element.
 */
using System.Windows;

namespace Sytazo.Windows.Input
{
    /// <summary>
    /// Pointer device capture.
    /// </summary>
    public static class DeviceInput
    {
        /// <summary>
        /// Sends the pointer device's input to the element until it is released.
        /// </summary>
        public static void CaptureDevice(UIElement element)
        {
            element.CaptureMouse();
        }

        /// <summary>
        /// Ends the capture taken by <see cref="CaptureDevice"/>.
        /// </summary>
        public static void ReleaseDeviceCapture(UIElement element)
        {
            element.ReleaseMouseCapture();
        }
    }
}
