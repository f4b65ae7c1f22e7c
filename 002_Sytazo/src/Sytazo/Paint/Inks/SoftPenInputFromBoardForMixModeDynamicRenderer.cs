/*
 * Live pen renderer for the mix mode that leaves out contacts judged to be eraser gestures. At
 * stylus down it asks the eraser-gesture callback about the contact and stores the device id if it
 * is accepted. Only move and up events for stored ids reach the base renderer, and the id is
 * dropped after up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input.StylusPlugIns;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 一键切换读取settings中的橡皮手势settings
    /// </summary>
    internal class SoftPenInputFromBoardForMixModeDynamicRenderer : SoftPenInputFromBoardDynamicRenderer
    {
        #region private field

        private readonly EraserGestureSettings _eraserGestureSettings;
        private readonly Slide _currentSlide;
        private readonly HashSet<int> _currentStylusDeviceIds = new HashSet<int>();

        #endregion

        #region public method

        /// <summary>
        /// 构造函数，从配置文件中读取橡皮手势判断器
        /// </summary>
        public SoftPenInputFromBoardForMixModeDynamicRenderer([NotNull] InkCanvas inkCanvas, Board board) : base(inkCanvas)
        {
            _eraserGestureSettings = board.GetSettings<EraserGestureSettings>();
            // Settings and the slide are read once, at construction.
            _currentSlide = board.CurrentSlide;
        }

        #endregion

        #region override for pen render
        
        /// <summary>
        /// 如果橡皮在手上就排除
        /// </summary>
        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            var stylusPoints = rawStylusInput.GetStylusPoints();
            // The gesture is judged from the first point of the down packet, reported as a
            // primary-button pen contact.
            var first = stylusPoints.FirstOrDefault();
            var isEraserGesture = _eraserGestureSettings.OnIsEraserGestureByInputArgs?.Invoke(
                new DeviceInputEventArgs(rawStylusInput.StylusDeviceId, new Point(first.X, first.Y),
                    DeviceType.Pen, DeviceButton.Primary, stylusPoints, null), _currentSlide);
            // A null callback result counts as no eraser gesture, so the contact is drawn.
            if (!(isEraserGesture.HasValue && isEraserGesture.Value))
            {
                _currentStylusDeviceIds.Add(rawStylusInput.StylusDeviceId);
                base.OnStylusDown(rawStylusInput);
            }
        }

        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            // Moves from contacts not accepted at down are dropped.
            if (_currentStylusDeviceIds.Contains(rawStylusInput.StylusDeviceId))
            {
                base.OnStylusMove(rawStylusInput);
            }
        }

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            if (_currentStylusDeviceIds.Contains(rawStylusInput.StylusDeviceId))
            {
                base.OnStylusUp(rawStylusInput);
                // The id is removed only after the base has handled up.
                _currentStylusDeviceIds.Remove(rawStylusInput.StylusDeviceId);
            }
        }

        #endregion
    }
}
