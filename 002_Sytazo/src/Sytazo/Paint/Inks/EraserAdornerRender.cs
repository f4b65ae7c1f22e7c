/*
 * Shows an eraser outline on a slide's utility layer that follows the pointer. The first move
 * creates the visual from the eraser settings, fades it in over 200 ms and adds it to the slide;
 * later moves only resize and reposition it. RemoveEraser takes it off the slide and clears the
 * field, so the next move builds a new one.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;
using System.Windows.Media.Animation;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 橡皮渲染
    /// </summary>
    [Obsolete("解决依赖之后删除这个类")]
    public class EraserAdornerRender
    {
        public EraserAdornerRender(Slide slide)
        {
            CurrentSlide = slide;
            _eraserSettings = new EraserSettings();
            // The starting size comes from the eraser settings; a later change to EraserSize is
            // applied on the next move.
            EraserSize = _eraserSettings.GetEraserSize();
        }

        #region Public Method

        public Slide CurrentSlide { get;private set; }

        private FrameworkElement _eraserVisual;
        private readonly EraserSettings _eraserSettings;

        public Size EraserSize { get; set; }

        public void RemoveEraser()
        {
            if (_eraserVisual != null)
            {
                CurrentSlide.RemoveUtilities(_eraserVisual);
                _eraserVisual = null;
            }

        }

        internal void MoveEraserVisual(Point point)
        {
            if (_eraserVisual == null)
            {
                _eraserVisual = _eraserSettings.CreateEraserVisual(EraserSize);

                // Starts fully transparent so the animation fades it in from 0 to 1.
                _eraserVisual.Opacity = 0;
                _eraserVisual.Width = EraserSize.Width;
                _eraserVisual.Height = EraserSize.Height;

                _eraserVisual.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(
                    1, new Duration(TimeSpan.FromMilliseconds(200))));

                //触摸显示轮廓,获取(既显示)轮廓组件
                CurrentSlide.AddUtilities(_eraserVisual);

            }

            if (!Equals(_eraserVisual.Width, EraserSize.Width) || !Equals(_eraserVisual.Height, EraserSize.Height))
            {
                _eraserVisual.Width = EraserSize.Width;
                _eraserVisual.Height = EraserSize.Height;
            }

            // The direct cast requires the visual from CreateEraserVisual to carry a
            // TranslateTransform as its RenderTransform.
            var simpleOffset = (TranslateTransform)_eraserVisual.RenderTransform;
            // Before the first layout pass ActualWidth is 0, so the requested Width is used, which
            // keeps the outline centred from the first move; width 40 at point (100, 50) gives an
            // X offset of 80.
            var eraserActualWidth = Math.Abs(_eraserVisual.ActualWidth) < 0.0001 ? _eraserVisual.Width : _eraserVisual.ActualWidth;
            var eraserActualHeight = Math.Abs(_eraserVisual.ActualHeight) < 0.0001 ? _eraserVisual.Height : _eraserVisual.ActualHeight;

            simpleOffset.X = point.X - (eraserActualWidth) / 2;
            simpleOffset.Y = point.Y - (eraserActualHeight) / 2;
        }


        #endregion
    }
}
