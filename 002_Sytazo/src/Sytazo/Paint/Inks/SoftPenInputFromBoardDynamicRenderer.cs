/*
 * Soft-pen form of the board-input renderer: it behaves as its base, but strokes get their tips
 * from a SoftPenInkStrokeTipBuilder.
 */
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    public class SoftPenInputFromBoardDynamicRenderer : HardPenInputFromBoardDynamicRenderer
    {
        public SoftPenInputFromBoardDynamicRenderer(InkCanvas inkCanvas) : base(inkCanvas) { }

        public override InkStrokeTipBuilder GetInkStrokeTipBuilder()
        {
            return new SoftPenInkStrokeTipBuilder();
        }
    }
}
