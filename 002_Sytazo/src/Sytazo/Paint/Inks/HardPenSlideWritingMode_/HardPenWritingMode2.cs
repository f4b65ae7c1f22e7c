/*
 * Hosts an InkCanvas either on the board's utility layer or on the current slide, and turns each
 * collected stroke into an Ink element added to the slide. Switching on reads the board's
 * InkBoardSettings, then attaches the canvas, creating it once or re-adding and restarting it, and
 * then follows settings changes. Switching off stops and detaches the canvas and unsubscribes. In
 * board mode, changes to the board's content scale or offset rebuild TransformFromBoard, which is
 * shared with the HardPenDynamicRenderer and used to map finished strokes into slide content
 * coordinates.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks.HardPenSlideWritingMode_
{
    [Obsolete("这个类还没实现完成，暂时放在这里")]
    public class HardPenWritingMode2 : WritingPenMode, IDisposable
    {
        /// <summary>
        /// Kept so the value-changed handlers added in board mode can be removed through the same
        /// descriptors.
        /// </summary>
        private DependencyPropertyDescriptor _boardContentScaleProperty;
        private DependencyPropertyDescriptor _boardContentOffsetProperty;

        /// <summary>
        /// Counts the StrokesCollected passes that are drying strokes; EndDry runs only when the
        /// count is back to zero.
        /// </summary>
        private int _dryingCount;
        private bool _startDry;
        
        /// <summary>
        /// Maps board coordinates to slide content coordinates; it is the identity until
        /// UpdateBoardMatrix runs.
        /// </summary>
        protected Matrix TransformFromBoard { get; set; } = Matrix.Identity;

        /// <summary>
        /// 将新的表达处理模式，当输入来自白板时，将墨迹画在白板上。
        /// </summary>
        public HardPenWritingMode2(bool isInkInBoard)
        {
            IsInkInBoard = isInkInBoard;
        }

        /// <summary>
        /// 指示墨迹将会渲染到白板还是幻灯片。
        /// </summary>
        public bool IsInkInBoard { get; }

        protected override void OnSwitchOn()
        {
            var board = GetBoard();

            InkBoardSettings = board.GetSettings<InkBoardSettings>();

            if (IsInkInBoard)
            {
                AddInkCanvasInBoard(board);
            }
            else
            {
                AddInkCanvasInSlide();
            }

            // The subscription comes after the canvas exists because UpdateInkBoardSettings goes
            // through InkCanvas.DynamicRenderer; the direct call then applies the current values.
            InkBoardSettings.PropertyChanged += InkBoardSettings_OnPropertyChanged;
            UpdateInkBoardSettings();

            base.OnSwitchOn();
        }

        protected override void OnSwitchOff()
        {
            // The canvas is stopped before it is detached, and the Add methods call Start when the
            // same canvas is attached again.
            InkCanvas.Stop();

            var board = GetBoard();
            if (IsInkInBoard)
            {
                RemoveInkCanvasInBoard(board);
            }
            else
            {
                RemoveInkCanvasInSlide();
            }

            InkBoardSettings.PropertyChanged -= InkBoardSettings_OnPropertyChanged;

            base.OnSwitchOff();
        }

        private void AddInkCanvasInBoard(Board board)
        {
            // The canvas is created once and reused across switches. Only the first attach sets
            // the renderer, calls Init and adds the StrokesCollected handler, so that handler is
            // added once.
            if (InkCanvas == null)
            {
                InkCanvas = new InkCanvas(false);
                InkCanvas.DynamicRenderer = GetDynamicRenderer(InkCanvas);
                board.AddBoardUtilitiesElement(InkCanvas);
                InkCanvas.Init();
                InkCanvas.StrokesCollected += InkCanvas_StrokesCollected;
            }
            else if (!board.ContainsBoardUtilitiesElement(InkCanvas))
            {
                board.AddBoardUtilitiesElement(InkCanvas);
                InkCanvas.Start();
            }

            // Stores the current slide on the canvas through Slide.SlideProperty.
            InkCanvas.SetValue(Slide.SlideProperty, CurrentSlide);

            UpdateBoardMatrix();

            // Handlers are added on every board-mode switch-on and removed on switch-off, so the
            // two calls must stay paired.
            _boardContentScaleProperty = DependencyPropertyDescriptor.FromProperty(Board.ContentScaleProperty,
                typeof(Board));
            _boardContentScaleProperty.AddValueChanged(board, UpdateBoardContentLocation);
            _boardContentOffsetProperty = DependencyPropertyDescriptor.FromProperty(Board.ContentOffsetProperty,
                typeof(Board));
            _boardContentOffsetProperty.AddValueChanged(board, UpdateBoardContentLocation);
        }

        private void RemoveInkCanvasInBoard(Board board)
        {
            board.RemoveBoardUtilitiesElement(InkCanvas);
            _boardContentScaleProperty.RemoveValueChanged(board, UpdateBoardContentLocation);
            _boardContentOffsetProperty.RemoveValueChanged(board, UpdateBoardContentLocation);
        }

        private void UpdateBoardMatrix()
        {
            // Subtracts the content offset and then divides by the content scale. With offset
            // (100, 50) and scale 2, board point (300, 150) becomes (200, 100) and then (100, 50).
            // A scale of 0 gives infinite factors.
            var scale = Board.GetContentScale(CurrentSlide);
            var offset = Board.GetContentOffset(CurrentSlide);

            var matrix = new Matrix();
            matrix.Translate(-offset.X, -offset.Y);
            matrix.Scale(1 / scale, 1 / scale);
            // The same matrix is pushed to the renderer; the cast throws unless GetDynamicRenderer
            // returned a HardPenDynamicRenderer.
            TransformFromBoard = matrix;
            ((HardPenDynamicRenderer) InkCanvas.DynamicRenderer).TransformFromBoard = matrix;
        }

        private void AddInkCanvasInSlide()
        {
            var slide = CurrentSlide;
            if (InkCanvas == null)
            {
                var board = GetBoard();
                InkCanvas = new InkCanvas(false);
                // Only the slide path takes stylus input from the board's render source, and only
                // when that source implements IStylusPlugInSource; otherwise EventSource is not
                // set.
                AddStylusPlugInSource(board, InkCanvas);
                InkCanvas.DynamicRenderer = GetDynamicRenderer(InkCanvas);
                slide.AddUtilities(InkCanvas);
                InkCanvas.Init();
                InkCanvas.StrokesCollected += InkCanvas_StrokesCollected;
            }
            else if (!slide.ContainsUtilities(InkCanvas))
            {
                slide.AddUtilities(InkCanvas);
                InkCanvas.Start();
            }
        }

        private void RemoveInkCanvasInSlide()
        {
            CurrentSlide.RemoveUtilities(InkCanvas);
        }

        /// <summary>
        /// Board mode depends on this returning a HardPenDynamicRenderer, because UpdateBoardMatrix
        /// casts to that type.
        /// </summary>
        protected virtual DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new HardPenDynamicRenderer(inkCanvas, IsInkInBoard);
        }

        private void AddStylusPlugInSource(Board board, InkCanvas inkCanvas)
        {
            if (Board.GetRenderSource(board) is IStylusPlugInSource source)
            {
                inkCanvas.EventSource = source;
            }
        }

        protected InkCanvas InkCanvas { get; set; }

        private InkBoardSettings InkBoardSettings { get; set; }

        private void UpdateBoardContentLocation(object sender, EventArgs e)
        {
            UpdateBoardMatrix();
        }

        private void InkBoardSettings_OnPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            UpdateInkBoardSettings();
        }

        protected virtual void InkCanvas_StrokesCollected(object sender,
            InkSynchronizer e)
        {
            // The flag and the counter are raised for the whole pass and lowered afterwards;
            // EndDry is called only when the counter is back to zero and no pass is marked as
            // drying.
            _startDry = true;
            ++_dryingCount;
            foreach (var stroke in e.BeginDry())
            {
                // A stroke that yields null is skipped, and nothing is added for it.
                var ink = AsInk(stroke);
                if (ink != null)
                {
                    CurrentSlide.Add(ink);
                }
            }

            _startDry = false;
            --_dryingCount;
            if (_dryingCount == 0 && !_startDry)
            {
                e.EndDry();
            }
        }
        

        protected virtual Ink AsInk(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var points = synchronizer.StylusPointCollection;
            // Returns null when the synchronizer has no point collection or the collection is
            // empty.
            if (points?.Any() != true)
            {
                return null;
            }

            // Cloning keeps later changes to the synchronizer's attributes out of the stored ink.
            var attributes = synchronizer.DrawingAttributes.Clone();
            var stroke = new CombinedStroke(points, attributes);
            // Board strokes arrive in board coordinates and are mapped into slide content
            // coordinates; slide strokes are stored unchanged.
            if (IsInkInBoard)
            {
                stroke.Transform(TransformFromBoard,
                    true);
            }

            stroke.GetGeometry(stroke.DrawingAttributes);
            return new Ink(stroke);
        }

        protected void UpdateInkBoardSettings()
        {
            // Requires InkCanvas to be set, so it must run after an Add method has created the
            // canvas.
            InkCanvas.DynamicRenderer.UpdateInkBoardSettings(InkBoardSettings);
        }

        public void Dispose() => InkCanvas?.Dispose();
    }
}
