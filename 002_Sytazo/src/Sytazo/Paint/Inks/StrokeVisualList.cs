/*
 * The wet visuals of one stroke while the dynamic renderer draws it: the finished segments, in the
 * order they were drawn, and the visual of the stroke's moving tip.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 一笔湿墨迹已画好的笔段和笔尖
    /// </summary>
    public class StrokeVisualList : IEnumerable<Visual_.StrokeVisual>
    {
        private readonly List<Visual_.StrokeVisual> _strokeVisuals = new List<Visual_.StrokeVisual>();

        /// <summary>
        /// 笔尖的视觉
        /// </summary>
        public DrawingVisual StrokeTipVisual { get; set; }

        /// <summary>
        /// 已画好的笔段数
        /// </summary>
        public int Count => _strokeVisuals.Count;

        /// <summary>
        /// 在末尾加入新画好的笔段
        /// </summary>
        public void AddLast(Visual_.StrokeVisual strokeVisual)
        {
            _strokeVisuals.Add(strokeVisual);
        }

        /// <summary>
        /// 按绘制顺序枚举笔段
        /// </summary>
        public IEnumerator<Visual_.StrokeVisual> GetEnumerator()
        {
            return _strokeVisuals.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
