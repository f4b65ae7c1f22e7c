/*
 * A banner that shows a message for three seconds. ShowHint stops the timer before starting it, so
 * each new message gets its own full three seconds, and CloseHint hides the banner at once. Hidden
 * is used rather than Collapsed, so the layout keeps the banner's space.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DesktopAnnotation
{
    /// <summary>
    /// TopPromptControl.xaml 的交互逻辑
    /// </summary>
    public partial class TopPromptControl : UserControl
    {
        private readonly DispatcherTimer _timer;

        public TopPromptControl()
        {
            InitializeComponent();
            _timer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(3)};
            _timer.Tick += TimerOnTick;
        }

        public void ShowHint(string message)
        {
            CloseHint();

            TextBlock.Text = message;
            Visibility = Visibility.Visible;
            _timer.Start();
        }

        public void CloseHint()
        {
            Visibility = Visibility.Hidden;
            _timer.Stop();
        }

        private void TimerOnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            Visibility = Visibility.Hidden;
        }
    }
}
