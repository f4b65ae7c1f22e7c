/*
 * Writing mode that places an InkCanvas on the current board and turns each finished stroke into
 * an Ink element on the current slide. OnSwitchOn builds or re-attaches the canvas and hooks the
 * settings and the board's scale and offset changes, and OnSwitchOff removes those hooks again.
 * Strokes go from StrokesCollected through AsInk, which maps them with TransformFromBoard, into
 * InkToStaticInk. Overrides of GetDynamicRenderer must return a HardPenBoardDynamicRenderer,
 * because UpdateBoardMatrix casts to it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Documents;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Vector = System.Windows.Vector;

namespace Sytazo.Paint.Inks {
    /// <summary>
    /// 用来记录真实手写的演示模式。
    /// </summary>
    public class HardPenBoardWritingMode : WritingPenMode, IPenMode, IDisposable {

        /// <summary>
        /// These descriptors are kept from OnSwitchOn so that OnSwitchOff can remove the same
        /// value-changed handlers from the same board.
        /// </summary>
        private DependencyPropertyDescriptor _boardContentScaleProperty;
        private DependencyPropertyDescriptor _boardContentOffsetProperty;
        /// <summary>
        /// Latest ink added while drying. OnSwitchOff calls Rest on it, so a stroke ended just
        /// before switching off can be taken back.
        /// </summary>
        private InkToStaticInk _theLastInk;
        /// <summary>
        /// _dryingCount and _startDry track nested StrokesCollected calls, so that only the
        /// outermost call reaches EndDry.
        /// </summary>
        private int _dryingCount;
        private bool _startDry;

        public HardPenBoardWritingMode() {
        }

        /// <summary>
        /// 从白板坐标空间转换到视口坐标空间的变换。
        /// </summary>
        /// <remarks>
        /// 看起来是从白板变到视口，实则变到 InkCanvas。理论上，InkCanvas 坐标空间不拉伸适配白板内容。
        /// </remarks>
        /// <remarks>
        /// 该变换会把从白板传入墨迹功能的点位置转换到 InkCanvas 可用的坐标空间中。
        /// </remarks>
        protected Matrix TransformFromBoard { get; set; } = Matrix.Identity;

        protected override void OnSwitchOn() {
            var board = CurrentBoard = GetBoard();

            InkBoardSettings = board.GetSettings<InkBoardSettings>();

            // The canvas is created once and then reused. StrokesCollected is subscribed only
            // here, so later switches do not add a second handler.
            if (InkCanvas is null) {
                InkCanvas = new InkCanvas(false);

                AddStylusPlugInSource(board, InkCanvas);

                InkCanvas.DynamicRenderer = GetDynamicRenderer(InkCanvas);

                board.AddBoardUtilitiesElement(InkCanvas);

                InkCanvas.Init();

                InkCanvas.StrokesCollected += InkCanvas_StrokesCollected;
            } else if (!board.ContainsBoardUtilitiesElement(InkCanvas)) {
                board.AddBoardUtilitiesElement(InkCanvas);

                InkCanvas.Start();
            }

            // 此处需要将 Canvas.Slide 设为当前页。
            InkCanvas.SetValue(Slide.SlideProperty, CurrentSlide);

            InkBoardSettings.PropertyChanged += InkBoardSettings_OnPropertyChanged;

            UpdateInkBoardSettings();

            // This must run after the renderer is set, since it writes the matrix into
            // InkCanvas.DynamicRenderer.
            UpdateBoardMatrix();

            // 订阅白板视口变换事件，以便调整墨迹功能的坐标空间。

            _boardContentScaleProperty =
                DependencyPropertyDescriptor.FromProperty(Board.ContentScaleProperty, typeof(Board));

            // A scale change and an offset change both rebuild the whole matrix through
            // UpdateBoardMatrix.
            _boardContentScaleProperty.AddValueChanged(board, UpdateBoardContentLocation);

            _boardContentOffsetProperty =
                DependencyPropertyDescriptor.FromProperty(Board.ContentOffsetProperty, typeof(Board));

            _boardContentOffsetProperty.AddValueChanged(board, UpdateBoardContentLocation);

            base.OnSwitchOn();
        }

        protected override void OnSwitchOff() {
            InkCanvas.Stop();

            var board = CurrentBoard;

            board.RemoveBoardUtilitiesElement(InkCanvas);

            InkBoardSettings.PropertyChanged -= InkBoardSettings_OnPropertyChanged;

            _boardContentScaleProperty.RemoveValueChanged(board, UpdateBoardContentLocation);

            _boardContentOffsetProperty.RemoveValueChanged(board, UpdateBoardContentLocation);

            _theLastInk?.Rest();

            base.OnSwitchOff();
        }

        protected virtual DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas) {
            return new HardPenBoardDynamicRenderer(inkCanvas);
        }

        /// <summary>
        /// 获取或设置当前 <see cref="HardPenBoardWritingMode"/> 的 <see cref="Board"/>。
        /// </summary>
        /// <value>
        /// 当前 <see cref="HardPenBoardWritingMode"/> 的 <see cref="Board"/>。
        /// </value>
        private Board CurrentBoard { get; set; }

        /// <summary>
        /// 获取或设置当前 <see cref="HardPenBoardWritingMode"/> 在白板上的内部 <see cref="InkCanvas"/>。
        /// </summary>
        /// <value>
        /// 当前 <see cref="HardPenBoardWritingMode"/> 在白板上的内部 <see cref="InkCanvas"/>。
        /// </value>
        protected InkCanvas InkCanvas { get; set; }

        private void UpdateBoardMatrix() {
            var slide = CurrentSlide;

            var boardContentScale = Board.GetContentScale(slide);
            var boardContentOffset = Board.GetContentOffset(slide);

            var transformFromBoard = new Matrix();

            transformFromBoard.Translate(-boardContentOffset.X, -boardContentOffset.Y);

            // Translate comes before Scale, so a point p maps to (p − offset) / scale. With offset
            // (100, 50) and scale 2, the point (300, 150) becomes (100, 50). The same value goes
            // to both the mode and the renderer.
            transformFromBoard.Scale(1d / boardContentScale, 1d / boardContentScale);

            TransformFromBoard = transformFromBoard;

            ((HardPenBoardDynamicRenderer) InkCanvas.DynamicRenderer).TransformFromBoard = transformFromBoard;
        }

        private void UpdateBoardContentLocation(object sender, EventArgs e) {
            UpdateBoardMatrix();
        }

        private void InkBoardSettings_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            UpdateInkBoardSettings();
        }

        private void AddStylusPlugInSource(Board board, InkCanvas inkCanvas) {
            var stylusPlugInSource = Board.GetRenderSource(board) as IStylusPlugInSource;

            if (stylusPlugInSource is not null)
                inkCanvas.EventSource = stylusPlugInSource;
        }

        protected virtual void InkCanvas_StrokesCollected(object sender, InkSynchronizer e) {
            // With nested calls the count goes 1, 2, 1, 0. Only the call that brings it back to 0
            // reaches EndDry, so an inner call never ends the dry while an outer loop is still
            // running.
            _startDry = true;

            _dryingCount += 1;

            InkToStaticInk theLastInk = null;

            foreach (var stroke in e.BeginDry()) {
                var ink = AsInk(stroke);

                // Strokes with no points give null and are skipped. Only the last ink in the batch
                // is kept for Rest.
                if (ink is not null) {
                    theLastInk = new InkToStaticInk(ink, CurrentSlide);

                    theLastInk.AddToSlide();
                }
            }

            if (theLastInk is not null)
                _theLastInk = theLastInk;

            _startDry = false;

            _dryingCount -= 1;

            if (_dryingCount == 0 && !_startDry) {
                e.EndDry();
            }
        }

        /// <summary>
        /// Returns null for a missing or empty point set. Otherwise it copies the drawing
        /// attributes, so the new stroke does not share them with the synchronizer, and maps the
        /// stroke with TransformFromBoard.
        /// </summary>
        protected virtual Ink AsInk(InkSynchronizer.StrokeSynchronizer synchronizer) {
            var stylusPoints = synchronizer.StylusPointCollection;

            if (stylusPoints is null || !stylusPoints.Any())
                return null;

            DrawingAttributes drawingAttributes = synchronizer.DrawingAttributes.Clone();

            var stroke = new CombinedStroke(stylusPoints, drawingAttributes);

            stroke.Transform(TransformFromBoard, true);

            stroke.GetGeometry(stroke.DrawingAttributes);

            return new Ink(stroke);
        }

        protected void UpdateInkBoardSettings() {
            InkCanvas.DynamicRenderer.UpdateInkBoardSettings(InkBoardSettings);
        }

        /// <summary>
        /// 获取或设置当前 <see cref="HardPenBoardWritingMode"/> 的墨迹白板设置。
        /// </summary>
        /// <value>
        /// 当前 <see cref="HardPenBoardWritingMode"/> 的墨迹白板设置。
        /// </value>
        private InkBoardSettings InkBoardSettings { get; set; }

        /// <inheritdoc />
        public void Dispose() {
            // Disposing while the mode is on throws in debug builds. In other builds the board's
            // mode is replaced by a DisposedMode before the canvas is disposed.
            if (IsOn) {
                if (ComponentModel.DebuggingProperties.IsDebug) {
                    throw new InvalidOperationException(
                        $"禁止在当前 {GetType().FullName} Mode 使用过程中，调用 Dispose 进行释放，请先在 Board 中将此 Mode 切走。仅调试下抛出，如有问题请找张三");
                }

                var board = GetBoard();

                if (board is not null)
                    board.Mode = new DisposedMode();
            }

            InkCanvas?.Dispose();
        }
    }
}
