/*
 * Base for an ink stroke that is still being drawn, shown as an adorner over another element.
 * Subclasses receive each incoming stylus point through OnAppendPoint and render by adding and
 * removing child visuals, which are this adorner's only visual children. The constructor derives
 * drawing attributes from board settings: the colour, and thickness times scale for both width and
 * height. It also builds a frozen round-capped pen from them. AppendPoints and AppendInkPoint
 * first record the raw point when NeedCollectStrokeDetails is set, then forward it to the
 * subclass.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    public abstract class DynamicInk : Adorner
    {
        /// <summary>
        /// Chains to the DrawingAttributes constructor, so the settings are read once here and the
        /// settings object itself is not kept.
        /// </summary>
        protected DynamicInk(UIElement adornedElement, InkBoardSettings state)
            : this(adornedElement, CreateDrawingAttributes(state))
        {
        }

        /// <summary>
        /// Receives raw input points only while NeedCollectStrokeDetails is true; this class
        /// creates the list once and never clears it.
        /// </summary>
        internal StrokePointCollection StrokePointDetailsList { get; } = new StrokePointCollection();

        /// <summary>
        /// 本地绘制的墨迹
        /// </summary>
        [Obsolete("这个属性耦合 EasiNet 业务，考虑删除")]
        public bool IsLocalInk { get; set; } = true;

        /// <summary>
        /// Backing store for the adorner's visual children; GetVisualChild and VisualChildrenCount
        /// read only from it, so a visual a subclass draws must go through AddVisual to be
        /// rendered.
        /// </summary>
        private readonly VisualCollection _visualCollection;

        /// <summary>
        /// 不设置这个属性，就无法压缩笔锋的效果
        /// </summary>
        /// <returns></returns>
        public abstract Element AsStatic();

        protected DynamicInk(UIElement adornedElement, DrawingAttributes drawingAttributes)
            : base(adornedElement)
        {
            // Uses local clock time, taken at construction before any point arrives.
            CreatedTime = DateTime.Now;
            Points = new StylusPointCollection();
            _visualCollection = new VisualCollection(this);
            DrawingAttributes = drawingAttributes;
            // The brush and the pen are frozen, so they cannot be changed afterwards and can be
            // shared across threads.
            var brush = new SolidColorBrush(DrawingAttributes.Color);
            brush.Freeze();
            DrawingPen = new Pen(brush, DrawingAttributes.Width) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round };
            DrawingPen.Freeze();
        }

        /// <summary>
        /// 当添加一个点时
        /// </summary>
        /// <param name="point"></param>
        /// <param name="isLastPoint"></param>
        protected virtual void OnAppendPoint(StylusPoint point, bool isLastPoint)
        {
        }

        protected void AddVisual(Visual visual)
        {
            _visualCollection.Add(visual);
        }

        protected void RemoveVisual(Visual visual)
        {
            // The Contains check makes removing a visual that was never added, or was already
            // removed, a no-op.
            if (_visualCollection.Contains(visual))
            {
                _visualCollection.Remove(visual);
            }
        }

        protected void ClearVisual()
        {
            _visualCollection.Clear();
        }

        /// <summary>
        /// 使用的pen
        /// </summary>
        [Obsolete("这个值没地方使用，请不要设置")]
        protected Pen DrawingPen { get; set; }

        /// <summary>
        /// 当前墨迹的点集合
        /// 用 GetPoints 方法替代 Ink.Points
        /// </summary>
        protected StylusPointCollection Points { get; }

        /// <summary>
        /// 这个墨迹创建的时间
        /// </summary>
        public DateTime CreatedTime { get; private set; }

        public DrawingAttributes DrawingAttributes { get; }

        public virtual StylusPointCollection GetPoints()
        {
            return Points;
        }

        /// <summary>
        /// 添加墨点
        /// </summary>
        /// <param name="points"></param>
        public void AppendPoints(StylusPoint[] points)
        {
            // Only the final element of the batch is flagged as the last point; for three points
            // OnAppendPoint gets isLastPoint false, false, true, and an empty array makes no call.
            for (var i = 0; i < points.Length; i++)
            {
                var point = points[i];

                CollectStrokePointDetails(point);
                // A new StylusPoint is built from X, Y and pressure only, so extra properties of
                // the incoming point, such as touch width, reach the detail list but not the
                // subclass.
                OnAppendPoint(new StylusPoint(point.X, point.Y, point.PressureFactor), i == points.Length - 1);
            }
        }

        public void AppendInkPoint(StylusPoint point)
        {
            CollectStrokePointDetails(point);
            // A single appended point is passed unchanged and always treated as the last of its
            // batch.
            OnAppendPoint(point, true);
        }

        /// <summary>
        /// 启用曲线插值，两个相邻的 StylusPoint 之间用曲线连接。打开后曲线会更平滑，缺点是会自动生成 StylusPoint，
        /// 然后将插值后的 StylusPoint 全部发送出去，因为这个会导致墨迹最整体流量增加。默认关闭。
        /// </summary>
        public bool IsBezierInterpolationEnabled { get; set; }

        public string DeviceId { get; set; }

        public string InkId { get; set; }

        public Ink Ink { get; set; }

        [Obsolete("这个属性耦合 EasiNet 业务，考虑删除")]
        public string ClientID { get; set; }

        /// <summary>
        /// Off by default, so StrokePointDetailsList stays empty unless this is set before points
        /// arrive.
        /// </summary>
        internal bool NeedCollectStrokeDetails { get; set; } = false;

        private void CollectStrokePointDetails(StylusPoint point)
        {
            if (NeedCollectStrokeDetails)
            {
                StrokePointDetailsList.Add(point);
            }
        }

        protected sealed override Size ArrangeOverride(Size finalSize)
        {

            // Both layout overrides return the current RenderSize without measuring or arranging
            // children, so the visuals held do not drive the adorner's size.
            return RenderSize;
        }

        protected sealed override Size MeasureOverride(Size availableSize)
        {
            return RenderSize;
        }

        protected sealed override Visual GetVisualChild(int index)
        {
            return _visualCollection[index];
        }

        protected sealed override int VisualChildrenCount => _visualCollection.Count;

        public bool IsPostOptimizationEnabled { get; set; }

        /// <summary>
        /// 创建绘制状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected static DrawingAttributes CreateDrawingAttributes(InkBoardSettings state)
        {
            // Width and height get the same value; thickness 2 with scale 1.5 gives a 3 by 3 tip.
            return new DrawingAttributes
            {
                Color = state.InkColor,
                Width = state.InkThickness * state.InkScale,
                Height = state.InkThickness * state.InkScale
            };
        }

    }
}
