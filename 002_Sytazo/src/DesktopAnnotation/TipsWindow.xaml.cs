/*
 * A small message window: the constructor puts the given text into InfoText, and a mouse press on
 * the OK button closes it.
 */
using System.Windows;
using System.Windows.Input;

namespace DesktopAnnotation
{
    /// <summary>
    /// TipsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipsWindow
    {
        public TipsWindow(string info)
        {
            InitializeComponent();
            InfoText.Text = info;
        }

        private void OkButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
