/*
 * Right-side toolbar: it passes ToolBarControlType.Right to the base so that popups open to its
 * left, gives its XAML translate transform to the base as DragTransform, and checks its pen or
 * eraser button on request.
 */
using System.Windows;
using System.Windows.Controls;

namespace DesktopAnnotation
{
    /// <summary>
    /// RightToolBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class RightToolBarControl
    {
        public RightToolBarControl() : base(ToolBarControlType.Right)
        {
            InitializeComponent();
            DragTransform = DragTranslateTransform;
        }

        public override void SelectPenButton()
        {
            PenButton.IsChecked = true;
        }

        public override void SelectEraserButton()
        {
            EraserButton.IsChecked = true;
        }
    }
}
