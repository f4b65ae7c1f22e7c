/*
 * Gathers the strokes that the dynamic renderer finishes and hands them to the writing mode for
 * drying. AddRawStroke may come from the pen thread, so the pending strokes sit behind a lock;
 * BeginDry and EndDry run on the canvas's thread. BeginDry gives out every pending stroke with its
 * points joined from the drawn segments and the tip, and EndDry takes the wet visuals of those
 * strokes, and of strokes left over without drying, off the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 墨迹同步器，把动态渲染器画完的笔迹交给模式干墨
    /// </summary>
    public class InkSynchronizer : IInkSynchronizer
    {
        private readonly object _locker = new object();
        private readonly List<DynamicRenderer.StrokeInfo> _rawStrokes = new List<DynamicRenderer.StrokeInfo>();
        private readonly List<DryingDrawingVisual> _dryingDrawingVisuals = new List<DryingDrawingVisual>();
        private readonly List<StrokeSynchronizer> _dryingStrokes = new List<StrokeSynchronizer>();

        void IInkSynchronizer.AddRawStroke(DynamicRenderer.StrokeInfo strokeInfo)
        {
            if (strokeInfo == null) throw new ArgumentNullException(nameof(strokeInfo));
            lock (_locker)
            {
                _rawStrokes.Add(strokeInfo);
            }
        }

        internal void AddDryingDrawingVisual(DryingDrawingVisual dryingDrawingVisual)
        {
            lock (_locker)
            {
                _dryingDrawingVisuals.Add(dryingDrawingVisual);
            }
        }

        /// <summary>
        /// 开始干墨，取出所有待干的笔迹
        /// </summary>
        public IEnumerable<StrokeSynchronizer> BeginDry()
        {
            List<DynamicRenderer.StrokeInfo> rawStrokes;
            lock (_locker)
            {
                rawStrokes = _rawStrokes.ToList();
                _rawStrokes.Clear();
            }

            var strokes = rawStrokes.Select(strokeInfo => new StrokeSynchronizer(strokeInfo)).ToList();
            _dryingStrokes.AddRange(strokes);
            return strokes;
        }

        /// <summary>
        /// 结束干墨，移除已取出笔迹的湿墨迹
        /// </summary>
        public void EndDry()
        {
            foreach (var stroke in _dryingStrokes)
            {
                var inkRenderInfo = stroke.InkRenderInfo;
                foreach (var visual in inkRenderInfo.GetInkRenderDryingDrawVisual())
                {
                    inkRenderInfo.ContainerVisual.Children.Remove(visual);
                }
            }

            _dryingStrokes.Clear();

            List<DryingDrawingVisual> dryingDrawingVisuals;
            lock (_locker)
            {
                dryingDrawingVisuals = _dryingDrawingVisuals.ToList();
                _dryingDrawingVisuals.Clear();
            }

            foreach (var dryingDrawingVisual in dryingDrawingVisuals)
            {
                dryingDrawingVisual.Remove();
            }
        }

        /// <summary>
        /// 一笔待干的笔迹
        /// </summary>
        public class StrokeSynchronizer
        {
            internal StrokeSynchronizer(DynamicRenderer.StrokeInfo strokeInfo)
            {
                StylusDeviceId = strokeInfo.StylusDeviceId;
                LostCapture = strokeInfo.LostCapture;
                DrawingAttributes = strokeInfo.DrawingAttributes;
                InkRenderInfo = strokeInfo.InkRenderInfo;
                StylusPointCollection = JoinPoints(InkRenderInfo);
            }

            /// <summary>
            /// 书写这一笔的设备
            /// </summary>
            public int StylusDeviceId { get; }

            /// <summary>
            /// 这一笔的点，与湿墨迹显示的相同；没有点时为 null
            /// </summary>
            public StylusPointCollection StylusPointCollection { get; }

            /// <summary>
            /// 这一笔是否因失去捕获而结束
            /// </summary>
            public bool LostCapture { get; }

            /// <summary>
            /// 书写这一笔的绘制属性
            /// </summary>
            public DrawingAttributes DrawingAttributes { get; }

            internal DynamicRenderer.InkRenderInfo InkRenderInfo { get; }

            private static StylusPointCollection JoinPoints(DynamicRenderer.InkRenderInfo inkRenderInfo)
            {
                StylusPointCollection points = null;
                foreach (var strokeVisual in inkRenderInfo.StrokeVisualList)
                {
                    Append(ref points, strokeVisual.Stroke.StylusPoints);
                }

                var tip = inkRenderInfo.StrokeTipBuilder?.StrokeTipCollection;
                if (tip != null)
                {
                    Append(ref points, tip);
                }

                return points;
            }

            private static void Append(ref StylusPointCollection points, StylusPointCollection part)
            {
                if (points == null)
                {
                    points = part.Clone();
                    return;
                }

                // The tip builders end each segment with the point that starts the next segment, or
                // the tip, so the first point of every later part is already there.
                for (var i = 1; i < part.Count; i++)
                {
                    points.Add(part[i]);
                }
            }
        }
    }
}
