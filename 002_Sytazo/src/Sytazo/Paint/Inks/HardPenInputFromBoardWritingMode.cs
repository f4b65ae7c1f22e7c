/*
 * Runs a pen mode whose ink canvas sits on the board's current slide but gets its input from the
 * board's render source. It converts between board coordinates and slide content coordinates.
 * OnSwitchOn creates the canvas once, or moves it back onto the current slide, and subscribes to
 * the ink settings and to the board's content scale and offset. OnSwitchOff removes those
 * subscriptions again, and the debugging checks reject one instance used on two boards. Mouse
 * points come in through OnDeviceDown, OnDeviceMove and OnDeviceUp and are fed to the dynamic
 * renderer by hand, while each device id is recorded so the StrokesCollected handler can pick
 * which dried strokes become elements on the slide. Subclasses change the renderer, the
 * stroke-to-element conversion and the end of drying through the virtual methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    public class HardPenInputFromBoardWritingMode : WritingPenMode, IDisposable
    {
        /// <summary>
        /// Device ids seen in OnDeviceDown. A dried stroke whose id is here gets converted and one
        /// copy of the id is removed, so each down pairs with one converted stroke; the list is
        /// cleared on switch-off.
        /// </summary>
        private readonly List<int> _inputStylusIdList = new List<int>();
        /// <summary>
        /// Nesting depth of InkCanvas_StrokesCollected; EndDry runs only when it falls back to
        /// zero.
        /// </summary>
        private int _dryingCount;
        /// <summary>
        /// Set at the end of OnSwitchOn and cleared in OnSwitchOff; strokes collected while it is
        /// false are ignored.
        /// </summary>
        private bool _isOn;
        /// <summary>
        /// Kept so OnSwitchOff removes the same value-changed handlers that OnSwitchOn added to the
        /// board.
        /// </summary>
        private DependencyPropertyDescriptor _boardContentOffsetProperty;
        private DependencyPropertyDescriptor _boardContentScaleXProperty;
        private DependencyPropertyDescriptor _boardContentScaleYProperty;
        private Board _currentBoard;
        /// <summary>
        /// Maps board coordinates to slide content coordinates by subtracting the content offset,
        /// then dividing by the content scale; rebuilt by UpdateBoardMatrix.
        /// </summary>
        protected Matrix TransformFromBoard { get; set; } = Matrix.Identity;
        private bool _startDry;
        /// <summary>
        /// Last ink added by the most recent batch that produced one; OnSwitchOff calls Rest on it.
        /// </summary>
        private InkToStaticInk _theLastInk;


        public HardPenInputFromBoardWritingMode() { }

        protected HardPenInputFromBoardWritingMode(ModeSettings modeSettings) : base(modeSettings) { }

        /// <summary>
        /// Needs a current board and slide. The canvas and its renderer must exist before
        /// UpdateInkBoardSettings and UpdateBoardMatrix run, because both of them write into the
        /// renderer.
        /// </summary>
        protected override void OnSwitchOn()
        {
            var board = CurrentBoard;
            var slide = CurrentSlide;
            InkBoardSettings = board.GetSettings<InkBoardSettings>();
            if (InkCanvas == null)
            {
                InkCanvas = new InkCanvas(false);
                // Stylus and touch input reaches the canvas through the board's render source
                // rather than through the canvas itself.
                AddStylusPlugInSource(board, InkCanvas);
                InkCanvas.DynamicRenderer = GetDynamicRenderer(InkCanvas);
                // The renderer does not take mouse input itself; the OnDevice overrides feed mouse
                // points in after converting them.
                InkCanvas.DynamicRenderer.AllowsMouseInput = false;
                slide.AddUtilities(InkCanvas);
                InkCanvas.Init();
                // Handlers are attached only when the canvas is created, so switching on again
                // never subscribes twice.
                InkCanvas.StrokesCollected += InkCanvas_StrokesCollected;
                InkCanvas.DynamicRendererChanged += InkCanvas_OnDynamicRendererChanged;
            }
            else
            {
                // Reuse path: switch-off removed the canvas, so it is put back on the current
                // slide and restarted.
                if (!slide.ContainsUtilities(InkCanvas))
                {
                    var inkCanvasSlide = Slide.GetSlide(InkCanvas);
                    if (inkCanvasSlide != null)
                    {
                        // With DebuggingProperties.IsDebug set, finding the canvas still on
                        // another slide throws. The message tells a second board apart from
                        // unpaired switch calls. Otherwise the canvas is simply moved.
                        if (Sytazo.ComponentModel.DebuggingProperties.IsDebug)
                        {
                            var otherBoard = inkCanvasSlide.Parent as Board;
                            if (otherBoard != null && otherBoard != board)
                            {
                                throw new ArgumentException(string.Format(
                                    "跨Board使用笔模式，一个笔模式实例只能在一个 Board 使用，当前的笔模式已经在 Board = {0} {1} 使用{2}，此时在 Board = {3} {4} 上使用了这个笔模式，如果你不知道当前发生了什么，请将阿明叫过去",
                                    otherBoard.Name, otherBoard.GetHashCode(),
                                    _isOn ? "，同时这个笔模式还在开启过程中" : "",
                                    board.Name, board.GetHashCode()));
                            }

                            throw new ArgumentException(
                                "在重新打开笔模式，发现切换模式" + (_isOn
                                    ? "不成对，上一次的笔模式没有关闭"
                                    : "成对，上一次的笔模式已经关闭但没有预期从页面移除")
                                    )
                            {
                                Data =
                                {
                                    {"笔迹所在的页面", inkCanvasSlide.Id},
                                    {"当前模式所在的页面", slide.Id}
                                }
                            };
                        }
                        inkCanvasSlide.RemoveUtilities(InkCanvas);
                    }
                    slide.AddUtilities(InkCanvas);
                    InkCanvas.Start();
                }
            }

            // Ties the canvas to the current slide; OnSwitchOff clears this again.
            InkCanvas.SetValue(Slide.SlideProperty, CurrentSlide);
            InkBoardSettings.PropertyChanged += InkBoardSettings_OnPropertyChanged;
            UpdateInkBoardSettings();
            UpdateBoardMatrix();
            // Any change to the board's content scale or offset recomputes InkScale and the
            // coordinate matrix through UpdateBoardContentLocation.
            _boardContentScaleXProperty = DependencyPropertyDescriptor.FromProperty(
                Board.ContentScaleXProperty, typeof(Board));
            _boardContentScaleXProperty.AddValueChanged(board, UpdateBoardContentLocation);
            _boardContentScaleYProperty = DependencyPropertyDescriptor.FromProperty(
                Board.ContentScaleYProperty, typeof(Board));
            _boardContentScaleYProperty.AddValueChanged(board, UpdateBoardContentLocation);
            _boardContentOffsetProperty = DependencyPropertyDescriptor.FromProperty(
                Board.ContentOffsetProperty, typeof(Board));
            _boardContentOffsetProperty.AddValueChanged(board, UpdateBoardContentLocation);

            _isOn = true;
            base.OnSwitchOn();
        }

        protected override void OnSwitchOff()
        {
            // Undoes OnSwitchOn. CurrentBoard is cached, so the handlers come off the same board
            // instance they were added to.
            InkCanvas.Stop();
            var board = CurrentBoard;
            CurrentSlide.RemoveUtilities(InkCanvas);
            InkBoardSettings.PropertyChanged -= InkBoardSettings_OnPropertyChanged;
            _boardContentScaleXProperty.RemoveValueChanged(board, UpdateBoardContentLocation);
            _boardContentScaleYProperty.RemoveValueChanged(board, UpdateBoardContentLocation);
            _boardContentOffsetProperty.RemoveValueChanged(board, UpdateBoardContentLocation);
            _theLastInk?.Rest();
            // Pending ids are dropped so a stroke begun before switch-off cannot match after the
            // next switch-on.
            _inputStylusIdList.Clear();
            InkCanvas.ClearValue(Slide.SlideProperty);
            _isOn = false;
            base.OnSwitchOff();
        }

        /// <summary>
        /// [临时方案] : 写字板后面是桌面时，检测不到鼠标、触摸笔的按下消息，现将此方法暴露，
        /// 由外层来调用其 LostCapture 方法，此方法用于 鼠标、触摸笔 抬起。
        /// </summary>
        public void LostCapture()
        {
            InkCanvas.LostCapture();
        }

        protected InkCanvas InkCanvas { get; set; }
        private bool AllowsMouseInput => InkCanvas.DynamicRenderer.AllowsMouseInput;

        /// <summary>
        /// While the mode is on, this throws when DebuggingProperties.IsDebug is set; otherwise the
        /// board is given a DisposedMode before the canvas is disposed.
        /// </summary>
        public void Dispose()
        {
            if (IsOn)
            {
                if (Sytazo.ComponentModel.DebuggingProperties.IsDebug)
                {
                    throw new InvalidOperationException("禁止在当前 " + GetType().FullName +
                                                        " Mode 使用过程中，调用 Dispose 进行释放，请先在 Board 中将此 Mode 切走。仅调试下抛出，如有问题请找阿明");
                }

                var board = GetBoard();
                if (board != null)
                {
                    board.Mode = new DisposedMode();
                }
            }

            InkCanvas?.Dispose();
        }

        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            var id = e.Id;
            // Only the mouse id is forwarded by hand; other devices reach the renderer through the
            // board's event source.
            if (IsMouse(id))
            {
                var list = CollectPoints(e.GetStylusPoints());
                InkCanvas.DynamicRenderer.Down(id, -1, list);
            }

            // Every device id is recorded, mouse or not, so its stroke qualifies for conversion
            // when it dries.
            _inputStylusIdList.Add(id);
            base.OnDeviceDown(e);
        }

        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            var id = e.Id;
            if (IsMouse(id))
            {
                var list = CollectPoints(e.GetStylusPoints());
                InkCanvas.DynamicRenderer.Move(id, -1, list);
            }

            base.OnDeviceMove(e);
        }

        protected override void OnDeviceUp(ModeInputEventArgs e)
        {
            var id = e.Id;
            if (IsMouse(id))
            {
                var list = CollectPoints(e.GetStylusPoints());
                // Trace is conditional on DEBUG, so in other builds neither the call nor its
                // string argument is evaluated.
                Trace("Up stylusDeviceId =" + id + ",  list.First() = " + list.First() + " count = " + list.Count);
                InkCanvas.DynamicRenderer.Up(id, -1, list);
            }

            base.OnDeviceUp(e);
        }

        /// <summary>
        /// Resolved by GetBoard on first use, then kept for the life of the instance.
        /// </summary>
        private Board CurrentBoard => _currentBoard ?? (_currentBoard = GetBoard());

        /// <summary>
        /// Builds TransformFromBoard from the slide's content attached values and passes it on to
        /// the renderer. For offset (100, 50) and scale 2, board point (300, 150) maps to content
        /// point (100, 50). With no current slide nothing changes.
        /// </summary>
        private void UpdateBoardMatrix()
        {
            var slide = CurrentSlide;
            if (slide == null)
            {
                return;
            }

            var contentScaleX = Board.GetContentScaleX(slide);
            var contentScaleY = Board.GetContentScaleY(slide);
            var contentOffset = Board.GetContentOffset(slide);
            var matrix = new Matrix();
            matrix.Translate(-contentOffset.X, -contentOffset.Y);
            matrix.Scale(1.0 / contentScaleX, 1.0 / contentScaleY);
            // The renderer is cast to HardPenInputFromBoardDynamicRenderer, the type
            // GetDynamicRenderer returns.
            TransformFromBoard = matrix;
            ((HardPenInputFromBoardDynamicRenderer)InkCanvas.DynamicRenderer).TransformFromBoard = matrix;
        }

        private static bool IsMouse(int id)
        {
            return id == DynamicRenderer.MouseId;
        }

        private void UpdateBoardContentLocation(object sender, EventArgs e)
        {
            UpdateInkBoardSettings();
            UpdateBoardMatrix();
        }

        private void InkBoardSettings_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateInkBoardSettings();
        }

        /// <summary>
        /// Applies the inverse of TransformFromBoard to each point and changes only X and Y. With
        /// scale 2 and offset (100, 50), input (10, 20) becomes (120, 90).
        /// </summary>
        private StylusPointCollection CollectPoints(IEnumerable<StylusPoint> stylusPointList)
        {
            var spc = new StylusPointCollection(stylusPointList);
            var inverseMatrix = TransformFromBoard;
            inverseMatrix.Invert();
            for (var i = 0; i < spc.Count; i++)
            {
                var stylusPoint = spc[i];
                var position = stylusPoint.ToPoint();
                position = inverseMatrix.Transform(position);
                stylusPoint.X = position.X;
                stylusPoint.Y = position.Y;
                // StylusPoint is a struct, so the changed copy has to be written back into the
                // collection.
                spc[i] = stylusPoint;
            }

            return spc;
        }

        /// <summary>
        /// The board's render source becomes the canvas input only if it implements
        /// IStylusPlugInSource. Otherwise the method throws when DebuggingProperties.IsDebug is
        /// set, or leaves the source unset.
        /// </summary>
        private void AddStylusPlugInSource(Board board, InkCanvas inkCanvas)
        {
            if (Board.GetRenderSource(board) is IStylusPlugInSource source)
            {
                inkCanvas.EventSource = source;
                return;
            }

            if (Sytazo.ComponentModel.DebuggingProperties.IsDebug)
            {
                throw new InvalidOperationException(
                    "Board 没有提供注入的输入，要求 Board 的输入层是 BoardEventSource 将样式的 PART_DecoratorSource 修改为 BoardEventSource 类");
            }
        }

        protected InkBoardSettings InkBoardSettings { get; set; }

        protected virtual HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new HardPenInputFromBoardDynamicRenderer(inkCanvas);
        }

        /// <summary>
        /// A newly set renderer gets the current settings and matrix and has mouse input turned
        /// off, like the one set up in OnSwitchOn; this is skipped while the mode is off.
        /// </summary>
        private void InkCanvas_OnDynamicRendererChanged(object sender, DynamicRenderer e)
        {
            if (IsOn)
            {
                UpdateInkBoardSettings();
                UpdateBoardMatrix();
                e.AllowsMouseInput = false;
            }
        }

        [Conditional("DEBUG")]
        private void Trace(string str)
        {
        }


        /// <summary>
        /// Converts dried strokes into elements on the current slide. A stroke qualifies if its
        /// device was seen in OnDeviceDown, it has more than 50 points, or it ended by lost
        /// capture; other strokes are passed over. A null point collection counts as not having
        /// many points.
        /// </summary>
        protected virtual void InkCanvas_StrokesCollected(object sender, InkSynchronizer e)
        {
            if (!_isOn)
            {
                return;
            }

            _startDry = true;
            _dryingCount++;

            InkToStaticInk theLastInk = null;
            foreach (var stroke in e.BeginDry())
            {
                var isFromInputStylus = _inputStylusIdList.Contains(stroke.StylusDeviceId);
                var hasManyPoints = stroke.StylusPointCollection?.Count > 50;
                var lostCapture = stroke.LostCapture;
                if (isFromInputStylus || hasManyPoints || lostCapture)
                {
                    var element = StrokeSynchronizerToElement(stroke);
                    if (element != null)
                    {
                        theLastInk = new InkToStaticInk(element, CurrentSlide);
                        theLastInk.AddToSlide();
                    }

                    // Removes one matching id, so a later stroke from the same device needs
                    // another down.
                    _inputStylusIdList.Remove(stroke.StylusDeviceId);
                }
            }

            // A batch with no converted ink leaves the previous _theLastInk in place.
            if (theLastInk != null)
            {
                _theLastInk = theLastInk;
            }

            _startDry = false;
            _dryingCount--;
            // A call nested inside conversion leaves EndDry to the outermost call, the one that
            // brings the count back to zero.
            if (_dryingCount == 0 && _startDry == false)
            {
                EndDry(e);
            }
        }


        protected virtual void EndDry(InkSynchronizer synchronizer)
        {
            synchronizer.EndDry();
        }

        protected virtual Element StrokeSynchronizerToElement(
            InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            return AsInk(synchronizer);
        }

        /// <summary>
        /// Returns null for a missing or empty point collection, and the caller skips it. The
        /// drawing attributes are cloned so the ink holds its own copy.
        /// </summary>
        protected virtual Ink AsInk(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var spc = synchronizer.StylusPointCollection;
            if (spc == null || !spc.Any())
            {
                return null;
            }

            var attribute = synchronizer.DrawingAttributes.Clone();
            var stroke = new CombinedStroke(spc, attribute);
            stroke.GetGeometry(stroke.DrawingAttributes);
            return new Ink(stroke);
        }

        /// <summary>
        /// InkScale is the reciprocal of the board's content scale, so scale 2 gives 0.5. The
        /// updated settings are then passed on to the renderer.
        /// </summary>
        protected virtual void UpdateInkBoardSettings()
        {
            var board = CurrentBoard;
            InkBoardSettings.InkScale = 1.0 / board.ContentScale;
            InkCanvas.DynamicRenderer.UpdateInkBoardSettings(InkBoardSettings);
        }
    }
}
