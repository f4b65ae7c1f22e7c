/*
 * Lists the wet visuals that a stroke being drawn has put into its container: its segments, then
 * its tip.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    internal static class InkRenderInfoExtensions
    {
        /// <summary>
        /// 获取这一笔正在显示、干墨后要移除的视觉
        /// </summary>
        public static IEnumerable<Visual> GetInkRenderDryingDrawVisual(this DynamicRenderer.InkRenderInfo inkRenderInfo)
        {
            // A copy, so that callers may remove the visuals from the container while they go.
            var strokeVisualList = inkRenderInfo.StrokeVisualList;
            var visuals = new List<Visual>(strokeVisualList);
            if (strokeVisualList.StrokeTipVisual != null)
            {
                visuals.Add(strokeVisualList.StrokeTipVisual);
            }

            return visuals;
        }
    }
}
