/*
 * Mode filter that watches device input and switches to an eraser mode when the settings judge the
 * input to be an eraser gesture. While erasing, it unselects the current slide and blocks that
 * slide's device input. When the eraser mode reports ErasingCompleted, it restores input and
 * leaves that mode. The enabled state, gesture test, erase permission and eraser-mode creation all
 * come from HighPrecisionEraserGestureSettings.
 */
using System;
using System.Windows;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    // 过滤橡皮擦手势
    public class HighPrecisionEraserGestureFilter : ActiveModeFilter, IAttachedSetting<HighPrecisionEraserGestureSettings>
    {
        public HighPrecisionEraserGestureFilter()
        {
            SetPriority(100);
            EnablingDurationFromInputStarting = TimeSpan.FromMilliseconds(200);
        }

        public HighPrecisionEraserGestureSettings Settings => GetSetting<HighPrecisionEraserGestureSettings>();

        /// <see cref="ModeFilter.OnSwitchOn"/>
        protected override void OnSwitchOn()
        {
            OnCanBeActivated = ModeToFilterCanBeActivated(() => Settings.OnCanErase);
            base.OnSwitchOn();
        }

        /// <see cref="InputFilter.OnDeviceDown"/>
        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // Checked on move as well as on down, so a contact that only becomes a gesture after
            // touching down can still switch modes.
            if (CanBeActivated() && Settings.IsEraserGesture(e))
            {
                ActivateTargetMode();
            }

            base.OnDeviceDown(e);
        }

        /// <see cref="InputFilter.OnDeviceMove"/>
        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            if (CanBeActivated() && Settings.IsEraserGesture(e))
            {
                ActivateTargetMode();
            }

            base.OnDeviceMove(e);
        }

        protected override void ActivateTargetMode()
        {
            CurrentSlide?.Unselect();
            base.ActivateTargetMode();
            CurrentSlide?.SetValue(DeviceInputSource.CanRespondProperty, false);

            if (ActiveModeController.ActiveMode is HighPrecisionEraserMode eraserMode)
            {
                // Removing the handler before adding it keeps a single subscription, even when
                // activation runs on several down and move events.
                eraserMode.ErasingCompleted -= EraserModeOnErasingCompleted;
                eraserMode.ErasingCompleted += EraserModeOnErasingCompleted;
            }
        }

        private void EraserModeOnErasingCompleted(object sender, EventArgs eventArgs)
        {
            // ClearValue drops the local false, so the property goes back to the value that
            // applies without it.
            CurrentSlide?.ClearValue(DeviceInputSource.CanRespondProperty);
            DeactivateTargetMode();
        }

        /// <see cref="ModeFilter.IsEnabled"/>
        public override bool IsEnabled
        {
            get => Settings.IsEnabled;
            set => Settings.IsEnabled = value;
        }

        protected override Mode GetTargetMode()
        {
            // Without a creator, a default HighPrecisionEraserMode is used; a creator that returns
            // null throws InvalidOperationException.
            var eraserModeCreator = Settings.EraserModeCreator;
            if (eraserModeCreator != null)
            {
                return eraserModeCreator.Invoke() ??
                       throw new InvalidOperationException("不能返回空的 ActiveMode。");
            }

            return new HighPrecisionEraserMode(null, false);
        }
    }
}
