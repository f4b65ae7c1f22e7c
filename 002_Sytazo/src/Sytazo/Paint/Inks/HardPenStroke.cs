/*
 * A solid stroke of one color and width that converts to and from HardPenInkSaveInfo, mapping
 * width, color and points onto the storage types by explicit casts. Both constructors and
 * SetSaveInfo set width and height together, so the tip stays round.
 */
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Inks.Storage;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 硬笔笔画
    /// </summary>
    public class HardPenStroke : StrokeBase<HardPenInkSaveInfo>
    {

        /// <summary>
        /// Leaves the placeholder point (0,0) and the default attributes in place until SetSaveInfo
        /// fills them.
        /// </summary>
        [UsedImplicitly]
        protected HardPenStroke()
        {
        }

        /// <summary>
        /// Width is thickness times scale; InkThickness 3 at InkScale 2 gives 6.
        /// </summary>
        public HardPenStroke(StylusPointCollection stylusPoints, InkBoardSettings state) : this(stylusPoints,
            state.InkColor, state.InkThickness * state.InkScale)
        {
        }

        public HardPenStroke(StylusPointCollection stylusPoints, Color strokeColor, double strokeWidth) : base(stylusPoints)
        {
            InitStroke(stylusPoints, strokeColor, strokeWidth);
        }

        /// <summary>
        /// 初始化笔画
        /// </summary>
        private void InitStroke(StylusPointCollection stylusPoints, Color strokeColor, double strokeWidth)
        {
            DrawingAttributes.Width = strokeWidth;
            DrawingAttributes.Height = strokeWidth;
            DrawingAttributes.Color = strokeColor;
            // Assigns the same collection the base constructor already received.
            StylusPoints = stylusPoints;
        }

        /// <inheritdoc />
        public override HardPenInkSaveInfo GetSaveInfo()
        {
            // Thickness is taken from Width alone, which works because Height is set to the same
            // value.
            var saveInfo = new HardPenInkSaveInfo
            {
                Thickness = DrawingAttributes.Width,
                Foreground = (Sytazo.Storage.Standard.Color)DrawingAttributes.Color,
                Points = (Sytazo.Storage.Standard.StylusPointArray)StylusPoints
            };
            return saveInfo;
        }

        /// <inheritdoc />
        public override void SetSaveInfo(HardPenInkSaveInfo saveInfo)
        {
            DrawingAttributes.Width = saveInfo.Thickness;
            DrawingAttributes.Height = saveInfo.Thickness;
            DrawingAttributes.Color = (Color)saveInfo.Foreground;
            StylusPoints = (StylusPointCollection)saveInfo.Points;
        }

        /// <summary>
        /// 绘制标记
        /// </summary>
        /// <param name="drawingContext">绘画上下文</param>
        /// <param name="point">标记的点</param>
        /// <param name="color">标记的颜色</param>
        /// <param name="size">标记的大小</param>
        private void DrawMark(DrawingContext drawingContext, StylusPoint point, Color color, double size)
        {
            // Fills a square of side size centered on the point, with no outline; size 4 at
            // (10,10) covers (8,8) to (12,12).
            var halfSize = new System.Windows.Vector(size / 2, size / 2);
            var center = point.ToPoint();
            var brush = new SolidColorBrush(color);
            drawingContext.DrawRectangle(brush, null, new System.Windows.Rect(center - halfSize, center + halfSize));
        }
    }
}
