/*
 * Keeps one circle cursor on the slide in step with eraser touches. AddToSlide creates and places
 * it, MoveEraserVisual resizes and repositions it, and RemoveEraserView takes it off the slide.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing.CircleErasing
{
    /// <summary>
    /// 圆形橡皮擦元素管理器
    /// </summary>
    class CircleEraserViewManager
    {
        public CircleEraserViewManager(Slide currentSlide, EraserSettings eraserSettings)
        {
            CurrentSlide = currentSlide;
            EraserSettings = eraserSettings;
        }

        public Slide CurrentSlide { get; }
        public EraserSettings EraserSettings { get; }

        public CircleEraserView? EraserView { get; set; }

        /// <summary>
        /// 添加橡皮擦鼠标样式
        /// </summary>
        /// <param name="eraserTouchEventArgs">橡皮擦移动事件参数</param>
        public void AddToSlide(EraserTouchEventArgs eraserTouchEventArgs)
        {
            // The view is positioned before it is added, so it never shows at a default place. The
            // nested MoveEraserVisual finds EraserView set and does not recurse again.
            EraserView = new CircleEraserView();
            MoveEraserVisual(eraserTouchEventArgs);
            CurrentSlide.AddUtilities(EraserView);
        }

        /// <summary>
        /// 移动橡皮擦的鼠标样式
        /// </summary>
        /// <param name="eraserTouchEventArgs">橡皮擦移动事件参数</param>
        public void MoveEraserVisual(in EraserTouchEventArgs eraserTouchEventArgs)
        {
            // Covers a move that arrives before any start. AddToSlide builds and places the view,
            // then the lines below set the same values again.
            if (EraserView == null)
            {
                AddToSlide(eraserTouchEventArgs);
            }
            EraserView!.Width = eraserTouchEventArgs.Width;
            EraserView.Height = eraserTouchEventArgs.Width;
            // Width doubles as the diameter. Example: position (100, 100) and width 30 give a 30
            // by 30 view at (85, 85).
            var left = eraserTouchEventArgs.Position.X - eraserTouchEventArgs.Width / 2;
            var top = eraserTouchEventArgs.Position.Y - eraserTouchEventArgs.Width / 2;
            EraserView.X = left;
            EraserView.Y = top;
        }

        /// <summary>
        /// 移除橡皮擦的鼠标样式
        /// </summary>
        public void RemoveEraserView()
        {
            // EraserView stays assigned after removal; the next AddToSlide replaces it.
            CurrentSlide.RemoveUtilities(EraserView);
        }
    }
}
