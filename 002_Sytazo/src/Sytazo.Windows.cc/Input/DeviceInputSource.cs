/*
 * The attached property that says whether an element responds to device input.
 */
using System.Windows;

namespace Sytazo.Windows.Input
{
    /// <summary>
    /// Device input settings of an element.
    /// </summary>
    public static class DeviceInputSource
    {
        /// <summary>
        /// Identifies the CanRespond attached property; true by default.
        /// </summary>
        public static readonly DependencyProperty CanRespondProperty = DependencyProperty.RegisterAttached(
            "CanRespond", typeof(bool), typeof(DeviceInputSource), new PropertyMetadata(true));

        /// <summary>
        /// Gets whether the element responds to device input.
        /// </summary>
        public static bool GetCanRespond(DependencyObject element)
        {
            return (bool) element.GetValue(CanRespondProperty);
        }

        /// <summary>
        /// Sets whether the element responds to device input.
        /// </summary>
        public static void SetCanRespond(DependencyObject element, bool value)
        {
            element.SetValue(CanRespondProperty, value);
        }
    }
}
