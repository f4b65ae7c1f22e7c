/*
 * Draws a highlighter stroke directly in OnRender and keeps its own bounds, rotation and two
 * matrix transforms. The constructor and SetSaveInfo turn a stroke into a PathGeometry, attach
 * MatrixTransform to it and build a clip rectangle from the untransformed bounds. Setting Bounds,
 * Location, Size or Rotation goes through UpdateBounds, which folds a delta matrix into Transform,
 * and the Transform setter moves both the stroke matrix and the clip matrix. SetErasedClip gathers
 * erased areas into one geometry, and OnRender clips the stroke to exclude them before DrawCore
 * fills it with Foreground under HighlighterOpacity.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using Sytazo.ComponentModel;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Erasing;
using Sytazo.Paint.Framework;
using Sytazo.Storage;
using Sytazo.Windows.Mathematics.Geometries;

using Walterlv.Logger;

namespace Sytazo.Paint.Inks.Highlighter
{
	/// <summary>
	/// 荧光笔墨迹
	/// </summary>
	[Obsolete("这个类还没完成，现在在克隆移动蒙层橡皮还有坑")]
	[Transform(PermittedTransforms.All & ~PermittedTransforms.Skew)]
	internal class HighlighterInk2 : Element, IInk, IEraseSensitive,ITransformedBounds, ISavable<HighlighterInkSaveInfo>
	{
		/// <summary>
		/// Right-hand factor in the Transform setter: the clip matrix becomes value *
		/// ClipGeometryInvertMatrix.
		/// </summary>
		private Matrix ClipGeometryInvertMatrix { get; set; } = Matrix.Identity;
		private bool _init = false;
		private Rect _bounds;
		private double _rotation;
		private Geometry _stroke;
		private Brush _foreground;
		private Geometry _clipGeometry;
		private Geometry _erasedGeometry;

		/// <summary>
		/// 荧光笔荧光层
		/// </summary>
		private double _highlighterOpacity = HighlighterWritingModeSettings.DefaultHighlighterOpacity;

		[UsedImplicitly]
		protected HighlighterInk2()
		{
			Name = "荧光笔";
			IsErasable = true;
		}

		/// <summary>
		/// 从墨迹保存数据对象初始化。
		/// </summary>
		/// <param name="stroke"></param>
		public HighlighterInk2(Stroke stroke) : this()
		{
			_init = true;
			var geometry = stroke.GetGeometry();
			var brush = new SolidColorBrush(stroke.DrawingAttributes.Color);
			// Kept only for GetSaveInfo; drawing uses the geometry built below.
			_innerStroke = stroke;
			// 冻结笔刷可以加快渲染。
			if (brush.CanFreeze)
			{
				brush.Freeze();
			}
			Foreground = brush;

			
			_bounds = geometry.Bounds;
			// The stroke matrix starts from whatever transform the stroke geometry already
			// carries.
			MatrixTransform = new MatrixTransform{Matrix = geometry.Transform.Value};
			// 修改笔迹路径
			Stroke = PathGeometry.CreateFromGeometry(geometry);

			// 修改笔迹路径
			Stroke.Transform = MatrixTransform;

            // The clip rectangle is the untransformed stroke bounds with its own transform,
            // separate from MatrixTransform.
            _clipGeometry = PathGeometry.CreateFromGeometry(new RectangleGeometry(_bounds));
            var newMatrix = Matrix.Identity;
            
            ClipGeometryMatrixTransform = new MatrixTransform() { Matrix =  newMatrix};
            // Copies newMatrix field by field; with the identity here, value *
            // ClipGeometryInvertMatrix equals value, so the clip follows the stroke transform
            // exactly.
            ClipGeometryInvertMatrix = new Matrix(newMatrix.M11, newMatrix.M12, newMatrix.M21, newMatrix.M22, newMatrix.OffsetX, newMatrix.OffsetY);
            _clipGeometry.Transform = ClipGeometryMatrixTransform;
		}

		// 两个Matrix
		// 1: 这个还一个正常复制vector里面scale/move等作用的Matrix
		private MatrixTransform ClipGeometryMatrixTransform {
			get; 
			set;
		} 
		// 2: 墨迹本身的变换矩阵
		private MatrixTransform MatrixTransform
		{
			get;
			set;
		}

		#region 矩阵问题
		public override Rect Bounds
		{
			get => _bounds;
			set => UpdateBounds(value);
		}

		public override Point Location
		{
			get => _bounds.Location;
			// Moves the element and keeps its current Size.
			set => UpdateBounds(new Rect(value, Size));
		}

		public override double Rotation
		{
			get => _rotation;
			set
			{
				// UpdateBounds runs before _rotation is stored because it rotates by the
				// difference from the old angle: going from 30 to 45 turns the element 15 degrees
				// about the new centre.
				UpdateBounds(Bounds, value);
				_rotation = value;
			}
		}

		public override Matrix Transform
		{
			get => MatrixTransform.Matrix;
			set
			{
				// The first assignment creates the stroke transform and leaves the clip transform
				// untouched.
				if (MatrixTransform == null)
				{
					MatrixTransform = new MatrixTransform(value);
				}
				else
				{
					// An unchanged matrix returns early, so neither transform is rewritten.
					if (Equals(MatrixTransform.Matrix, value))
					{
						return;
					}

					if (ClipGeometryMatrixTransform != null)
					{
						ClipGeometryMatrixTransform.Matrix = value * ClipGeometryInvertMatrix;
					}
					// Stroke.Transform is this same MatrixTransform object, so the drawn geometry
					// moves with this assignment.
					MatrixTransform.Matrix = value;
				}
			}
		}

		protected override Size Size
		{
			get => _bounds.Size;
			set => UpdateBounds(new Rect(Location, value));
		}

		private void UpdateBounds(Rect newBounds, double? rotation = null)
		{
			var oldBounds = _bounds;
			if (MatrixTransform != null)
			{
				// Delta matrix taking the old bounds to the new ones, from
				// MathMatrix.GetDeltaTransform.
				var deltaTransform = MathMatrix.GetDeltaTransform(newBounds, oldBounds);
				if (rotation.HasValue)
				{
					// 计算出变换矩阵。
					var center = Geometry2D.Center(newBounds);
					deltaTransform.RotateAt(rotation.Value - _rotation, center.X, center.Y);
				}
				// WPF matrices compose left to right, so the delta is applied after the existing
				// transform and goes through the Transform setter, which also updates the clip.
				Transform *= deltaTransform;
			}
			else
			{
				// With no transform yet, the element is placed by a translation to the new
				// top-left, plus a rotation about the new centre when one is given.
				var matrix = new Matrix();
				matrix.Translate(newBounds.X, newBounds.Y);
				if (rotation.HasValue)
				{
					var center = Geometry2D.Center(newBounds);
					matrix.RotateAt(rotation.Value - _rotation, center.X, center.Y);
				}
				MatrixTransform = new MatrixTransform(matrix);
			}
			_bounds = newBounds;
			// Raised after _bounds holds the new rectangle, with the rectangle captured before the
			// change.
			OnBoundsChanged(oldBounds, newBounds);
			InvalidateVisual();
		}
		#endregion

		public Geometry Stroke
		{
			get => _stroke;
			private set
			{
				_stroke = value;
				InvalidateVisual();
			}
		}

		public override Geometry DefineOutline(IOutlineDefinitionContext context)
		{
			return Stroke;
		}

		/// <summary>
		/// Geometry.Bounds includes Stroke.Transform, so this is the moved and rotated extent,
		/// while Bounds is the tracked rectangle.
		/// </summary>
		public Rect TransformedBounds => Stroke.Bounds;

		public override Geometry ClipGeometry
		{
			get => _clipGeometry;
			set
			{
				// The same instance returns early, so a clip is never attached to the shared
				// transform twice.
				if (value == _clipGeometry)
				{
					return;
				}

				if (_clipGeometry == null)
				{
					// For the first clip, a transform already on the value is copied into a new
					// ClipGeometryMatrixTransform; the value keeps its own transform object.
					if (value.Transform != null)
					{
						// ClipGeometry可以保证仅可设置一次，我们现在在设置。
						ClipGeometryMatrixTransform = new MatrixTransform(value.Transform.Value);
					}
				}
				else
				{
					// ClipGeometry可以保证仅可设置一次，我们现在在设置。
					ClipGeometryMatrixTransform.Matrix = new Matrix();
					// new Matrix() is the identity in WPF, so the shared clip transform is reset
					// and then attached to the new clip, which later Transform changes will move.
					value.Transform = ClipGeometryMatrixTransform;
				}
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

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (DebuggingProperties.IsDebug)
			{
				drawingContext.DrawRectangle(null, new Pen(Brushes.Black, 2), Bounds);
				drawingContext.DrawRectangle(null, new Pen(Brushes.Cornsilk, 6), Stroke.Bounds);

				// 绘制裁剪区域
				drawingContext.DrawGeometry(null, new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AADc10BC")), 1), ClipGeometry);
			}
			// 被擦除区域不绘制。
			if (_erasedGeometry != null)
			{
				// Clip area is the stroke minus everything erased; it is pushed only when
				// something was erased, and the matching check below pops it.
				drawingContext.PushClip(Geometry.Combine(Stroke, _erasedGeometry, GeometryCombineMode.Exclude, null));
			}
			DrawCore(drawingContext);
			if (_erasedGeometry != null)
			{
				drawingContext.Pop();
			}
		}

		// 类里面添加一个property, 证明这个实例对象被擦了, 而不是给一整个集合加上, 然后在OnRender里面判断一下这个成员是不是为空的。
		public override void SetErasedClip(Geometry erasedGeometry, bool sizeChanged, ScaleTransform scale = null)
		{
			// The first erase is cloned and later erases are unioned in, so the hidden area only
			// grows.
			_erasedGeometry = _erasedGeometry == null
				? erasedGeometry.Clone()
				: Geometry.Combine(_erasedGeometry, erasedGeometry, GeometryCombineMode.Union, null);
			var change = MatrixTransform.Matrix;

			InvalidateVisual();
		}

		/// <summary>
		/// 绘制墨迹本身的内容。
		/// </summary>
		/// <param name="drawingContext"></param>
		protected virtual void DrawCore(DrawingContext drawingContext)
		{
			// OnRender 中，绘制墨迹时需要调用该方法。
			drawingContext.PushOpacity(HighlighterOpacity);
			// 绘制墨迹。
			drawingContext.DrawGeometry(Foreground, null, Stroke);
			// Closes the PushOpacity above so later drawing is not dimmed.
			drawingContext.Pop();
		}

		public double HighlighterOpacity
		{
			get => _highlighterOpacity;
			set
			{
				if (value.Equals(_highlighterOpacity))
				{
					return;
				}
				_highlighterOpacity = value;
				OnPropertyChanged(nameof(HighlighterOpacity));
			}
		}

		void IEraseSensitive.OnErasingCompleted()
		{
		}

		void IEraseSensitive.OnErasingStarted()
		{
		}

		// 储存荧光笔的部分数据, 为了在有需要的时候继续使用荧光笔的时候创建新Stroke
		private Stroke _innerStroke;


		// Highlighter储存, 添加这个主要是荧光笔属性里面包括了"荧光笔透明度", 基类里面不可能会带上这个属性。
		public HighlighterInkSaveInfo GetSaveInfo()
		{
			// Saves the points of the stroke as built; moves made through MatrixTransform are not
			// folded into them.
			var innerStroke = _innerStroke;
			var info = new HighlighterInkSaveInfo
			{
                Points = innerStroke.StylusPoints,
				Thickness = innerStroke.DrawingAttributes.Width,
				Foreground = innerStroke.DrawingAttributes.Color,
				HighlighterOpacity = HighlighterOpacity,
			};
			// Same type tag that HighlighterInk writes.
			info.SetType("HighlighterInk");
			return info;
		}

		public void SetSaveInfo(HighlighterInkSaveInfo saveInfo)
		{
			var stroke = new CombinedStroke(saveInfo.Points, new DrawingAttributes()
			{
				Width = saveInfo.Thickness,
				Height = saveInfo.Thickness,
				Color = saveInfo.Foreground,
			});
			_innerStroke = stroke;
			HighlighterOpacity = saveInfo.HighlighterOpacity;

			var geometry = stroke.GetGeometry();
			var brush = new SolidColorBrush(saveInfo.Foreground);
			// 冻结笔刷可以加快渲染。
			if (brush.CanFreeze)
			{
				brush.Freeze();
			}
			Foreground = brush;


			// Bounds come from the untransformed geometry, and the new MatrixTransform below
			// starts as the identity.
			_bounds = geometry.Bounds;
			// 修改笔迹路径
			Stroke = PathGeometry.CreateFromGeometry(geometry);

			// 荧光笔的特殊变换。
			MatrixTransform = new MatrixTransform();

			// 修改笔迹路径
			Stroke.Transform = MatrixTransform;

			// 修改矩形框
			_clipGeometry = PathGeometry.CreateFromGeometry(new RectangleGeometry(_bounds));
			// Here the clip shares the stroke's MatrixTransform, so one matrix moves both;
			// ClipGeometryMatrixTransform is left as it was.
			ClipGeometry.Transform = MatrixTransform;
		}
	}
}
