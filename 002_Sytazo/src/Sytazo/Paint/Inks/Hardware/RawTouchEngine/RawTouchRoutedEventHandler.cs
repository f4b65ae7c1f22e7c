/*
 * Handler signature for raw touch routed events, receiving the sender and the event arguments.
 */
namespace Sytazo.Paint.Inks.Hardware.RawTouchEngine
{
    public delegate void RawTouchRoutedEventHandler(object sender, RawTouchEventArgs e);
}
