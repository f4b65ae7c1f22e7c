/*
 * Board settings for a two-pen setup: the ink used by the thick pen, and the function that sorts
 * each stylus point into a double-pen input type.
 */
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.HighPrecision;
using System;
using System.Windows.Input;

namespace Sytazo.Paint.Settings
{
    public class HighPrecisionDoublePenBoardSettings : BoardSettings
    {
        public InkBoardSettings ThickPenSetting
        {
            get => _thickPenSetting;
            set
            {
                // Change notification fires only when a different instance is assigned; editing
                // the current InkBoardSettings in place raises nothing here.
                if (!ReferenceEquals(_thickPenSetting, value))
                {
                    _thickPenSetting = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 根据触点信息判断是否是双笔擦
        /// 在这个方法里面实现 根据手写体判断当前是双笔或者是铅笔
        /// </summary>
        public Func<StylusPoint, HighPrecisionDoublePenInputType> GetDoublePenInputTypeByStylusPointFunc { get; set; }
            = HighPrecisionInputHelper.GetDoublePenInputTypeByStylusPointForFlagFrogTouchFrame;

        /// <summary>
        /// The default thick pen uses the red default colour at thickness 6.
        /// </summary>
        private InkBoardSettings _thickPenSetting = new InkBoardSettings
        {
            InkColor = InkBoardSettings.DefaultRedColor,
            InkThickness = 6,
        };
    }
}
