/*
 * Watches pen-down and pen-move input on the canvas and switches the board into an eraser mode
 * when the gesture helper judges the input to be an erasing gesture and the activation predicate
 * allows it. On activation the current slide is unselected and stops responding to device input,
 * and the filter subscribes to the eraser mode's completion event. When erasing completes, the
 * slide's input response is restored and the eraser is deactivated. Settings supply the enabled
 * flag, the activation duration, the activation predicate and an optional eraser-mode factory.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks;
using Sytazo.Paint.Settings;
using System;
using Sytazo.Windows.Input;

namespace Sytazo.Paint
{
    /// <summary>
    /// 表示在画布上按下的笔在一定时间内连续移动时，应用橡皮擦的筛选器。
    /// </summary>
    public class EraserGestureFilter : ActiveModeFilter, IAttachedSetting<EraserGestureSettings>
    {
        /// <summary>
        /// 创建 <see cref="EraserGestureFilter"/> 的新实例。
        /// </summary>
        public EraserGestureFilter()
        {
            SetPriority(100);
            EnablingDurationFromInputStarting = TimeSpan.FromMilliseconds(200);
        }

        /// <summary>
        /// 当开关擦选手势手擦开始状态的滤镜时发生。
        /// </summary>
        protected override void OnSwitchOn()
        {
            // The 200 ms set in the constructor is overwritten from settings every time the filter
            // switches on.
            EnablingDurationFromInputStarting = Settings.CloseDurationFromInputStarting;
            // The lambda reads Settings.OnCanErase on each check, so a later change to that
            // setting is still seen.
            OnCanBeActivated = ModeToFilterCanBeActivated(() => Settings.OnCanErase);
            base.OnSwitchOn();
        }

        /// <summary>
        /// 当发生设备按下事件时处理事件。
        /// </summary>
        /// <param name="e">输入参数。</param>
        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // The same check runs on move as well, because a gesture may only be recognised after
            // the pen has travelled.
            if (CanBeActivated() && EraserGestureHelper.IsEraserGesture(e, CurrentSlide))
            {
                ActivateTargetMode();
            }
            base.OnDeviceDown(e);
        }

        /// <summary>
        /// 当发生设备移动事件时处理事件。
        /// </summary>
        /// <param name="e">输入参数。</param>
        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            if (CanBeActivated() && EraserGestureHelper.IsEraserGesture(e, CurrentSlide))
            {
                ActivateTargetMode();
            }
            base.OnDeviceMove(e);
        }

        /// <summary>
        /// 激活目标模式。
        /// </summary>
        protected override void ActivateTargetMode()
        {
            CurrentSlide?.Unselect();

            base.ActivateTargetMode();
            // The slide stays unresponsive until the completion handler clears this value.
            CurrentSlide?.SetValue(DeviceInputSource.CanRespondProperty, false);
            if (ActiveModeController.ActiveMode is EraserMode eraserMode)
            {
                // Removing before adding keeps a reused eraser mode instance from raising the
                // handler twice.
                eraserMode.ErasingCompleted -= EraserModeOnErasingCompleted;
                eraserMode.ErasingCompleted += EraserModeOnErasingCompleted;
            }
        }

        private void EraserModeOnErasingCompleted(object sender, EventArgs eventArgs)
        {
            // ClearValue returns the property to its default instead of forcing true.
            CurrentSlide?.ClearValue(DeviceInputSource.CanRespondProperty);
            DeactivateTargetMode();
        }

        /// <summary>
        /// 用于返回目标模式的委托函数。即激活该滤镜滤中的输入时，要打开的模式。
        /// <para>在调用此方法时，该滤镜仍未激活。因此在此方法中通过 <see cref="Filter.CurrentSlide"/> 可能为空，因此通过 <see cref="Filter.GetBoard"/> 获取父画板实例。</para>
        /// <para>父画板可能为空或为空，因此最好提供反回空时可能使用的模式。</para>
        /// </summary>
        /// <returns>打开的目标模式。</returns>
        /// <exception cref="InvalidOperationException">不能返回空的 <see cref="Framework.ActiveModeController.ActiveMode"/>。</exception>
        protected override Mode GetTargetMode()
        {
            var eraserModeFunc = GetBoard()?.GetSettings<EraserGestureSettings>()?.OnCreateEraserMode;
            if (eraserModeFunc != null)
            {
                // A factory that returns null throws here. Without a factory, a new EraserMode is
                // built on every activation.
                return eraserModeFunc() ?? throw new InvalidOperationException("不能返回空的 ActiveMode。");
            }
            return new EraserMode();
        }

        /// <summary>
        /// 获取或设置一个值，该值指示此筛选器是否已启用。
        /// </summary>
        public override bool IsEnabled
        {
            // The enabled state lives only in settings.
            get { return Settings.IsEnabled; }
            set { Settings.IsEnabled = value; }
        }

        /// <summary>
        /// 获取该滤镜的设置。
        /// </summary>
        public EraserGestureSettings Settings => GetSetting<EraserGestureSettings>();
    }
}
