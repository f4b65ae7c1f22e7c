/*
 * Wraps a WPF ink stroke as a board element drawn as a translucent highlighter.
 * CreateHighlighterInkFromSlideStroke shifts a stroke so its bounding box starts at the origin,
 * keeps the old top-left corner as Location and clips the element to the rectangle of the shifted
 * bounds. Assigning InnerStroke swaps in a nested renderer that takes the stroke's geometry once
 * and fills it with Foreground under HighlighterOpacity. GetSaveInfo and SetSaveInfo carry points,
 * thickness, colour and opacity to and from HighlighterInkSaveInfo, and SetSaveInfo rebuilds the
 * stroke and renderer from that data.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Erasing;
using Sytazo.Paint.Framework;
using Sytazo.Storage;
using Sytazo.Storage.Standard;

using Walterlv.Logger;

namespace Sytazo.Paint.Inks.Highlighter
{
	[Transform(PermittedTransforms.All & ~PermittedTransforms.Skew)]
	public class HighlighterInk : Element, IInk, ISavable<HighlighterInkSaveInfo>, IPermittedTransform
	{

		/// <summary>
		/// Type tag written by GetSaveInfo; HighlighterInk2 writes the same literal.
		/// </summary>
		private const string HighlighterInkType = "HighlighterInk";

		/// <summary>
		/// 荧光笔荧光层
		/// </summary>
		private double _highlighterOpacity = HighlighterWritingModeSettings.DefaultHighlighterOpacity;

		

		/// <summary>
		/// 初始化新墨迹对象。
		/// </summary>
		[UsedImplicitly]
		protected HighlighterInk()
		{
			Name = "荧光笔";
            IsErasable = true;
        }

		/// <summary>
		/// 荧光笔荧光层的透明度
		/// </summary>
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
				OnPropertyChanged();
			}
		}

		private Brush _foreground;



		private Stroke _innerStroke;

		/// <summary>
		/// 内部真正的笔迹对象。
		/// </summary>
		public Stroke InnerStroke
		{
			get => _innerStroke;
			// Each assignment drops the old child and adds a new renderer, because a renderer
			// reads the stroke geometry only in its constructor; the value must not be null, since
			// that constructor calls GetGeometry on it.
			protected set
			{
				_innerStroke = value;
				Children.Clear();
				Children.Add(new HighlighterInkRenderer(this));
			}
		}

		public HighlighterInk(Stroke innerStroke) : this()
		{
			InnerStroke = innerStroke;
		}

		

        /// <summary>
        /// 墨迹的颜色
        /// </summary>
        public Brush Foreground
		{
			get
			{
				// Built lazily from the stroke colour and frozen; once created or assigned it
				// stays, so a later InnerStroke with another colour keeps the old brush, and it is
				// null while no stroke is set.
				if (_foreground == null && InnerStroke != null)
				{
					_foreground = new SolidColorBrush(InnerStroke.DrawingAttributes.Color);
					_foreground.Freeze();
				}
				return _foreground;
			}
			set
			{
				_foreground = value;
				InvalidateVisual();
			}
		}

		/// <summary>
		/// 将标准墨迹转换为当前类型的墨迹。
		/// </summary>
		/// <param name="stroke"></param>
		/// <returns></returns>
		public static HighlighterInk CreateHighlighterInkFromSlideStroke(Stroke stroke)
		{
			// Bounds include the pen width, so the shift uses the outer corner, not the first
			// point: with bounds at (100, 200), a point at (110, 205) becomes (10, 5).
			var bounds = stroke.GetBounds();
			var location = bounds.Location;

			// 创建仅以墨迹为中心的新墨迹。
			stroke = new CombinedStroke(new StylusPointCollection(stroke.StylusPoints.Select(temp => new StylusPoint(temp.X - location.X, temp.Y - location.Y, temp.PressureFactor))), stroke.DrawingAttributes);
			// 墨迹的矩形范围
			bounds = stroke.GetBounds();

			//全局坐标系点两次集合数据存储形式不同
			PathGeometry pathGeometry = PathGeometry.CreateFromGeometry(new RectangleGeometry(bounds));

            //赋值两次, 先实例化再赋值
            return new HighlighterInk(stroke)
			{
				ClipGeometry = pathGeometry,
				Location = location,
            };
			
		}

		/// <summary>
		/// 获取荧光笔保存的数据
		/// </summary>
		/// <returns></returns>
		public HighlighterInkSaveInfo GetSaveInfo()
		{
			// InnerStroke must be set first; its points, width and colour are read directly.
			var innerStroke = InnerStroke;
			var info = new HighlighterInkSaveInfo
			{
				Points = innerStroke.StylusPoints,
				Thickness = innerStroke.DrawingAttributes.Width,
				Foreground = innerStroke.DrawingAttributes.Color,
				HighlighterOpacity = HighlighterOpacity,
			};
			info.SetType(HighlighterInkType);
			return info;
		}

		/// <summary>
		/// 设置荧光笔墨迹的保存数据
		/// </summary>
		/// <param name="saveInfo"></param>
		public void SetSaveInfo(HighlighterInkSaveInfo saveInfo)
		{
			// Height is rebuilt from the same Thickness as Width.
			var stroke = new CombinedStroke(saveInfo.Points, new DrawingAttributes()
			{
				Width = saveInfo.Thickness,
				Height = saveInfo.Thickness,
				Color = saveInfo.Foreground,
			});
			HighlighterOpacity = saveInfo.HighlighterOpacity;
			InnerStroke = stroke;
			// saveInfo.ClipGeometry is a string in WPF path markup, parsed and turned into a
			// PathGeometry.
			ClipGeometry = PathGeometry.CreateFromGeometry(Geometry.Parse(saveInfo.ClipGeometry));
		}

		/// <summary>
		/// Every transform except skew, the same mask as the Transform attribute on the class.
		/// </summary>
		PermittedTransforms IPermittedTransform.PermittedTransform => PermittedTransforms.All & ~PermittedTransforms.Skew;

        /// <summary>
        /// 只渲染几何图形, 通过InnerStroke属性执行OnRender
        /// </summary>
		private class HighlighterInkRenderer : FrameworkElement
		{
			private readonly HighlighterInk _highlighterInk;

			public HighlighterInkRenderer(HighlighterInk highlighterInk)
			{
				_highlighterInk = highlighterInk;
				// Taken once, so this renderer never follows later changes to InnerStroke; the
				// InnerStroke setter creates a new renderer instead.
				Stroke = _highlighterInk.InnerStroke.GetGeometry();
			}

			/// <summary>
			/// 笔迹路径
			/// </summary>
			private Geometry Stroke { get; }

			protected override void OnRender(DrawingContext drawingContext)
			{
				// 就相当于透明度比1小, 一个不透明的图形被PushOpacity(开启临时图层?)
				drawingContext.PushOpacity(_highlighterInk.HighlighterOpacity);
				drawingContext.DrawGeometry(_highlighterInk.Foreground, null, Stroke);
				drawingContext.Pop();
			}

			protected override Size MeasureOverride(Size availableSize)
			{
				// The desired size is the stroke bounds whatever space is offered; since the
				// points were shifted toward the origin this covers the drawn geometry.
				return _highlighterInk.InnerStroke.GetBounds().Size;
			}
		}
	}
}
