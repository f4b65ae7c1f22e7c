/*
 * Shows an image-based stroke as an element by hosting a private FrameworkElement child that draws
 * it. It saves and restores the stroke's points, bitmap scale, image URI and clip geometry text.
 * Replacing the inner stroke swaps out the single renderer child.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.Storage;
using Sytazo.Storage;
using Sytazo.Windows.Mathematics.Geometries;

namespace Sytazo.Paint.Inks
{
    [Transform((PermittedTransforms)7340033)]
    public sealed class ImageInk : Element, ISavable<ImageInkSaveInfo>, IInk, IPermittedTransform
    {
        private ImageStroke _innerStroke;

        private ImageStroke InnerStroke
        {
            get => _innerStroke;
            set
            {
                // Assigning the same instance returns early, so the renderer child is not rebuilt.
                if (ReferenceEquals(_innerStroke, value))
                {
                    return;
                }

                _innerStroke = value;
                // Clearing first leaves exactly one renderer child, tied to the current stroke.
                Children.Clear();
                Children.Add(new ImageInkRenderer(value));
            }
        }

        [UsedImplicitly]
        private ImageInk()
        {
            IsErasable = true;
        }

        public ImageInk(ImageStroke imageStroke)
        {
            InnerStroke = imageStroke;
            IsErasable = true;
            // The clip starts as a rectangle of the element's Bounds, taken right after the stroke
            // is set.
            var clipGeometry = new PathGeometry();
            clipGeometry.AddGeometry(new RectangleGeometry(Bounds));
            ClipGeometry = clipGeometry;
        }

        public ImageInkSaveInfo GetSaveInfo()
        {
            // The clip geometry is stored in its string form and the image only by its UriSource,
            // which SetSaveInfo reloads through a new BitmapImage.
            return new ImageInkSaveInfo
            {
                Points = InnerStroke.StylusPoints,
                Scale = InnerStroke.BitmapScale,
                Source = InnerStroke.InkImage.UriSource,
                ClipGeometry = ClipGeometry?.ToString()
            };
        }

        public void SetSaveInfo(ImageInkSaveInfo saveInfo)
        {
            InnerStroke = new ImageStroke(saveInfo.Points, new BitmapImage(saveInfo.Source), saveInfo.Scale);
            var clipGeometry = new PathGeometry();
            // Parses the saved clip text back into a geometry and wraps it in a PathGeometry, the
            // same shape the constructor builds.
            clipGeometry.AddGeometry(Geometry.Parse(saveInfo.ClipGeometry));
            ClipGeometry = clipGeometry;
        }

        PermittedTransforms IPermittedTransform.PermittedTransform => (PermittedTransforms)7340033;

        private class ImageInkRenderer : FrameworkElement
        {
            private readonly ImageStroke _imageStroke;
            public ImageInkRenderer([NotNull] ImageStroke imageStroke)
            {
                _imageStroke = imageStroke;
            }

            protected override void OnRender(DrawingContext dc)
            {
                _imageStroke.Draw(dc);
            }

            protected override Size MeasureOverride(Size availableSize)
            {
                // Layout sizes the renderer to the stroke's bounds and ignores the space offered.
                return _imageStroke.GetBounds().Size;
            }
        }
    }
}
