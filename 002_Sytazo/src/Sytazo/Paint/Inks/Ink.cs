/*
 * Holds a WPF ink stroke as a canvas element and keeps two transform modes in step. Outside a
 * drag, setting Bounds or Rotation rebuilds the stroke's points from an untouched clone: the
 * original box is mapped onto the new one and rotated about its centre. During a drag, between
 * TransformStarted and TransformCompleted, the points stay put and only the render Transform
 * changes; on completion that change is baked into the points and Transform returns to identity.
 * Erasing switches rendering to a temporary stroke collection whose contents become new Ink
 * elements. Saved ink is restored by creating a stroke type looked up by name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using Sytazo.Cache;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.Storage;
using Sytazo.Storage;
using Sytazo.Windows.Mathematics;
using Sytazo.Windows.Mathematics.Geometries;
using Stroke = System.Windows.Ink.Stroke;
using System.Windows.Input;
using Sytazo.Paint.Framework.Level;
using StrokeCollection = System.Windows.Ink.StrokeCollection;

namespace Sytazo.Paint.Inks
{
    [DebuggerDisplay(@"points = {InnerStroke.StylusPoints.Count}, id = {GetHashCode()}")]
    [Transform(PermittedTransforms.DefaultPermittedTransforms)]
    public class Ink : Element, ISavable<InkSaveInfo>, ITransformSensitive, ITransformedBounds, IErasableInk
    , IInk, IEraseSensitive, ISplitErasableInk
    {
        /// <summary>
        /// Read through IErasableInk.IsErasable to tell the eraser whether this stroke takes part.
        /// </summary>
        public bool IsInkingErasable { get; set; } = true;

        /// <summary>
        /// Box after the last instant transform, including half the pen thickness on each side.
        /// </summary>
        private Rect _bounds;
        private Stroke _innerStroke;
        /// <summary>
        /// Untouched clone of the stroke as it was when assigned; every instant transform starts
        /// from its points, so repeated resizes do not compound.
        /// </summary>
        private Stroke _originalStroke;
        /// <summary>
        /// Box of the original points inflated by half the thickness; the fixed source rectangle
        /// for instant transforms.
        /// </summary>
        private Rect _originalBounds;
        /// <summary>
        /// True between TransformStarted and TransformCompleted; switches the Bounds and Rotation
        /// getters to their transforming fields.
        /// </summary>
        private bool _isTransforming;
        private static readonly Dictionary<string, string> StrokeTypes;
        private double _rotation;
        private double _transformingRotation;
        private Rect _transformingBounds;
        /// <summary>
        /// Null until erasing starts for the first time.
        /// </summary>
        private StrokeCollection? _tempInkContainer;

        [UsedImplicitly]
        protected Ink()
        {
        }

        /// <summary>
        /// For each assembly-qualified type name, builds and keeps a compiled factory that calls
        /// the type's parameterless constructor; a name that does not resolve yields a null
        /// factory.
        /// </summary>
        private readonly CachePool<string, Func<StrokeBase>> _cache = new (name =>
        {
            var type = Type.GetType(name);
            if (type is null)
            {
                return null;
            }
            var lambda = Expression.Lambda<Func<StrokeBase>>(Expression.New(type));
            return lambda.Compile();
        }, false);

        static Ink()
        {
            // Maps the short type names found in save info to the full names the cache resolves;
            // SetSaveInfo ignores any other name.
            StrokeTypes = new Dictionary<string, string>();
            StrokeTypes.Add("HardPenStroke", typeof(HardPenStroke).AssemblyQualifiedName!);
            StrokeTypes.Add("CombinedStroke", typeof(CombinedStroke).AssemblyQualifiedName!);
        }


        public Ink(StrokeBase stroke) : this((Stroke)stroke)
        {
        }

        public static Ink Make(Color color, double thickness, Point[] points)
        {
            // Each point becomes a stylus point; colour and thickness are applied after
            // construction, so setting Thickness also inflates the bounds computed from the
            // default width.
            return new Ink(
                new Stroke(
                    new StylusPointCollection(points.Select(p => new StylusPoint(p.X, p.Y)))
                )
            )
            {
                ForegroundColor = color,
                Thickness = thickness
            };
        }

        internal Ink(Stroke stroke)
        {
            Name = "笔迹";
            InnerStroke = stroke;
        }

        

        public Stroke InnerStroke
        {
            get => _innerStroke;
            protected set
            {
                // Unsubscribing keeps the old stroke from invalidating this element after it is
                // replaced.
                if (_innerStroke is not null)
                {
                    InnerStroke.Invalidated -= InnerStroke_Invalidated;
                }
                _innerStroke = value;
                InnerStroke.Invalidated += InnerStroke_Invalidated;
                // The clone is taken after the new stroke is stored and becomes the baseline for
                // instant transforms.
                _originalStroke = _innerStroke.Clone();
                // Recomputes bounds from the clone; this resets any earlier resize, since _bounds
                // returns to the original box.
                UpdateBoundsAndRotation();
                OnInnerStrokeChanged();
            }
        }

        [Obsolete("此属性已无效，设置了没有啥用")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsConstrain { get; set; }

        public bool IsBezierInterpolationEnabled { get; set; } = false;

        /// <summary>
        /// 如果设置了 <see cref="Thickness"/> 但是你仅仅想要获取点集中心点的话就不要使用此属性，使用下面的代码。
        /// <code>
        /// var ink = new Ink(stroke);
        /// var centerPoints = ink.Points; // 中心点
        /// var bounds = ink.Bounds; // 拥有厚度的边界
        /// </code>
        /// </summary>
        public IEnumerable<Point> Points
        {
            get => InnerStroke.StylusPoints.Select(x => x.ToPoint());
        }

        public override Rect Bounds
        {
            get => _isTransforming ? _transformingBounds : _bounds;
            set
            {
                // Changes are ignored until a stroke has been assigned, as after the protected
                // constructor.
                if (InnerStroke is null)
                {
                    return;
                }

                var oldBounds = _bounds;
                if (_isTransforming)
                {
                    // Rotation already returns the transforming angle here, so a resize during a
                    // drag keeps the current tilt.
                    LazilyTransform(value, Rotation);
                }
                else
                {
                    InstantlyTransform(value, Rotation);
                }

                // Passes the committed box from before the change as the old bounds, even while
                // transforming.
                OnBoundsChanged(oldBounds, value);
            }
        }

        public override double Rotation
        {
            get => _isTransforming ? _transformingRotation : _rotation;
            set
            {
                if (InnerStroke is null)
                {
                    return;
                }

                if (_isTransforming)
                {
                    LazilyTransform(Bounds, value);
                }
                else
                {
                    InstantlyTransform(Bounds, value);
                }
            }
        }

        public override Point Location
        {
            get => Bounds.Location;
            set
            {
                if (InnerStroke is null)
                {
                    return;
                }

                // Keeps the size and moves the box, going through the Bounds setter so the same
                // transform path runs.
                var r = Bounds;
                r.X = value.X;
                r.Y = value.Y;
                Bounds = r;
            }
        }

        protected override Size Size
        {
            get => Bounds.Size;
            set
            {
                if (InnerStroke is null)
                {
                    return;
                }

                // Keeps the location and resizes through the Bounds setter.
                var r = Bounds;
                r.Width = value.Width;
                r.Height = value.Height;
                Bounds = r;
            }
        }

        /// <summary>
        /// Box of the current, already transformed points, without the half-thickness margin that
        /// Bounds adds.
        /// </summary>
        public Rect TransformedBounds => Geometry2D.UnionRect(
            InnerStroke.StylusPoints.Select(x => x.ToPoint()))
            ;

        public Color ForegroundColor
        {
            get => InnerStroke.DrawingAttributes.Color;
            set
            {
                // Strokes that expose IForegroundColor handle the colour themselves; the rest get
                // it through their drawing attributes.
                if (InnerStroke is IForegroundColor fg)
                {
                    fg.ForegroundColor = value;
                }
                else
                {
                    InnerStroke.DrawingAttributes.Color = value;
                }
                InvalidateVisual();
            }
        }

        public double Thickness
        {
            get => InnerStroke.DrawingAttributes.Width;
            set
            {
                // 边界含笔迹厚度的一半，随厚度一起更新。
                var inflate = (value - InnerStroke.DrawingAttributes.Width) / 2;
                InnerStroke.DrawingAttributes.Width = value;
                InnerStroke.DrawingAttributes.Height = value;
                // All three boxes grow by half the change on each side; e.g. thickness 2 to 6
                // inflates each side by 2, and a thinner pen gives a negative value that shrinks
                // them.
                _originalBounds.Inflate(inflate, inflate);
                _bounds.Inflate(inflate, inflate);
                _transformingBounds.Inflate(inflate, inflate);
                InvalidateVisual();
            }
        }

        public PermittedTransforms PermittedTransform => PermittedTransforms.DefaultPermittedTransforms;

        protected virtual void OnInnerStrokeChanged()
        {
        }

        protected sealed override void OnRender(DrawingContext drawingContext)
        {
            IErasableInk inkSelf = this;
            // During erasing, the temporary collection is drawn instead of the stroke.
            if (inkSelf.IsErasing)
            {
                inkSelf.TempInkContainer.Draw(drawingContext);
            }
            else
            {
                if (IsBezierInterpolationEnabled)
                {
                    DrawBezierStroke(drawingContext);
                }
                else
                {
                    DrawStroke(drawingContext);
                }
            }
        }

        private void DrawStroke(DrawingContext drawingContext)
        {
            InnerStroke.Draw(drawingContext);
        }

        private void DrawBezierStroke(DrawingContext drawingContext)
        {
            // With no points there is nothing to draw, and the First call below needs at least one
            // point.
            if (!InnerStroke.StylusPoints.Any())
            {
                return;
            }

            var sourcePoints = Points.ToArray();
            var length = sourcePoints.Length;
            var pathFigure = new PathFigure
            {
                StartPoint = sourcePoints.First()
            };

            var p0 = pathFigure.StartPoint;
            var anchorPoint1 = pathFigure.StartPoint;
            var center = new Point();
            for (var i = 1; i < length; i++)
            {
                // Points within 0.000001 of the last kept point are skipped, except the final one,
                // which ends the path with a straight line.
                if (Nearly.Equals(p0, sourcePoints[i], 0.000001))
                {
                    if (i != length - 1)
                        continue;
                    pathFigure.Segments.Add(new LineSegment(sourcePoints[i], true));
                    break;
                }

                // Each curve ends at the midpoint between the last kept point and this one, and
                // bends through the kept point; e.g. for A, B, C: A to mid(A,B), then mid(A,B) to
                // mid(B,C) through B, then a line to C.
                center.X = (p0.X + sourcePoints[i].X) / 2;
                center.Y = (p0.Y + sourcePoints[i].Y) / 2;
                pathFigure.Segments.Add(new BezierSegment(anchorPoint1, p0, center, true)
                {
                    IsSmoothJoin = true
                });
                p0 = sourcePoints[i];
                anchorPoint1 = center;
            }
            // The curves stop at a midpoint, so a straight line reaches the true last point.
            if (length > 1)
            {
                pathFigure.Segments.Add(new LineSegment(sourcePoints[length - 1], true));
            }
            var pathGeometry = new PathGeometry(
                new PathFigureCollection
                {
                    pathFigure
                });
            // The geometry is outlined, not filled, with round caps at both ends.
            var pen = new Pen
            {
                Brush = new SolidColorBrush(ForegroundColor),
                Thickness = Thickness,
                StartLineCap = PenLineCap.Round, 
                EndLineCap = PenLineCap.Round,
            };
            pen.Freeze();
            drawingContext.DrawGeometry(null, pen, pathGeometry);
        }

        void ITransformSensitive.TransformStarted(TransformRoutedEventArgs args)
        {
            // Snapshots the committed box and angle so the drag starts from them.
            _transformingBounds = _bounds;
            _transformingRotation = _rotation;
            _isTransforming = true;
        }

        [Obsolete("此方法没有任何作用，里面没有代码")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void TransformDelta(TransformRoutedEventArgs args)
        {
        }

        void ITransformSensitive.TransformCompleted(TransformRoutedEventArgs args)
        {
            // Clearing the flag first makes InstantlyTransform and later reads use the committed
            // fields.
            _isTransforming = false;
            // Bakes the dragged box and angle into the points, then drops the render Transform
            // that showed them in the meantime, so the change is not applied twice.
            InstantlyTransform(_transformingBounds, _transformingRotation);
            Transform = Matrix.Identity;
            _transformingBounds = _bounds;
            _transformingRotation = _rotation;
        }

        private Matrix GetDeltaTransform(Rect newBounds, Rect oldBounds)
        {
            var matrix = new Matrix();

            // 0/0, when both boxes have zero width, gives NaN, which is replaced by 1.
            var scaleX = newBounds.Width / oldBounds.Width;
            if (double.IsNaN(scaleX)) scaleX = 1d;

            var scaleY = newBounds.Height / oldBounds.Height;
            if (double.IsNaN(scaleY)) scaleY = 1d;

            matrix.Scale(scaleX, scaleY);

            // Scale then translate maps old edges onto new ones; e.g. old X 10 with width 20 and
            // new X 30 with width 40 gives scale 2 and offset 10, sending 10 to 30 and 30 to 70.
            matrix.Translate(newBounds.X - oldBounds.X * scaleX, newBounds.Y - oldBounds.Y * scaleY);
            return matrix;
        }

        /// <summary>
        /// 立即驱动当前笔迹的变换信息。
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="rotation"></param>
        private void InstantlyTransform(Rect bounds, double rotation)
        {
            // Measured from _originalBounds rather than the current box, because the points are
            // rebuilt from the original clone below.
            var matrix = GetDeltaTransform(bounds, _originalBounds);

            var center = Geometry2D.Center(bounds);
            // Applies the full angle about the new centre, since the original points carry no
            // rotation.
            matrix.RotateAt(rotation, center.X, center.Y);

            // A fresh copy of the original points is restored before transforming, so results
            // never stack.
            InnerStroke.StylusPoints = _originalStroke.StylusPoints.Clone();
            InnerStroke.Transform(matrix, false);

            _bounds = bounds;
            _rotation = rotation;
        }

        /// <summary>
        /// 惰性驱动当前笔迹的变换信息。
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="rotation"></param>
        private void LazilyTransform(Rect bounds, double rotation)
        {
            // 惰性变换，通过变换包围盒和旋转描述变换矩阵。
            var matrix = GetDeltaTransform(bounds, _bounds);
            // The delta is taken from the committed _bounds, which stays fixed during the drag, so
            // each call replaces Transform with the whole change since the drag began instead of
            // adding to it.
            var center = Geometry2D.Center(bounds);
            // Only the rotation added since the drag began is applied; e.g. a committed 30 and a
            // requested 50 rotate 20 degrees about the new centre.
            var angle = rotation - _rotation;
            matrix.RotateAt(angle, center.X, center.Y);
            Transform = matrix;

            _transformingBounds = bounds;
            _transformingRotation = rotation;
        }

        private void InnerStroke_Invalidated(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        private void UpdateBoundsAndRotation()
        {
            _originalBounds = Geometry2D.UnionRect(
                    _originalStroke.StylusPoints
                        .Select(x => x.ToPoint())
                );
            // Adds half the pen width on each side so the box covers the drawn thickness; e.g.
            // width 4 adds 2 all round.
            _originalBounds.Inflate(Thickness / 2.0, Thickness / 2.0);

            _bounds = _originalBounds;
            _transformingBounds = _bounds;
            // The transforming fields are synced so the next drag starts from the fresh box.
            _transformingRotation = _rotation;
        }

        public InkSaveInfo GetSaveInfo()
        {
            // Only StrokeBase strokes produce save info; a plain Stroke yields null.
            return (InnerStroke as StrokeBase)?.GetInkSaveInfo();
        }

        public void SetSaveInfo(InkSaveInfo saveInfo)
        {
            // An unknown type name leaves the ink unchanged.
            if (!StrokeTypes.TryGetValue(saveInfo.Type, out var strokeType))
            {
                return;
            }

            var stroke = _cache[strokeType]();
            if (stroke is not null)
            {
                stroke.SetInkSaveInfo(saveInfo);
                // Setting InnerStroke re-clones the baseline and recomputes bounds from the loaded
                // points.
                InnerStroke = stroke;
                InvalidateVisual();
            }
        }

        StrokeCollection IErasableInk.TempInkContainer => _tempInkContainer;

        bool IErasableInk.IsErasing { get; set; }
        bool IErasableInk.IsErasable => IsInkingErasable;

        void IEraseSensitive.OnErasingStarted()
        {
            // Each erase gets a fresh collection, seeded with the current stroke.
            _tempInkContainer = new StrokeCollection();
            ((IErasableInk)this).IsErasing = true;
            ((IErasableInk)this).TempInkContainer.Add(InnerStroke);
        }

        void IEraseSensitive.OnErasingCompleted()
        {
            ((IErasableInk)this).IsErasing = false;
            ((IErasableInk)this).TempInkContainer.Clear();
            // Redraws from InnerStroke now that erasing is off.
            InvalidateVisual();
        }

        /// <summary>
        /// Turns each distinct stroke left in the temporary collection into a new element placed
        /// right after this one in level order. It must run after OnErasingStarted, which creates
        /// the collection, and before OnErasingCompleted, which clears it.
        /// </summary>
        public virtual IEnumerable<Element> CreateNewInkOnErased()
        {
            // ToList creates the elements now, so level properties are set once rather than on
            // every enumeration.
            return ((IErasableInk)this).TempInkContainer.Distinct().Select(temp =>
            {
                // 处理笔迹被切割以后，新建的笔迹的 Level 格式.
                var newInk = CreateNewInkOnErased(temp);
                LevelManager.SetInitializedLevelProperties(
                    newInk,
                    new InitializedLevelProperties(this, InsertAction.InsertAfterElement)
                );
                return newInk;
            }).ToList();
        }

        protected virtual Element CreateNewInkOnErased(Stroke stroke)
        {
            // 如果子类重写此方法的话需要调用 OnInkCreated 通知下就行。
            return new Ink(stroke);
        }
    }
}
