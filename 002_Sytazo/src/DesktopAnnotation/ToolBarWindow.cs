/*
 * Hosts a ToolBarControl in a borderless, transparent window that is hidden from the taskbar. The
 * template replaces the standard chrome with a transparent Border around a clipped
 * ContentPresenter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace DesktopAnnotation
{
    public class ToolBarWindow : Window
    {
        public ToolBarWindow(ToolBarControl control)
        {
            WindowStyle = WindowStyle.None;
            // WPF accepts AllowsTransparency only together with WindowStyle.None, and it must be
            // set before the window is shown.
            AllowsTransparency = true;
            ShowInTaskbar = false;
            // 240×80 units match DesktopWindow's 2.5 and 0.8333 DPI factors at 96 dpi, so the
            // pinned corner lines up with the window's real size.
            this.Width = 240;
            this.Height = 80;

            var rootBorderFactory = new FrameworkElementFactory(typeof(Border));
            rootBorderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            var contentPresenterFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            contentPresenterFactory.SetValue(ClipToBoundsProperty, true);
            rootBorderFactory.AppendChild(contentPresenterFactory);

            Template = new ControlTemplate {TargetType = typeof(Window), VisualTree = rootBorderFactory};
            Content = control;
        }
    }
}
