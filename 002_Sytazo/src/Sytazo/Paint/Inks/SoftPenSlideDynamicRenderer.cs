/*
 * Slide renderer whose strokes take their tips from a SoftPenInkStrokeTipBuilder; all else is
 * inherited from DynamicRenderer.
 */
using System.Windows;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Geometry;

namespace Sytazo.Paint.Inks
{
    public class SoftPenSlideDynamicRenderer : DynamicRenderer
    {
        public SoftPenSlideDynamicRenderer(InkCanvas inkCanvas) : base(inkCanvas) { }

        public override InkStrokeTipBuilder GetInkStrokeTipBuilder()
        {
            return new SoftPenInkStrokeTipBuilder();
        }
    }
}
