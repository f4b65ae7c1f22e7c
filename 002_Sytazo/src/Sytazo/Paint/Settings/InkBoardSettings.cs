/*
 * The ink settings of a board: colour, thickness, the scale the thickness is drawn at, and whether
 * pen pressure is ignored. Pen modes read them for each new stroke.
 */
using System.Windows.Media;
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Settings
{
    /// <summary>
    /// 画板的笔迹设置。
    /// </summary>
    public class InkBoardSettings : BoardSettings, IUpdateBoardSettings
    {
        private Color _inkColor = Colors.Black;
        private double _inkThickness = 3;
        private double _inkScale = 1;
        private bool _ignorePressure;

        /// <summary>
        /// 笔迹颜色。
        /// </summary>
        public Color InkColor
        {
            get => _inkColor;
            set
            {
                if (value == _inkColor) return;
                _inkColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 笔迹粗细。
        /// </summary>
        public double InkThickness
        {
            get => _inkThickness;
            set
            {
                if (value.Equals(_inkThickness)) return;
                _inkThickness = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 笔迹粗细的缩放，默认为 1。
        /// </summary>
        public double InkScale
        {
            get => _inkScale;
            set
            {
                if (value.Equals(_inkScale)) return;
                _inkScale = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否忽略笔的压感。
        /// </summary>
        public bool IgnorePressure
        {
            get => _ignorePressure;
            set
            {
                if (value == _ignorePressure) return;
                _ignorePressure = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 从另一个笔迹设置复制全部值。
        /// </summary>
        public void UpdateBoardSettings(BoardSettings boardSettings)
        {
            if (boardSettings is InkBoardSettings settings)
            {
                InkColor = settings.InkColor;
                InkThickness = settings.InkThickness;
                InkScale = settings.InkScale;
                IgnorePressure = settings.IgnorePressure;
            }
        }

        /// <summary>
        /// 从另一个笔迹设置复制全部值。
        /// </summary>
        public void SetBoardSettingsFrom(InkBoardSettings settings) => UpdateBoardSettings(settings);
    }
}
