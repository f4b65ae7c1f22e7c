/*
 * Point eraser mode. The first down or move of a device starts an erase (the eraser gesture filter
 * may switch to this mode in the middle of a stroke); only that device erases until it goes up.
 * InkEraserHandler cuts the inks under the eraser's path, splitting them into pieces, while the
 * eraser's picture from EraserSettings follows the pointer on the slide's overlay layer. Up
 * completes the erase and records its undo step; switching off cancels it. The mode clears its own
 * state before raising ErasingCompleted, because handlers switch modes from inside it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Sytazo.Documents;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 橡皮擦模式。
    /// </summary>
    public class EraserMode : Mode, IEraserMode
    {
        private InkEraserHandler _handler;
        private FrameworkElement _eraserView;
        private int _deviceId;

        /// <summary>
        /// 创建橡皮擦模式。
        /// </summary>
        public EraserMode() : base(new ModeSettings
        {
            IsElementInteractionEnabled = false,
            IsTouchCursorVisible = false
        })
        {
        }

        /// <summary>
        /// 一次擦除完成或取消时发生。
        /// </summary>
        public event EventHandler<ErasingCompletedEventArgs> ErasingCompleted;

        /// <inheritdoc />
        protected override void OnDeviceDown(ModeInputEventArgs e) => Erase(e);

        /// <inheritdoc />
        protected override void OnDeviceMove(ModeInputEventArgs e) => Erase(e);

        /// <inheritdoc />
        protected override void OnDeviceUp(ModeInputEventArgs e)
        {
            if (_handler != null && e.Id == _deviceId)
            {
                Erase(e);
                Complete(false);
            }
        }

        /// <inheritdoc />
        protected override void OnSwitchOff()
        {
            if (_handler != null)
            {
                Complete(true);
            }

            base.OnSwitchOff();
        }

        private void Erase(ModeInputEventArgs e)
        {
            if (_handler == null)
            {
                Start(e);
            }
            else if (e.Id != _deviceId)
            {
                return;
            }

            _handler.EraseCore(e.GetStylusPoints().Select(point => point.ToPoint()).ToList());
            if (_eraserView.RenderTransform is TranslateTransform translate)
            {
                translate.X = e.Position.X - _eraserView.Width / 2;
                translate.Y = e.Position.Y - _eraserView.Height / 2;
            }
        }

        private void Start(ModeInputEventArgs e)
        {
            var board = GetBoard();
            var eraserSettings = board.GetSettings<EraserSettings>();
            // Pen and touch take the gesture settings' size (from the contact where the device
            // reports one); the mouse, or a device without an answer, takes the configured size.
            var size = (e.Type != DeviceType.Mouse
                           ? board.GetSettings<EraserGestureSettings>().GetEraserSizeAlgorithm(e, this)
                           : null)
                       ?? eraserSettings.GetEraserSize();

            _deviceId = e.Id;
            _handler = new InkEraserHandler(CurrentSlide) { EraserSize = size };
            _handler.OnErasingStarted();
            _handler.OnErasingSectionStarted(e.Position);

            _eraserView = eraserSettings.CreateEraserVisual(size);
            CurrentSlide.AddUtilities(_eraserView);
        }

        private void Complete(bool isCanceled)
        {
            var handler = _handler;
            var view = _eraserView;
            var slide = CurrentSlide;
            _handler = null;
            _eraserView = null;

            handler.OnErasingSectionCompleted();
            IOperation operation = null;
            if (isCanceled)
            {
                handler.OnErasingCanceled();
            }
            else
            {
                operation = handler.OnErasingCompleted();
            }

            if (operation != null)
            {
                Board.GetUndoRedoProvider(slide)?.Insert(operation);
            }

            slide.RemoveUtilities(view);
            ErasingCompleted?.Invoke(this, new ErasingCompletedEventArgs(isCanceled));
        }
    }
}
