/*
 * Saved form of the image ink, which draws the bitmap centered on every stylus point at the size
 * given by the attributes handed to DrawCore. The constructor sets those attributes to the image's
 * pixel size times BitmapScale, which is the same size the live ink stamps with.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 移动图片的笔画
    /// </summary>
    public class ImageStroke : StrokeBase
    {
        internal BitmapImage InkImage { get; }

        /// <summary>
        /// 位图所占倍数
        /// </summary>
        public double BitmapScale { get; set; }

        public ImageStroke(StylusPointCollection stylusPoints, BitmapImage inkImage, double bitmapScale)
        {
            InkImage = inkImage;
            StylusPoints = stylusPoints;

            this.BitmapScale = bitmapScale;

            DrawingAttributes.Width = inkImage.PixelWidth * bitmapScale;
            DrawingAttributes.Height = inkImage.PixelHeight * bitmapScale;
        }

        /// <inheritdoc />
        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // Freezing lets the bitmap be reused across draws without change tracking; an image
            // that cannot be frozen is drawn as it is.
            if (InkImage.CanFreeze)
            {
                InkImage.Freeze();
            }

            var width = drawingAttributes.Width;
            var height = drawingAttributes.Height;

            foreach (StylusPoint point in StylusPoints)
            {
                Rect rect = new Rect(point.X - width / 2, point.Y - height / 2, width, height);
                drawingContext.DrawImage(InkImage, rect);
            }
        }
    }
}
