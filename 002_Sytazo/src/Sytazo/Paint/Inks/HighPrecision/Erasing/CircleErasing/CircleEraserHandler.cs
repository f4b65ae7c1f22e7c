/*
 * Plugs circle-shaped erasing into the high-precision eraser handler. The base handler asks the
 * tester which ink is covered, while the view manager shows a circle under the touch.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    /// <summary>
    /// 高精度圆形橡皮擦处理程序
    /// </summary>
    class CircleEraserHandler : HighPrecisionEraserHandler
    {
        /// <summary>
        /// One tester is kept for the handler's lifetime because it remembers the previous touch in
        /// order to form the swept track.
        /// </summary>
        private CircleErasingTester CircleErasingTester { get; } = new CircleErasingTester();
        public CircleEraserHandler(int id, Slide currentSlide, EraserSettings eraserSettings, Board board, ErasingSynchronizer erasingSynchronizer) : base(id, currentSlide, eraserSettings, board, erasingSynchronizer)
        {
            CircleEraserViewManager = new CircleEraserViewManager(currentSlide, eraserSettings);
        }

        private CircleEraserViewManager CircleEraserViewManager { get; }

        protected override IErasingTester ErasingTester => CircleErasingTester;

        protected override void OnStartEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            CircleEraserViewManager.AddToSlide(eraserTouchEventArgs);
        }

        protected override void OnContinueEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            CircleEraserViewManager.MoveEraserVisual(eraserTouchEventArgs);
            // The cursor is moved first, then the base handler continues erasing with the same
            // event.
            base.OnContinueEraser(eraserTouchEventArgs);
        }

        protected override void OnFinishEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            // Takes the circle cursor off the slide when the gesture ends.
            CircleEraserViewManager.RemoveEraserView();
        }
    }
}
