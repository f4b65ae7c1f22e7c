/*
 * The kinds of pointer device.
 */
namespace Sytazo.Windows.Input
{
    /// <summary>
    /// The kind of device an input comes from.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>A mouse.</summary>
        Mouse,

        /// <summary>A pen or stylus.</summary>
        Pen,

        /// <summary>A touch contact.</summary>
        Touch,
    }
}
