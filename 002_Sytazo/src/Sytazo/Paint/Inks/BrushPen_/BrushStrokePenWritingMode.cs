/*
 * Soft-pen writing mode variant that supplies the brush preview renderer and leaves stroke
 * collection handling empty.
 */
using System;

namespace Sytazo.Paint.Inks.BrushPen_
{
	[Obsolete("EN3的软笔，暂时没有完全实现")]
	internal class BrushStrokePenWritingMode : SoftPenSlideWritingMode
	{
		protected override DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
		{
			return new BrushStrokePenDynamicRenderer (inkCanvas);
		}

		protected override void InkCanvas_StrokesCollected(object sender, InkSynchronizer e)
		{
		}
	}
}
