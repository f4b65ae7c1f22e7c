/*
 * Keeps one rounded-rectangle cursor on the slide in step with eraser touches: it is created on
 * start, moved and rotated on each touch, and removed at the end.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CornerRadiusRectangleErasing
{
    class CornerRadiusRectangleEraserViewManager
    {
        public CornerRadiusRectangleEraserViewManager(Slide currentSlide, EraserSettings eraserSettings)
        {
            CurrentSlide = currentSlide;
            EraserSettings = eraserSettings;
        }

        public Slide CurrentSlide { get; }
        public EraserSettings EraserSettings { get; }

        public CornerRadiusRectangleEraserView? CornerRadiusRectangleEraserView { get; set; }

        public void AddToSlide(EraserTouchEventArgs eraserTouchEventArgs)
        {
            CornerRadiusRectangleEraserView = new CornerRadiusRectangleEraserView();
            // The view is placed before it is added; the nested call finds the view already set
            // and does not recurse further.
            MoveEraserVisual(eraserTouchEventArgs);
            CurrentSlide.AddUtilities(CornerRadiusRectangleEraserView);
        }

        public void MoveEraserVisual(in EraserTouchEventArgs eraserTouchEventArgs)
        {
            // A move that arrives with no view yet creates one first.
            if (CornerRadiusRectangleEraserView == null)
            {
                AddToSlide(eraserTouchEventArgs);
            }
            // The touch point is the centre: X 100 and Width 40 give a left edge of 80. Rotation
            // is copied as is.
            CornerRadiusRectangleEraserView!.X = eraserTouchEventArgs.X - eraserTouchEventArgs.Width / 2;
            CornerRadiusRectangleEraserView.Y = eraserTouchEventArgs.Y - eraserTouchEventArgs.Height / 2;
            CornerRadiusRectangleEraserView.Width = eraserTouchEventArgs.Width;
            CornerRadiusRectangleEraserView.Height = eraserTouchEventArgs.Height;
            CornerRadiusRectangleEraserView.Rotation = eraserTouchEventArgs.Rotation;
        }

        public void RemoveEraserView()
        {
            // The property keeps its reference after removal; AddToSlide replaces it on the next
            // start.
            CurrentSlide.RemoveUtilities(CornerRadiusRectangleEraserView);
        }
    }
}
