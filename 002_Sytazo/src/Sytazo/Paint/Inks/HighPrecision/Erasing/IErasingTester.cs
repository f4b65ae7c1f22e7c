/*
 * Hit-tests ink against a moving eraser. Move advances the eraser with each touch move, and
 * EraseTest is then run against the eraser's current position. For a stroke, EraseTest returns
 * whether the stroke was hit along the path together with the resulting strokes. For an element
 * geometry, it applies the given slide-to-element transform and returns the hit flag with a
 * geometry.
 */
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public interface IErasingTester
    {
        /// <summary>
        /// 移动：得到移动触点消息之后，执行移动
        /// </summary>
        /// <param name="eraserTouchEventArgs"></param>
        void Move(in EraserTouchEventArgs eraserTouchEventArgs);

        /// <summary>
        /// 擦除测试
        /// <para>绘制路径上，bool 为表示绘制方向上 是否被擦中，如果没有擦中，则同时返回原因</para>
        /// </summary>
        /// <returns></returns>
        (bool, IEnumerable<Stroke>) EraseTest(Stroke stroke);

        /// <summary>
        /// 元素几何图形擦除测试
        /// </summary>
        /// <param name="elementGeometry"></param>
        /// <param name="slideToElementTransform"></param>
        /// <returns></returns>
        (bool, Geometry) EraseTest(Geometry elementGeometry, Transform slideToElementTransform);
    }
}
