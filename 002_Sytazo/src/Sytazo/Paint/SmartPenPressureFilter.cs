/*
 * Decides when pen input should temporarily switch the board into a soft-pen writing mode, and
 * switches it back once the pen stroke is over. A device-down or device-move event that is not
 * touch activates the target mode when the activation predicate allows it and a pen counts as
 * pressed, either by the electromagnetic pen tip or by a smart pen reporting pressure. While the
 * mode is active, the element under the pen is told not to respond to input. When a whole action
 * completes, that element is released and _resetTask is restarted. _resetTask is built with
 * DeactivateTargetMode, and further pen presses stop it again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks;
using Sytazo.Paint.Inks.Hardware;
using Sytazo.Paint.Inks.Hardware.SmartPen;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;
using Sytazo.Windows.Threading;

namespace Sytazo.Paint
{
    /// <summary>
    /// 智能笔压感过滤器
    /// </summary>
    public class SmartPenPressureFilter : ActiveModeFilter, IAttachedSetting<SmartPenSettings>
    {
        /// <summary>
        /// 初始化 <see cref="SmartPenPressureFilter"/> 类的新实例。
        /// </summary>
        public SmartPenPressureFilter()
        {
            // This predicate allows activation only from selection or eraser mode, and holds only
            // until OnSwitchOn replaces it with one driven by Settings.OnCanWrite.
            base.OnCanBeActivated = filter => CurrentMode is SelectionMode || CurrentMode is EraserMode;

            // Pairs the 250 ms delay with DeactivateTargetMode. ActivateTargetMode and pen moves
            // stop it, and OnWholeProgressCompleted restarts it.
            _resetTask = new DispatcherTask(ResetDelayInMilliseconds, DeactivateTargetMode);
        }


        private readonly DispatcherTask _resetTask;

        /// <summary>
        /// 从上次输入设备走到这次输入设备之间的时间内完成动作（比如套索选择笔迹的动作）即认为输入设备是笔，
        /// 在笔刚放下的时候接受笔迹输入而不是传递鼠标按下事件给具体的画图操作
        /// </summary>
        private const int ResetDelayInMilliseconds = 250;

        /// <summary>
        /// The element from the last activating event. Its CanRespondProperty is set to false on
        /// activation and cleared on completion or deactivation.
        /// </summary>
        private Element _element;

        /// <summary>
        /// 获取或设置一个值，指示是否启用。
        /// </summary>
        public override bool IsEnabled
        {
            // Stored in SmartPenSettings, not in a field, so the setting and this property always
            // agree.
            get { return Settings.IsEnabled; }
            set { Settings.IsEnabled = value; }
        }

        /// <summary>
        /// 获取到的智能笔设置。
        /// </summary>
        public SmartPenSettings Settings
        {
            get { return GetSetting<SmartPenSettings>(); }
        }



        /// <summary>
        /// 切换到开状态时。
        /// </summary>
        protected override void OnSwitchOn()
        {
            var board = GetBoard();
            // The HwndSource is handed over as a delegate, so it is looked up each time SmartPen
            // invokes it, not at switch-on.
            SmartPen.Enable(() => PresentationSource.FromVisual(board) as HwndSource);

            OnCanBeActivated = ModeToFilterCanBeActivated(() => { return Settings.OnCanWrite; });
            base.OnSwitchOn();
        }

        #region Override

        /// <summary>
        /// 输入设备按下时。
        /// </summary>
        /// <param name="e">相关事件参数。</param>
        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // The first pen event seen while EMR is enabled but no pen is marked connected records
            // the connection.
            if (SmartPen.IsEmrEnabled && !SmartPen.IsEmrPenConnected && EmrPenManager.IsPen(e.OriginEventArgs))
            {
                SmartPen.OnEmrPenConnected();
            }

            // Touch never activates the pen mode. A press that passes the predicate captures its
            // element and activates.
            if (e.Type != DeviceType.Touch && CanBeActivated() &&
                IsPenPressed(e))
            {
                _element = e.Element;
                ActivateTargetMode();
            }

            base.OnDeviceDown(e);
        }

        /// <summary>
        /// 输入设备移动时。
        /// </summary>
        /// <param name="e">相关事件参数。</param>
        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            // A move can activate too, for example when a smart pen starts reporting pressure
            // after the device went down.
            if (e.Type != DeviceType.Touch && CanBeActivated() &&
                IsPenPressed(e))
            {
                _element = e.Element;
                ActivateTargetMode();
            }
            else if (IsActive &&
                     IsPenPressed(e))
            {
                _resetTask.Stop();
            }

            base.OnDeviceMove(e);
        }

        /// <summary>
        /// 当一整个行为完成时。
        /// </summary>
        protected override void OnWholeProgressCompleted()
        {
            // Only an active filter releases the element and arms the countdown. A new press
            // within 250 ms stops it and keeps the mode.
            if (IsActive)
            {
                _element?.ClearValue(DeviceInputSource.CanRespondProperty);
                _resetTask.Restart();
            }
        }

        /// <summary>
        /// 激活目标模式。
        /// </summary>
        protected override void ActivateTargetMode()
        {
            // Stopped first so a countdown left from the previous stroke cannot deactivate the
            // mode just entered.
            _resetTask.Stop();
            _element?.SetValue(DeviceInputSource.CanRespondProperty, false);

            base.ActivateTargetMode();

            // Any selection on the current slide is dropped on entering pen mode.
            CurrentSlide?.Unselect();
        }

        /// <summary>
        /// 取消目标模式。
        /// </summary>
        protected override void DeactivateTargetMode()
        {
            // The property is cleared only while active; an inactive filter has already released
            // the element.
            if (IsActive)
            {
                _element?.ClearValue(DeviceInputSource.CanRespondProperty);
            }

            base.DeactivateTargetMode();
        }

        /// <summary>
        /// 获取目标模式。
        /// </summary>
        /// <returns>目标模式。</returns>
        protected override Mode GetTargetMode()
        {
            // A new SoftPenMode is built on every call, with DelayInserting off and a zero minimum
            // drawing time.
            return new SoftPenMode { DelayInserting = false, MinDrawingTimeInMilliseconds = 0 };
        }

        #endregion

        #region Private

        /// <summary>
        /// 笔是否被按下。
        /// </summary>
        /// <param name="e">相关输入设备事件参数。</param>
        private bool IsPenPressed(DeviceInputEventArgs e)
        {
            // Either pen type is enough: e.g. no EMR pen but a smart pen with non-null pressure
            // returns true.
            if (IsEmrPenTipPressed(e) || IsNormalPenTipPressed())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 电磁笔的按键按下。
        /// </summary>
        /// <param name="e">相关输入设备事件参数。</param>
        private bool IsEmrSelectionPressed(DeviceInputEventArgs e)
        {
            // Event arguments that are not stylus events always yield false.
            return e.OriginEventArgs is StylusEventArgs eventArgs &&
                   EmrPenManager.IsSelectedButtonPressed(eventArgs);
        }

        /// <summary>
        /// 电磁笔的笔尖的状态为按下。
        /// </summary>
        /// <param name="e">相关输入设备事件参数。</param>
        private bool IsEmrPenTipPressed(DeviceInputEventArgs e)
        {
            // An EMR pen counts as writing only while writable and with its selection button up,
            // so holding the button never activates pen mode.
            return SmartPen.IsEmrPenWritable &&
                   EmrPenManager.IsPen(e.OriginEventArgs) &&
                   !IsEmrSelectionPressed(e);
        }

        /// <summary>
        /// 普通智能笔的笔尖的状态为按下。
        /// </summary>
        private bool IsNormalPenTipPressed()
        {
            // Any reported pressure counts, including zero; only a null value means not pressed.
            return SmartPen.Pressure != null;
        }

        #endregion
    }
}
