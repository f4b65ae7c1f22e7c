/*
 * Plugs rounded-rectangle erasing into the high-precision eraser handler. It pairs a
 * RectangleErasingTester, which decides what ink the swept rectangle covers, with a view manager
 * that draws the rectangle cursor at each touch.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;
using System.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    public class CornerRadiusRectangleEraserHandler : HighPrecisionEraserHandler
    {
        /// <summary>
        /// One tester per handler, so it can keep the previous rectangle between moves.
        /// </summary>
        private RectangleErasingTester RectangleErasingTester { get; } = new RectangleErasingTester();
        public CornerRadiusRectangleEraserHandler(int id, Slide currentSlide, EraserSettings eraserSettings, Board board, ErasingSynchronizer erasingSynchronizer) : base(id, currentSlide, eraserSettings, board, erasingSynchronizer)
        {
            CornerRadiusRectangleEraserViewManager = new CornerRadiusRectangleEraserViewManager(currentSlide, eraserSettings);
        }

        private CornerRadiusRectangleEraserViewManager CornerRadiusRectangleEraserViewManager { get; }

        private void DrawCore(DebuggablePathInfo path)
        {

        }

        protected override IErasingTester ErasingTester => RectangleErasingTester;

        protected override void OnStartEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            CornerRadiusRectangleEraserViewManager.AddToSlide(eraserTouchEventArgs);
        }

        protected override void OnContinueEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            CornerRadiusRectangleEraserViewManager.MoveEraserVisual(eraserTouchEventArgs);
            // The cursor moves first, then the base handler continues erasing with the same event.
            base.OnContinueEraser(eraserTouchEventArgs);
        }

        protected override void OnFinishEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            // Takes the rectangle cursor off the slide when the gesture ends.
            CornerRadiusRectangleEraserViewManager.RemoveEraserView();
        }
    }
}
