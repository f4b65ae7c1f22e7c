/*
 * Presents several strokes produced at the same moment as one HardPenStroke. The sub-strokes'
 * points are joined into the base stroke's points, while drawing goes through each sub-stroke with
 * its own attributes. Once the point collection is replaced or edited, the sub-stroke list is
 * dropped and the merged points are drawn instead. Saving records the hard-pen data plus a type
 * tag and two drawing attributes. The sub-strokes themselves are not saved, so a restored instance
 * draws from its merged points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Paint.Inks.Storage;
using Sytazo.Storage.Standard;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 同一时刻生成的多个笔画
    /// </summary>
    public class CombinedStroke : HardPenStroke
    {
        internal CombinedStroke()
        {
        }

        /// <summary>
        /// Strokes is set only after the base constructor has finished, so nothing the base does to
        /// the points during construction can clear it.
        /// </summary>
        public CombinedStroke(IList<Stroke> splittedStrokes, DrawingAttributes drawingAttributes)
            : base(Merge(splittedStrokes), drawingAttributes.Color, drawingAttributes.Width)
        {
            this.DrawingAttributes = drawingAttributes;

            this.Strokes = splittedStrokes;
        }

        public CombinedStroke(Stroke stroke, IEnumerable<Stroke> splittedStrokes)
            : base(stroke.StylusPoints, stroke.DrawingAttributes.Color, stroke.DrawingAttributes.Width)
        {
            this.Strokes = splittedStrokes.ToArray();
        }

        /// <summary>
        /// Borrows the first sub-stroke's attributes; an empty list makes First throw
        /// InvalidOperationException.
        /// </summary>
        public CombinedStroke(IList<Stroke> splittedStrokes)
            : this(splittedStrokes, DefaultDrawingAttributes(splittedStrokes))
        {
        }

        public CombinedStroke(StylusPointCollection stylusPointCollection, DrawingAttributes drawingAttributes)
            : base(stylusPointCollection, drawingAttributes.Color, drawingAttributes.Width)
        {
            this.DrawingAttributes = drawingAttributes;
        }

        public IEnumerable<Stroke> Strokes { get; private set; }

        /// <summary>
        /// While sub-strokes exist, the passed attributes are ignored and each sub-stroke draws
        /// itself, keeping its own color and width.
        /// </summary>
        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            if (this.Strokes == null)
            {
                base.DrawCore(drawingContext, this.DrawingAttributes);
                return;
            }

            foreach (var stroke in this.Strokes)
            {
                stroke.Draw(drawingContext);
            }
        }

        // 点集被替换或变换后，分段笔画不再与之对应，改用合并后的点绘制。
        protected override void OnStylusPointsReplaced(StylusPointsReplacedEventArgs e)
        {
            this.Strokes = null;
            base.OnStylusPointsReplaced(e);
        }

        protected override void OnStylusPointsChanged(EventArgs e)
        {
            this.Strokes = null;
            base.OnStylusPointsChanged(e);
        }

        public override HardPenInkSaveInfo GetSaveInfo()
        {
            var saveInfo = base.GetSaveInfo();
            saveInfo.SetType("CombinedStroke");

            saveInfo.FitToCurve         = this.DrawingAttributes.FitToCurve;
            saveInfo.StylusTipTransform = (Sytazo.Storage.Standard.Matrix)this.DrawingAttributes.StylusTipTransform;
            return saveInfo;
        }

        public override void SetSaveInfo(HardPenInkSaveInfo saveInfo)
        {
            base.SetSaveInfo(saveInfo);

            this.DrawingAttributes.FitToCurve         = saveInfo.FitToCurve;
            this.DrawingAttributes.StylusTipTransform = (System.Windows.Media.Matrix)saveInfo.StylusTipTransform;
        }

        /// <summary>
        /// Concatenates points in list order; strokes of 3 and 4 points give 7 points, with the
        /// first stroke's three leading.
        /// </summary>
        private static StylusPointCollection Merge(IEnumerable<Stroke> strokes)
            => new StylusPointCollection(strokes.SelectMany(x => x.StylusPoints));

        private static DrawingAttributes DefaultDrawingAttributes(IEnumerable<Stroke> strokes)
            => strokes.First().DrawingAttributes;
    }
}
