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
            AllowsTransparency = true;
            ShowInTaskbar = false;
            this.Width = 240;
            this.Height = 80;

            var rootGridFactory = new FrameworkElementFactory(typeof(Border));
            rootGridFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            var contentPresenterFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            contentPresenterFactory.SetValue(ClipToBoundsProperty, true);
            rootGridFactory.AppendChild(contentPresenterFactory);

            Template = new ControlTemplate {TargetType = typeof(Window), VisualTree = rootGridFactory};
            Content = control;
        }
    }
}
