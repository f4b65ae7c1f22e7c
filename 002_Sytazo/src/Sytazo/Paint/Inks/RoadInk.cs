/*
 * Wraps a road-style stroke (railway, river or a default kind) as an element that draws through a
 * private renderer child. It saves and restores the stroke's points, its kind and its clip
 * geometry as text. SetSaveInfo picks the concrete stroke class from the saved kind, so StrokeType
 * is restored before the stroke is rebuilt.
 */
using System.Windows;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.Storage;
using Sytazo.Storage;
using Sytazo.Windows.Mathematics.Geometries;

namespace Sytazo.Paint.Inks
{
    [Transform((PermittedTransforms)3280643)]
    public class RoadInk : Element, ISavable<RoadInkSaveInfo>, IInk, IPermittedTransform
    {
        private RoadStrokeBase _innerStroke;
        public RoadStrokeBase InnerStroke
        {
            get => _innerStroke;
            set
            {
                // The same instance returns early, so the renderer child is not recreated.
                if (ReferenceEquals(_innerStroke, value))
                {
                    return;
                }

                _innerStroke = value;
                // Clearing keeps a single renderer child bound to the current stroke.
                Children.Clear();
                Children.Add(new RoadInkRenderer(value));
            }
        }

        private InkType _strokeType;

        public InkType StrokeType
        {
            get => _strokeType;
            set
            {
                if (Equals(_strokeType, value))
                {
                    return;
                }
                _strokeType = value;
            }
        }

        [UsedImplicitly]
        public RoadInk()
        {
            IsErasable = true;
        }

        public RoadInk(RoadStrokeBase innerStroke, InkType strokeType)
        {
            // The rectangular clip below is built from Bounds after the stroke and its renderer
            // child are in place.
            InnerStroke = innerStroke;
            IsErasable = true;
            StrokeType = strokeType;
            var clipGeometry = new PathGeometry();
            clipGeometry.AddGeometry(new RectangleGeometry(Bounds));
            ClipGeometry = clipGeometry;
        }

        public RoadInkSaveInfo GetSaveInfo()
        {
            // The clip geometry is kept only in its string form, which SetSaveInfo parses back.
            return new RoadInkSaveInfo
            {
                Points = InnerStroke.StylusPoints,
                StrokeType = StrokeType,
                ClipGeometry = ClipGeometry?.ToString()
            };
        }

        public void SetSaveInfo(RoadInkSaveInfo saveInfo)
        {
            StrokeType = saveInfo.StrokeType;
            // Railway and River map to their own classes; every other kind becomes a
            // GreatwallStroke.
            switch (StrokeType)
            {
                case InkType.Railway:
                    InnerStroke = new RailwayStroke(saveInfo.Points, 1);
                    break;
                case InkType.River:
                    InnerStroke = new RiverStroke(saveInfo.Points, 1);
                    break;
                default:
                    InnerStroke = new GreatwallStroke(saveInfo.Points, 1);
                    break;
            }
            var clipGeometry = new PathGeometry();
            // Rebuilds the clip from its saved text inside a PathGeometry, the same shape the
            // constructor uses.
            clipGeometry.AddGeometry(Geometry.Parse(saveInfo.ClipGeometry));
            ClipGeometry = clipGeometry;
        }

        PermittedTransforms IPermittedTransform.PermittedTransform => (PermittedTransforms)3280643;

        private class RoadInkRenderer : FrameworkElement
        {
            private readonly RoadStrokeBase _innerStroke;

            public RoadInkRenderer([NotNull] RoadStrokeBase innerStroke)
            {
                _innerStroke = innerStroke;
            }

            protected override void OnRender(DrawingContext dc)
            {
                _innerStroke.Draw(dc);
            }

            protected override Size MeasureOverride(Size availableSize)
            {
                // Measures to the stroke's own bounds regardless of the available size.
                return _innerStroke.GetBounds().Size;
            }
        }
    }
}
