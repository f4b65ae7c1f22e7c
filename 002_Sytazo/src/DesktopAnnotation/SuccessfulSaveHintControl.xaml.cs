/*
 * Hint shown with the saved file's path held in the SavePath dependency property. Its open button
 * starts Explorer on the folder containing that path, hides the hint and raises SavePathOpened.
 * Its close button only hides the hint.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace DesktopAnnotation
{
    /// <summary>
    /// SuccessfulSaveHintControl.xaml 的交互逻辑
    /// </summary>
    public partial class SuccessfulSaveHintControl
    {
        public SuccessfulSaveHintControl()
        {
            InitializeComponent();
        }

        public event EventHandler SavePathOpened;

        public static readonly DependencyProperty SavePathProperty = DependencyProperty.Register(
            "SavePath",
            typeof(string),
            typeof(SuccessfulSaveHintControl),
            new PropertyMetadata(default(string)));

        public string SavePath
        {
            get => (string)GetValue(SavePathProperty);
            set => SetValue(SavePathProperty, value);
        }

        private void OpenButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Takes the folder part of the path, e.g. C:\pics\a.png gives C:\pics. The quotes
                // keep a folder name with spaces as one argument.
                var path = Path.GetDirectoryName(SavePath);
                Process.Start("Explorer.exe", $"\"{path}\"");
            }
            catch (Exception)
            {
                // ignored
            }

            HideControl();
            SavePathOpened?.Invoke(this, EventArgs.Empty);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            HideControl();
        }

        public void HideControl()
        {
            // Hidden, unlike Collapsed, keeps the control's layout space.
            Visibility = Visibility.Hidden;
        }
    }
}
