/*
 * Exposes the visuals of an ink render unit that are still drying, read from its stroke visual
 * list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Inks.DynamicRenderer;

namespace Sytazo.Paint.Inks.Visual_
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    internal static class InkRenderVisual
    {
        /// <summary>
        /// 获取正在干墨过程中的 WPF Visual 队列
        /// </summary>
        /// <param name="inkRender">笔迹绘制单位</param>
        /// <returns>正在干墨过程中的 WPF Visual 队列</returns>
        public static List<DrawingVisual> GetInkRenderDryingDrawVisual([NotNull] InkRenderInfo inkRender)
        {
            // Passing null throws NullReferenceException here; the NotNull attribute marks
            // non-null input as the caller's duty.
            return inkRender.StrokeVisualList.GetDryingDrawVisual();
        }
    }
}
