/*
 * Holds three fixed Size values as static read-only fields, each built once when the class is
 * first used.
 */
using System.Windows;

namespace DesktopAnnotation;

public static class AdaptiveValues
{
    public static readonly Size Xga = new Size(0, 0);
    public static readonly Size Fhd = new Size(1500, 840);
    public static readonly Size Uhd = new Size(3000, 1080);
}
