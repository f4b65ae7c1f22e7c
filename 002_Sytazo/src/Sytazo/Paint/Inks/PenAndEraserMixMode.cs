/*
 * Routes pointer input among three inner modes, a soft pen, a magic pen and an eraser, so one mode
 * can both write and erase. Touch input goes to the magic pen or the pen according to the ink type
 * current at each event. Other devices are classified on down by the eraser-gesture callback, and
 * their id is stored in one of three sets; move and up events are then routed by looking that id
 * up, and up removes it. OnSwitchOn must run before any input, since it loads the settings that
 * GetIsMagicMode and OnDeviceDown read and hands the slide and hit-test controller to the inner
 * modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 橡皮一键切换
    /// </summary>
    public class PenAndEraserMixMode : WritingPenMode
    {
        #region private field

        //内部继续调用
        private readonly SoftPenInputFromBoardWritingModeForMixMode _penMode;
        /// <summary>
        /// The proxies give access to SetCurrentSlide and SetHitTestController on the inner modes,
        /// used in OnSwitchOn.
        /// </summary>
        private readonly ModeControllerOperationProxy _penModeProxy;
        private readonly MagicPenMode _magicPenMode;
        private readonly ModeControllerOperationProxy _magicPenModeProxy;
        private readonly EraserMode _eraserMode;
        private readonly ModeControllerOperationProxy _eraserModeProxy;

        //配置项
        private InkBoardSettings _inkBoardSettings;
        private EraserGestureSettings _eraserGestureSettings;

        //橡皮事件Id数组和笔事件Id数组
        private readonly HashSet<int> _eraserIDs = new HashSet<int>();
        /// <summary>
        /// Each non-touch down adds its id to exactly one of these sets. Move and up test them in
        /// the order eraser, pen, magic pen. Touch ids are never stored.
        /// </summary>
        private readonly HashSet<int> _penIDs = new HashSet<int>();
        private readonly HashSet<int> _magicPenIDs = new HashSet<int>();

        #endregion

        #region public method

        /// <summary>
        /// 构造函数
        /// </summary>
        public PenAndEraserMixMode()
            : base(new ModeSettings {IsElementInteractionEnabled = false, IsTouchCursorVisible = false})
        {
            _penMode = new SoftPenInputFromBoardWritingModeForMixMode();
            _penModeProxy = new ModeControllerOperationProxy(_penMode);
            _magicPenMode = new MagicPenMode();
            _magicPenModeProxy = new ModeControllerOperationProxy(_magicPenMode);
            _eraserMode = new EraserMode();
            _eraserModeProxy = new ModeControllerOperationProxy(_eraserMode);
        }

        /// <summary>
        /// 当前笔迹类型是否为临摹笔
        /// </summary>
        public bool GetIsMagicMode() => _inkBoardSettings.InkType != InkType.NORMAL;

        #endregion

        #region override for layer mode

        /// <summary>
        /// 进行分发deviceiId
        /// </summary>
        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // Any selection on the slide is cleared before the down is routed.
            CurrentSlide.Unselect();
            // Touch ids are not recorded, so move and up for touch are routed again by the ink
            // type at that moment.
            if (e.Type == DeviceType.Touch)
            {
                //触摸事件默认传给pen mode
                if (GetIsMagicMode())
                {
                    _magicPenMode.RaiseDeviceDown(e);
                }
                else
                {
                    _penMode.RaiseDeviceDown(e);
                }
            }
            else
            {
                //下行事件需发送到具体mode
                var isEraserGesture = _eraserGestureSettings.OnIsEraserGestureByInputArgs?.Invoke(e, CurrentSlide);
                if (isEraserGesture.HasValue && isEraserGesture.Value)
                {
                    // The id is recorded in finally, so even if the inner mode throws, later move
                    // and up events for this contact still reach the eraser and the id is removed
                    // on up.
                    DoWithFinally(() => { _eraserMode.RaiseDeviceDown(e); }, () => { _eraserIDs.Add(e.Id); });
                }
                else
                {
                    if (GetIsMagicMode())
                    {
                        DoWithFinally(() => { _magicPenMode.RaiseDeviceDown(e); }, () => { _magicPenIDs.Add(e.Id); });
                    }
                    else
                    {
                        DoWithFinally(() => { _penMode.RaiseDeviceDown(e); }, () => { _penIDs.Add(e.Id); });
                    }
                }
            }

            // The base handler runs only after the inner mode has received the event.
            base.OnDeviceDown(e);
        }

        /// <summary>
        /// 根据不同的事件decide复制处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            if (e.Type == DeviceType.Touch)
            {
                //触摸事件默认传给pen mode
                if (GetIsMagicMode())
                {
                    _magicPenMode.RaiseDeviceMove(e);
                }
                else
                {
                    _penMode.RaiseDeviceMove(e);
                }
            }
            else
            {
                // A non-touch id found in none of the sets is not passed to any inner mode and
                // only reaches the base handler.
                if (_eraserIDs.Contains(e.Id))
                {
                    _eraserMode.RaiseDeviceMove(e);
                }
                else if (_penIDs.Contains(e.Id))
                {
                    _penMode.RaiseDeviceMove(e);
                }
                else if (_magicPenIDs.Contains(e.Id))
                {
                    _magicPenMode.RaiseDeviceMove(e);
                }
            }

            base.OnDeviceMove(e);
        }

        /// <summary>
        /// 抬起后把内部维护的当前笔id移除掉
        /// </summary>
        protected override void OnDeviceUp(ModeInputEventArgs e)
        {
            if (e.Type == DeviceType.Touch)
            {
                //触摸事件默认传给pen mode
                if (GetIsMagicMode())
                {
                    _magicPenMode.RaiseDeviceUp(e);
                }
                else
                {
                    _penMode.RaiseDeviceUp(e);
                }
            }
            else
            {
                if (_eraserIDs.Contains(e.Id))
                {
                    // Removal in finally keeps ended contacts out of the sets even when the inner
                    // mode throws.
                    DoWithFinally(() => { _eraserMode.RaiseDeviceUp(e); }, () => { _eraserIDs.Remove(e.Id); });
                }
                else if (_penIDs.Contains(e.Id))
                {
                    DoWithFinally(() => { _penMode.RaiseDeviceUp(e); }, () => { _penIDs.Remove(e.Id); });
                }
                else if (_magicPenIDs.Contains(e.Id))
                {
                    DoWithFinally(() => { _magicPenMode.RaiseDeviceUp(e); }, () => { _magicPenIDs.Remove(e.Id); });
                }
            }

            base.OnDeviceUp(e);
        }

        /// <summary>
        /// 模式激活：将当前白板的设置和当前slide传给内部mode
        /// </summary>
        protected override void OnSwitchOn()
        {
            base.OnSwitchOn();
            // Settings are read again on every switch-on, so changes made while the mode was off
            // are picked up.
            _inkBoardSettings = GetBoard().GetSettings<InkBoardSettings>();
            _eraserGestureSettings = GetBoard().GetSettings<EraserGestureSettings>();
            // Each inner mode gets the slide and hit-test controller before its own SwitchOn.
            _penModeProxy.SetCurrentSlide(CurrentSlide);
            _penModeProxy.SetHitTestController(HitTestController);
            _penMode.SwitchOn();
            _eraserModeProxy.SetCurrentSlide(CurrentSlide);
            _eraserModeProxy.SetHitTestController(HitTestController);
            _eraserMode.SwitchOn();
            _magicPenModeProxy.SetCurrentSlide(CurrentSlide);
            _magicPenModeProxy.SetHitTestController(HitTestController);
            _magicPenMode.SwitchOn();
        }

        /// <summary>
        /// 模式关闭
        /// </summary>
        protected override void OnSwitchOff()
        {
            base.OnSwitchOff();
            _penMode.SwitchOff();
            _eraserMode.SwitchOff();
            _magicPenMode.SwitchOff();
        }

        /// <summary>
        /// finallyAction runs whether or not action throws, and any exception from action still
        /// propagates to the caller.
        /// </summary>
        private void DoWithFinally(System.Action action, System.Action finallyAction)
        {
            try
            {
                action.Invoke();
            }
            finally
            {
                finallyAction.Invoke();
            }
        }

        #endregion
    }
}
