/*
 * The attached property that says which cursor touch contacts show inside an element.
 */
using System.Windows;

namespace Sytazo.Windows.Input
{
    /// <summary>
    /// The cursor shown under touch contacts.
    /// </summary>
    public static class TouchCursor
    {
        /// <summary>
        /// The cursors a touch contact can show.
        /// </summary>
        public enum CursorMode
        {
            /// <summary>No cursor.</summary>
            None,

            /// <summary>A pen cursor, for writing ink.</summary>
            Ink,
        }

        /// <summary>
        /// Identifies the IsTouchCursorVisible attached property.
        /// </summary>
        public static readonly DependencyProperty IsTouchCursorVisibleProperty = DependencyProperty.RegisterAttached(
            "IsTouchCursorVisible", typeof(CursorMode), typeof(TouchCursor), new PropertyMetadata(CursorMode.None));

        /// <summary>
        /// Gets the touch cursor of the element.
        /// </summary>
        public static CursorMode GetIsTouchCursorVisible(DependencyObject element)
        {
            return (CursorMode) element.GetValue(IsTouchCursorVisibleProperty);
        }

        /// <summary>
        /// Sets the touch cursor of the element.
        /// </summary>
        public static void SetIsTouchCursorVisible(DependencyObject element, CursorMode value)
        {
            element.SetValue(IsTouchCursorVisibleProperty, value);
        }
    }
}
