/*
 * Routes each input contact to one of up to four inner modes: a double-pen writing mode, a magic
 * pen mode, a large-object or finger eraser, and an optional selection mode. At device-down the
 * first stylus point is classified, and the contact id is stored in the set of the mode that took
 * it. Moves and ups are then forwarded by id lookup, and the up removes the id. Mouse input skips
 * classification and goes to the pen or magic pen on every event, by the thin pen ink type. Inner
 * modes switch on and off together with this mode.
 */
using System.Collections.Generic;
using System.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.HighPrecision.Erasing;
using Sytazo.Paint.Settings;
using Sytazo.Windows;
using Sytazo.Windows.Input;
using DeviceType = Sytazo.Windows.Input.DeviceType;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    /// <inheritdoc />
    /// <summary>
    /// 高精度混合输入模式，可绘制手写笔、细笔(触控笔、笔杆、鼠标)、擦除（大物体和手指）、选择四种笔迹笔画
    /// </summary>
    public class HighPrecisionMixInputMode : WritingPenMode
    {
        private readonly HighPrecisionDoublePenMode _penMode;

        /// <summary>
        /// Each proxy lets this mode push the current slide and hit test controller into its inner
        /// mode before that mode is switched on.
        /// </summary>
        private readonly ModeControllerOperationProxy _penModeProxy;

        private readonly HighPrecisionDoublePenMagicPenMode _magicPenMode;

        private readonly ModeControllerOperationProxy _magicPenModeProxy;

        /// <summary>
        /// 大物体擦除+手指
        /// </summary>
        private readonly LargeObjectOrFingerSensitiveEraserMode _eraserMode;

        private readonly ModeControllerOperationProxy _eraserModeProxy;

        /// <summary>
        /// 选择模式，可为 null
        /// </summary>
        private readonly Mode _selectionMode;

        private readonly ModeControllerOperationProxy _selectionModeProxy;

        public bool IsSmartMode { get; }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="selectionMode">选择模式，可为 <c>Null</c>。如果选择模式没有传入，此混合模式中没有选择功能；如果传入了，会创建增强版的混合模式</param>
        public HighPrecisionMixInputMode(Mode selectionMode)
            : base(new ModeSettings
            {
                IsElementInteractionEnabled = selectionMode is not null,
                IsTouchCursorVisible = false
            })
        {
            // With a selection mode, fingers go to selection, so the pen modes are built not to
            // handle fingers and the eraser gets true. Without one, the pen modes handle fingers
            // and the eraser gets false. IsElementInteractionEnabled and IsSmartMode follow the
            // same choice.
            if (selectionMode is not null)
            {
                _selectionMode = selectionMode;
                _selectionModeProxy = new ModeControllerOperationProxy(selectionMode);
                _penMode = new HighPrecisionDoublePenMode(false);
                _penModeProxy = new ModeControllerOperationProxy(_penMode);
                _magicPenMode = new HighPrecisionDoublePenMagicPenMode(false);
                _magicPenModeProxy = new ModeControllerOperationProxy(_magicPenMode);
                _eraserMode = new LargeObjectOrFingerSensitiveEraserMode(true);
                _eraserModeProxy = new ModeControllerOperationProxy(_eraserMode);
                IsSmartMode = true;
            }
            else
            {
                _penMode = new HighPrecisionDoublePenMode(true);
                _penModeProxy = new ModeControllerOperationProxy(_penMode);
                _magicPenMode = new HighPrecisionDoublePenMagicPenMode(true);
                _magicPenModeProxy = new ModeControllerOperationProxy(_magicPenMode);
                _eraserMode = new LargeObjectOrFingerSensitiveEraserMode(false);
                _eraserModeProxy = new ModeControllerOperationProxy(_eraserMode);
            }
        }

        /// <summary>
        /// Both are null until OnSwitchOn. GetIsMagicMode and stylus classification read them, so
        /// routing needs the mode switched on.
        /// </summary>
        private InkBoardSettings _inkBoardSettings;
        private HighPrecisionDoublePenBoardSettings _doublePenSettings;

        /// <summary>
        /// Any ink type other than Hard counts as magic, checked against the general settings for
        /// thin pens and the thick pen settings otherwise. It is read on each call, so a settings
        /// change takes effect at the next event.
        /// </summary>
        public bool GetIsMagicMode(bool isThinPen)
        {
            if (isThinPen)
            {
                return _inkBoardSettings.InkType != InkType.Hard;
            }
            else
            {
                return _doublePenSettings.ThickPenSetting.InkType != InkType.Hard;
            }
        }

        /// <summary>
        /// One set per inner mode, holding the ids of contacts it owns from down to up; each routed
        /// down adds its id to one set.
        /// </summary>
        private readonly HashSet<int> _eraserIDs = new HashSet<int>();
        private readonly HashSet<int> _selectionIDs = new HashSet<int>();
        private readonly HashSet<int> _penIDs = new HashSet<int>();
        private readonly HashSet<int> _magicPenIDs = new HashSet<int>();


        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // 保持每个模式一件事，创建墨迹的同时，去更新选择
            CurrentSlide.Unselect();

            // Mouse downs go into no id set. Moves and ups re-run the magic check, so changing the
            // thin pen ink type mid-drag sends later mouse events to the other mode.
            if (e.Type == DeviceType.Mouse) // 鼠标总是手写笔
            {
                if (GetIsMagicMode(true))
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
                var point = e.GetStylusPoints().First();

                // Any input type without a case here reaches no inner mode and no set, so its
                // moves and ups are ignored.
                switch (_doublePenSettings.GetDoublePenInputTypeByStylusPointFunc(point))
                {
                    case HighPrecisionDoublePenInputType.LargeObject:
                        // DoWithFinally records the id even if the inner mode throws, so the
                        // matching up can still find and release it; the exception still
                        // propagates.
                        DoWithFinally(() => { _eraserMode.RaiseDeviceDown(e); },
                            () => { _eraserIDs.Add(e.Id); });
                        break;
                    case HighPrecisionDoublePenInputType.Finger:
                        // 没有开启选择模式的时候由笔迹模式接手
                        if (_selectionMode is null)
                        {
                            // Without a selection mode, a finger draws like a thin pen, including
                            // the magic check.
                            goto case HighPrecisionDoublePenInputType.ThinPen;
                        }

                        DoWithFinally(() => { _selectionMode.RaiseDeviceDown(e); },
                            () => { _selectionIDs.Add(e.Id); });
                        break;
                    case HighPrecisionDoublePenInputType.ThinPen:
                    case HighPrecisionDoublePenInputType.SimulatePressure:
                        if (GetIsMagicMode(true))
                        {
                            DoWithFinally(() => _magicPenMode.RaiseDeviceDown(e),
                                () => { _magicPenIDs.Add(e.Id); });
                        }
                        else
                        {
                            DoWithFinally(() => _penMode.RaiseDeviceDown(e),
                                () => { _penIDs.Add(e.Id); });
                        }

                        break;
                    case HighPrecisionDoublePenInputType.ThickPen:
                        // Thick pens are checked against the thick pen settings, so they can be
                        // magic while thin pens write hard ink, or the reverse.
                        if (GetIsMagicMode(false))
                        {
                            DoWithFinally(() => _magicPenMode.RaiseDeviceDown(e),
                                () => { _magicPenIDs.Add(e.Id); });
                        }
                        else
                        {
                            DoWithFinally(() => _penMode.RaiseDeviceDown(e),
                                () => { _penIDs.Add(e.Id); });
                        }

                        break;
                }
            }

            base.OnDeviceDown(e);
        }

        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            // 鼠标总是手写笔
            if (e.Type == DeviceType.Mouse)
            {
                if (GetIsMagicMode(true))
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
                // Sets are checked in a fixed order: selection, eraser, pen, magic pen. An id
                // found in none is not forwarded.
                if (_selectionIDs.Contains(e.Id))
                {
                    _selectionMode.RaiseDeviceMove(e);
                }
                else if (_eraserIDs.Contains(e.Id))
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

        protected override void OnDeviceUp(ModeInputEventArgs e)
        {
            if (e.Type == DeviceType.Mouse)
            {
                if (GetIsMagicMode(true))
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
                if (_selectionIDs.Contains(e.Id))
                {
                    // Removal runs in finally, so a throwing inner up still frees the id, and a
                    // reused id is classified afresh at its next down.
                    DoWithFinally(() => _selectionMode.RaiseDeviceUp(e), () => _selectionIDs.Remove(e.Id));
                }
                else if (_eraserIDs.Contains(e.Id))
                {
                    DoWithFinally(() => _eraserMode.RaiseDeviceUp(e), () => _eraserIDs.Remove(e.Id));
                }
                else if (_penIDs.Contains(e.Id))
                {
                    DoWithFinally(() => _penMode.RaiseDeviceUp(e), () => _penIDs.Remove(e.Id));
                }
                else if (_magicPenIDs.Contains(e.Id))
                {
                    DoWithFinally(() => _magicPenMode.RaiseDeviceUp(e), () => _magicPenIDs.Remove(e.Id));
                }
            }

            base.OnDeviceUp(e);
        }

        protected override void OnSwitchOn()
        {
            base.OnSwitchOn();
            _doublePenSettings = GetBoard().GetSettings<HighPrecisionDoublePenBoardSettings>();
            _inkBoardSettings = GetBoard().GetSettings<InkBoardSettings>();

            // Each inner mode receives the slide and hit test controller through its proxy before
            // its own SwitchOn, so it starts against the same slide as this mode.
            _penModeProxy.SetCurrentSlide(CurrentSlide);
            _penModeProxy.SetHitTestController(HitTestController);
            _penMode.SwitchOn();
            _eraserModeProxy.SetCurrentSlide(CurrentSlide);
            _eraserModeProxy.SetHitTestController(HitTestController);
            _eraserMode.SwitchOn();
            _magicPenModeProxy.SetCurrentSlide(CurrentSlide);
            _magicPenModeProxy.SetHitTestController(HitTestController);
            _magicPenMode.SwitchOn();

            // 以上3个不会为null
            if (_selectionMode is not null)
            {
                _selectionModeProxy.SetCurrentSlide(CurrentSlide);
                _selectionModeProxy.SetHitTestController(HitTestController);
                _selectionMode.SwitchOn();
            }
        }

        protected override void OnSwitchOff()
        {
            base.OnSwitchOff();
            // Only the double-pen settings reference is cleared here; the ink board settings field
            // keeps its value until the next switch-on replaces it.
            _doublePenSettings = null;

            _penMode.SwitchOff();
            _eraserMode.SwitchOff();
            _magicPenMode.SwitchOff();
            _selectionMode?.SwitchOff();
        }


        /// <summary>
        /// Runs finallyAction whether or not action throws, without catching. This keeps the id
        /// sets in step with the routed contacts.
        /// </summary>
        private void DoWithFinally(System.Action action, System.Action finallyAction)
        {
            try
            {
                action();
            }
            finally
            {
                finallyAction();
            }
        }
    }
}
