/*
 * Collects the raw stylus points of each stroke by id so they can still be read after the original
 * touch input is gone. An id's entry is created by its first RecordPoints call, which also stamps
 * its creation time. Later calls append to that entry, which lasts until Remove or Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 这个只是给墨迹做感应层的辅助工作，在释放过原始触屏信息后可以获得
    /// </summary>
    internal class PointsRecorder
    {
        private readonly Dictionary<int, StrokePointsRecorder> _strokes = new Dictionary<int, StrokePointsRecorder>();

        internal void RecordPoints(int id, IEnumerable<StylusPoint> points)
        {
            if (!_strokes.ContainsKey(id))
                _strokes[id] = new StrokePointsRecorder();
            _strokes[id].StrokePoints.AddRange(points);
            _strokes[id].FinishedTime = DateTime.Now;
        }

        internal StylusPointCollection GetRecordedPoints(int id)
        {
            // Returns new points built from X, Y and pressure only, so any other properties of the
            // recorded points are dropped. An id that was never recorded makes the dictionary
            // indexer throw KeyNotFoundException, here and in GetStrokeCreationTime.
            return new StylusPointCollection(_strokes[id].StrokePoints.Select(p =>
                new StylusPoint(p.X, p.Y, p.PressureFactor)));
        }

        internal DateTime GetStrokeCreationTime(int id)
        {
            return _strokes[id].CreationTime;
        }

        internal void Remove(int id)
        {
            if (_strokes.ContainsKey(id))
                _strokes.Remove(id);
        }

        internal void Clear()
        {
            _strokes.Clear();
        }

        private class StrokePointsRecorder
        {
            public StrokePointsRecorder()
            {
                CreationTime = DateTime.Now;
                StrokePoints = new List<StylusPoint>();
            }

            public DateTime CreationTime { get; }

            public DateTime FinishedTime { get; set; }

            public List<StylusPoint> StrokePoints { get; }
        }
    }
}
