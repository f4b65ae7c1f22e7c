/*
 * Exposes three static RoutedCommand properties, each created once, so every binding to a given
 * property gets the same command object.
 */
using System.Windows.Input;

namespace DesktopAnnotation
{
    public static class AnnotationCommands
    {
        public static RoutedCommand SwitchNextColorCommand { get; } =
            new RoutedCommand();

        public static RoutedCommand EraserModeCommand { get; } =
            new RoutedCommand();

        public static RoutedCommand PenModeCommand { get; } =
            new RoutedCommand();
    }
}
