/*
 * Code-behind for the pen settings popup. It has a grid of color radio buttons, whose
 * SolidColorBrush background gives the color, and a grid of thickness radio buttons, whose Tag
 * gives a double. Every Checked event inside the control reaches one handler, which forwards the
 * value to the color or thickness callback supplied by the creator. SelectPenColorButton and
 * SelectPenThicknessButton set the buttons to match an outside value. SwitchNextColor steps
 * through the color grid, using _colorIndex as the position.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace DesktopAnnotation
{
    /// <summary>
    /// DesktopPenPopupBorder.xaml 的交互逻辑
    /// </summary>
    public partial class DesktopPenPopupBorder
    {
        public DesktopPenPopupBorder(Action<Color> colorChangedCallBack, Action<double> thicknessChangedCallBack)
        {
            InitializeComponent();
            _colorChangedCallBack = colorChangedCallBack;
            _thicknessChangedCallBack = thicknessChangedCallBack;
            // Registered on the control itself, so Checked bubbling up from any radio button in
            // either grid reaches PenSettingPanel_OnChecked.
            AddHandler(
                System.Windows.Controls.Primitives.ToggleButton.CheckedEvent,
                new RoutedEventHandler(PenSettingPanel_OnChecked));
        }

        private readonly Action<Color> _colorChangedCallBack;
        private readonly Action<double> _thicknessChangedCallBack;

        /// <summary>
        /// Index into ColorGrid.Children. It starts at 0, is moved by SwitchNextColor and is synced
        /// by SelectPenColorButton.
        /// </summary>
        private int _colorIndex;

        public void SwitchNextColor()
        {
            _colorIndex++;

            var childrenCount = ColorGrid.Children.Count;
            // Wraps around; with 8 children, index 7 becomes 8 and then resets to 0.
            if (_colorIndex >= childrenCount)
            {
                _colorIndex = 0;
            }

            // If the child at the new index is not a radio button with a solid brush, nothing is
            // selected, but the index stays advanced.
            if (ColorGrid.Children[_colorIndex] is RadioButton radioButton &&
                radioButton.Background is SolidColorBrush scb)
            {
                // If the button was unchecked, this raises Checked, so PenSettingPanel_OnChecked
                // also reports the color before the direct call below.
                radioButton.IsChecked = true;
                _colorChangedCallBack?.Invoke(scb.Color);
            }
        }

        /// <summary>
        /// Checking the matching button raises Checked, so syncing to a color also fires the color
        /// callback. If no button matches, all are unchecked and _colorIndex keeps its old value.
        /// </summary>
        public void SelectPenColorButton(Color color)
        {
            foreach (var child in ColorGrid.Children)
            {
                if (child is RadioButton radioButton)
                {
                    if (radioButton.Background is SolidColorBrush scb)
                    {
                        if (scb.Color.Equals(color))
                        {
                            radioButton.IsChecked = true;
                            // Recording the position lets the next SwitchNextColor continue from
                            // the chosen color.
                            _colorIndex = ColorGrid.Children.IndexOf(radioButton);
                            continue;
                        }
                    }
                    radioButton.IsChecked = false;
                }
            }
        }

        public void SelectPenThicknessButton(double thickness)
        {
            foreach (var child in ThicknessGrid.Children)
            {
                if (child is RadioButton radioButton)
                {
                    // The Tag must hold a boxed double; a Tag of any other type always leaves that
                    // button unchecked.
                    if (radioButton.Tag is double thicknessOnTag)
                    {
                        // A tolerance of 0.0001 is used because thickness values are doubles,
                        // which may differ slightly from the Tag.
                        if (Math.Abs(thickness - thicknessOnTag) < 0.0001)
                        {
                            radioButton.IsChecked = true;
                            continue;
                        }
                    }
                    radioButton.IsChecked = false;
                }
            }
        }

        private void PenSettingPanel_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is RadioButton radioButton))
            {
                return;
            }

            // The Tag is tested first, so a button with both a double Tag and a solid brush
            // reports only its thickness.
            if (radioButton.Tag is double thickness)
            {
                _thicknessChangedCallBack?.Invoke(thickness);
                return;
            }

            if (radioButton.Background is SolidColorBrush scb)
            {
                _colorChangedCallBack?.Invoke(scb.Color);
            }
        }
    }
}
