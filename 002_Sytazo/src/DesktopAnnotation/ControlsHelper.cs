/*
 * Registers two attached properties, a Geometry and a CornerRadius, that any DependencyObject can
 * carry, each with a static Set/Get pair that stores and reads the value through the element's
 * dependency property system.
 */
using System.Windows;
using System.Windows.Media;

namespace DesktopAnnotation;

internal static class ControlsHelper
{
    /// <summary>
    /// The default is null, so GetGeometry returns null on any element where SetGeometry was never
    /// called.
    /// </summary>
    public static readonly DependencyProperty GeometryProperty = DependencyProperty.RegisterAttached(
        "Geometry",
        typeof(Geometry),
        typeof(ControlsHelper),
        new PropertyMetadata(default(Geometry)));

    public static void SetGeometry(DependencyObject element, Geometry value) =>
        element.SetValue(GeometryProperty, value);

    public static Geometry GetGeometry(DependencyObject element) => (Geometry)element.GetValue(GeometryProperty);

    /// <summary>
    /// The default is a CornerRadius of zero on all four corners.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
        "CornerRadius",
        typeof(CornerRadius),
        typeof(ControlsHelper),
        new PropertyMetadata(default(CornerRadius)));

    public static void SetCornerRadius(DependencyObject element, CornerRadius value) =>
        element.SetValue(CornerRadiusProperty, value);

    public static CornerRadius GetCornerRadius(DependencyObject element) =>
        (CornerRadius)element.GetValue(CornerRadiusProperty);
}
