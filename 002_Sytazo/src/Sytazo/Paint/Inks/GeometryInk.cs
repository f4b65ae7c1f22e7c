/*
 * Draws a geometry stroke filled with a frozen brush and clipped by a clip geometry, and moves,
 * scales and rotates it by changing one MatrixTransform that the stroke copy and the clip geometry
 * share. InitStroke sets up that shared transform. After that, the Bounds, Location, Size and
 * Rotation setters all go through UpdateBounds, which turns the change in box and angle into a
 * delta matrix and multiplies it into Transform. The stored bounds are the box the caller sets,
 * not bounds recomputed from the geometry. OnRender is sealed so every draw pushes the clip first,
 * and subclasses change only DrawCore.
 */
using System.Windows;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Windows.Mathematics.Geometries;

namespace Sytazo.Paint.Inks
{
    [Transform(PermittedTransforms.DefaultPermittedTransforms)]
    public class GeometryInk : Element, ITransformSensitive, IEraseSensitive, IInk, IPermittedTransform
    {
        /// <summary>
        /// Shared by Stroke and ClipGeometry, so one matrix change moves both together.
        /// </summary>
        private MatrixTransform _matrixTransform;
        private Rect _bounds;
        private double _rotation;
        private Geometry _stroke;
        private Brush _foreground;
        private Geometry _clipGeometry;

        /// <summary>
        /// Leaves stroke, brush and transform unset; a derived class must assign ClipGeometry and
        /// then call InitStroke before rendering, because InitStroke writes ClipGeometry.Transform.
        /// </summary>
        protected GeometryInk()
        {
            IsErasable = true;
        }

        public GeometryInk(Geometry stroke, Brush brush, Matrix? matrix = null)
        {
            IsErasable = true;
            // Must come before InitStroke, which sets the shared transform on ClipGeometry and
            // needs it to be non-null.
            ClipGeometry = stroke;
            InitStroke(stroke, brush, matrix);
        }

        /// <summary>
        /// 初始化笔迹
        /// </summary>
        /// <param name="stroke"></param>
        /// <param name="brush"></param>
        /// <param name="matrix"></param>
        protected void InitStroke(Geometry stroke, Brush brush, Matrix? matrix = null)
        {
            // An already frozen or unfreezable brush is used as it is.
            if (brush.CanFreeze)
            {
                brush.Freeze();
            }
            Foreground = brush;
            // Bounds are taken from the incoming geometry once; later changes come only through
            // the setters.
            _bounds = stroke.Bounds;
            // ??= keeps an existing transform, so a second InitStroke call reuses the old matrix
            // and ignores the matrix argument. On first use the matrix is the argument or, when
            // that is null, the stroke's own transform value.
            _matrixTransform ??= new MatrixTransform
            {
                Matrix = matrix ?? stroke.Transform.Value
            };
            Stroke = PathGeometry.CreateFromGeometry(stroke);
            Stroke.Transform = _matrixTransform;
            ClipGeometry.Transform = _matrixTransform;
        }

        public override Rect Bounds
        {
            get => _bounds;
            set => UpdateBounds(value);
        }

        public override Point Location
        {
            get => _bounds.Location;
            set => UpdateBounds(new Rect(value, Size));
        }

        public override double Rotation
        {
            get => _rotation;
            set
            {
                // UpdateBounds runs before _rotation is stored because it rotates by the
                // difference between the new value and the stored one; e.g. going from 30 to 45
                // rotates the shape 15 degrees about the centre of Bounds.
                UpdateBounds(Bounds, value);
                _rotation = value;
            }
        }

        public override Matrix Transform
        {
            get => _matrixTransform.Matrix;
            set
            {
                // Null only before InitStroke has run; assigning then creates the transform that
                // InitStroke keeps.
                if (_matrixTransform is null)
                {
                    _matrixTransform = new MatrixTransform(value);
                }
                else
                {
                    // An equal matrix returns early and leaves the shared MatrixTransform
                    // untouched.
                    if (Equals(_matrixTransform.Matrix, value))
                    {
                        return;
                    }

                    // The existing MatrixTransform is mutated rather than replaced, which keeps
                    // Stroke and ClipGeometry bound to it.
                    _matrixTransform.Matrix = value;
                }
            }
        }

        protected override Size Size
        {
            get => _bounds.Size;
            set => UpdateBounds(new Rect(Location, value));
        }


        /// <summary>
        /// 更新变换
        /// </summary>
        /// <param name="newBounds"></param>
        /// <param name="rotation"></param>
        private void UpdateBounds(Rect newBounds, double? rotation = null)
        {
            // The old box is captured before it is overwritten, so the delta and the
            // bounds-changed notification both see the prior box.
            var oldBounds = _bounds;
            if (_matrixTransform is not null)
            {
                // Maps oldBounds onto newBounds by scale then translate; when only the rotation
                // changes the boxes match and this is the identity.
                var delta = MathMatrix.GetDeltaTransform(newBounds, oldBounds);

                if (rotation.HasValue)
                {
                    // 注：必须由上一次角度进行旋转，未知原因
                    var center = Geometry2D.Center(newBounds);
                    var angle = rotation - _rotation;
                    delta.RotateAt(angle!.Value, center.X, center.Y);
                }

                // Multiplies onto the current matrix, so changes accumulate: each call supplies
                // only the step from the previous box.
                Transform *= delta;
            }

            _bounds = newBounds;

            // 如果这里不 Invalidate 掉的话，涂抹的过程中可能会看到画布上的橡皮会有重影
            // **但是加上这句代码看似解决了这个问题**，但是也导致了新的问题
            // 可以重现：绘制橡皮，选择涂鸦橡皮，拖拽橡皮，松开，撤销
            // 会看到撤销之后笔画会被高亮显示，而不是原本的笔画颜色
            OnBoundsChanged(oldBounds, newBounds);
            InvalidateVisual();
        }

        public Geometry Stroke
        {
            get => _stroke;
            private set
            {
                _stroke = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// The outline reported for this element is the transformed stroke geometry, not the clip.
        /// </summary>
        public override Geometry DefineOutline(IOutlineDefinitionContext context)
        {
            return Stroke;
        }

        public override Geometry ClipGeometry
        {
            get => _clipGeometry;
            set
            {
                _clipGeometry = value;
                InvalidateVisual();
            }
        }

        public Brush Foreground
        {
            get => _foreground;
            set
            {
                _foreground = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Sealed so the clip push and its matching Pop always wrap whatever DrawCore draws.
        /// </summary>
        protected sealed override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.PushClip(ClipGeometry);
            DrawCore(drawingContext);
            drawingContext.Pop();
        }

        protected virtual void DrawCore(DrawingContext drawingContext)
        {
            // Fills the stroke geometry with Foreground and draws no pen outline.
            drawingContext.DrawGeometry(Foreground, null, Stroke);
        }

        public void TransformStarted(TransformRoutedEventArgs args)
        {
        }

        public void TransformCompleted(TransformRoutedEventArgs args)
        {
        }

        public void OnErasingStarted()
        {
        }

        public void OnErasingCompleted()
        {
        }

        PermittedTransforms IPermittedTransform.PermittedTransform => PermittedTransforms.DefaultPermittedTransforms;
    }
}
