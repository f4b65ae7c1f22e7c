/*
 * Switches the board into selection mode while a smart pen's selection button is held, and back
 * when the whole input is over. Activation is gated by SmartPenSelectionButtonSettings.
 */
using System.Windows.Input;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Hardware;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint
{
    /// <summary>
    /// 智能笔选择键筛选器：按住选择键时进入选择模式。
    /// </summary>
    public class SmartPenSelectionButtonFilter : ActiveModeFilter, IAttachedSetting<SmartPenSelectionButtonSettings>
    {
        /// <summary>
        /// 获取或设置一个值，指示是否启用。
        /// </summary>
        public override bool IsEnabled
        {
            get => Settings.IsEnabled;
            set => Settings.IsEnabled = value;
        }

        /// <summary>
        /// 筛选器的设置。
        /// </summary>
        public SmartPenSelectionButtonSettings Settings => GetSetting<SmartPenSelectionButtonSettings>();

        /// <inheritdoc />
        protected override void OnSwitchOn()
        {
            OnCanBeActivated = ModeToFilterCanBeActivated(() => Settings.OnCanSelect);
            base.OnSwitchOn();
        }

        /// <inheritdoc />
        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            ActivateIfButtonPressed(e);
            base.OnDeviceDown(e);
        }

        /// <inheritdoc />
        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            ActivateIfButtonPressed(e);
            base.OnDeviceMove(e);
        }

        /// <inheritdoc />
        protected override void OnWholeProgressCompleted()
        {
            DeactivateTargetMode();
        }

        /// <inheritdoc />
        protected override Mode GetTargetMode() => new SelectionMode();

        private void ActivateIfButtonPressed(ModeInputEventArgs e)
        {
            if (e.OriginEventArgs is StylusEventArgs stylusEventArgs && CanBeActivated() &&
                EmrPenManager.IsSelectedButtonPressed(stylusEventArgs))
            {
                ActivateTargetMode();
            }
        }
    }
}
