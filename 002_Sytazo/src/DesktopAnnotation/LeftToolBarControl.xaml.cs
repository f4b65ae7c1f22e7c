/*
 * Left-side toolbar: it passes ToolBarControlType.Left to the base so that popups open to its
 * right, gives its XAML translate transform to the base as DragTransform, and checks its pen or
 * eraser button on request.
 */
using System.Windows;
using System.Windows.Controls;

namespace DesktopAnnotation
{
    /// <summary>
    /// LeftToolBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftToolBarControl
    {
        public LeftToolBarControl() : base(ToolBarControlType.Left)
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
