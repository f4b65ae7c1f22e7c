/*
 * Stores the point eraser's size as a board setting that raises a change notification only on a
 * real change, and can copy that size from another instance of the same settings type.
 */
using System;
using System.Windows;
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Settings
{
    /// <summary>
    /// 点擦设置项
    /// </summary>
    public class PointEraserBoardSettings : BoardSettings, IUpdateBoardSettings
    {
        private Size _pointEraserSize = new Size(60, 90);

        public Size PointEraserSize
        {
            get => _pointEraserSize;
            set
            {
                if (value.Equals(_pointEraserSize))
                {
                    return;
                }

                _pointEraserSize = value;
                OnPropertyChanged();
            }
        }

        /// <inheritdoc />
        public void UpdateBoardSettings(BoardSettings boardSettings)
        {
            // The argument must be a PointEraserBoardSettings: any other subtype makes the cast
            // throw, and a null argument throws too.
            PointEraserSize = ((PointEraserBoardSettings) boardSettings).PointEraserSize;
        }
    }
}
