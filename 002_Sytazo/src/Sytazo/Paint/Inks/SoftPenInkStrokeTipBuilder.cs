/*
 * Holds the newest stylus points of a stroke in a queue and lowers their pressure so the moving
 * end of the line tapers. Each incoming point starts at a tenth of its pressure. Over its next
 * eight AddPoint calls it is scaled back up, step by step, to its own value. Once sixteen points
 * are waiting, the oldest eight are released as a finished segment. StrokeTipCollection exposes
 * whatever is still queued, for drawing the tip.
 */
using System;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 软笔渲染处理
    /// </summary>
    public class SoftPenInkStrokeTipBuilder : DynamicRenderer.InkStrokeTipBuilder
    {
        private StylusPointQueue _strokeTipQueue;
        private StylusPointCollection _stylusPointCollection;

        /// <summary>
        /// 向墨迹头部添加墨迹点
        /// </summary>
        /// <param name="stylusPoint">墨迹点坐标</param>
        /// <returns>新的墨迹头部</returns>
        public override StylusPointCollection AddPoint(StylusPoint stylusPoint)
        {
            if (_strokeTipQueue == null)
            {
                _strokeTipQueue = new StylusPointQueue(18);
            }

            // Ratio(9) is 10, so a point arriving with pressure 0.5 is queued at 0.05.
            stylusPoint.PressureFactor = stylusPoint.PressureFactor / Ratio(9);
            var tempQueue = _strokeTipQueue;

            // Walks back over at most the eight newest queued points, where index 1 is the newest,
            // and multiplies each by Ratio(10 - index) / Ratio(9 - index). Over eight calls these
            // factors cancel out. A point queued at 0.05 is multiplied by 10/6, then 6/5, 5/2.9,
            // 2.9/2.3, 2.3/1.8, 1.8/1.5, 1.5/1.25 and 1.25/1, which brings it back to 0.5.
            for (var index = 1; index <= 8 && tempQueue.Count - index >= 1; index++)
            {
                var restPoint = tempQueue[tempQueue.Count - index];
                var newPressureFactor = restPoint.PressureFactor / Ratio(9 - index) * Ratio(10 - index);

                // Pressure is capped at 1. StylusPoint is a struct, so the changed copy must be
                // written back into the queue.
                restPoint.PressureFactor = Math.Min(newPressureFactor, 1F);
                tempQueue[tempQueue.Count - index] = restPoint;
            }

            StylusPointCollection returnCollection = null;
            // At sixteen queued points, counted before the new one goes in, the front eight have
            // been through all eight steps and carry their full pressure. They are released
            // together with a ninth point, which stays queued and joins this segment to the next.
            if (tempQueue.Count == 16)
            {
                returnCollection = new StylusPointCollection(stylusPoint.Description);
                var first = tempQueue.Dequeue();
                var second = tempQueue.Dequeue();

                if (first.PressureFactor < second.PressureFactor)
                {
                    first.PressureFactor = second.PressureFactor;
                }

                returnCollection.Add(first);
                returnCollection.Add(second);

                for (var i = 2; i < 8; i++)
                {
                    returnCollection.Add(tempQueue.Dequeue());
                }

                // The ninth point is read without being dequeued and is given the last released
                // pressure, so the segment ends where the next one continues.
                var joiningPoint = tempQueue[0];
                joiningPoint.PressureFactor = returnCollection[returnCollection.Count - 1].PressureFactor;
                returnCollection.Add(joiningPoint);
            }

            tempQueue.Enqueue(stylusPoint);
            return returnCollection;
        }

        /// <summary>
        /// 获取当前墨迹头部的墨迹点集合
        /// </summary>
        public override StylusPointCollection StrokeTipCollection
        {
            get
            {
                if (_strokeTipQueue == null || _strokeTipQueue.Count == 0)
                {
                    return null;
                }

                if (_stylusPointCollection == null)
                {
                    _stylusPointCollection = new StylusPointCollection(_strokeTipQueue[0].Description, 18);
                }

                _strokeTipQueue.CopyToStylusPointCollection(_stylusPointCollection);
                return _stylusPointCollection;
            }
        }

        /// <summary>
        /// 重绘墨迹
        /// </summary>
        public override void Redraw()
        {
            if (_strokeTipQueue == null || _strokeTipQueue.Count == 0)
            {
                return;
            }

            base.Redraw();
        }

        private float Ratio(int level)
        {
            if (level == 1)
            {
                return 1;
            }

            if (level == 2)
            {
                return 1.25f;
            }

            if (level == 3)
            {
                return 1.5f;
            }

            if (level == 4)
            {
                return 1.8f;
            }

            if (level == 5)
            {
                return 2.3f;
            }

            if (level == 6)
            {
                return 2.9f;
            }

            if (level == 9)
            {
                return 10;
            }

            // Levels 7 and 8 fall through to level - 2, giving 5 and 6.
            return level - 2;
        }
    }
}
