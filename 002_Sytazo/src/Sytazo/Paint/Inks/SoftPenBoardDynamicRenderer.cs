/*
 * Hard-pen board renderer with the same point mapping, but it builds stroke tips with
 * SoftPenInkStrokeTipBuilder.
 */
namespace Sytazo.Paint.Inks {
    public class SoftPenBoardDynamicRenderer : HardPenBoardDynamicRenderer {
        public SoftPenBoardDynamicRenderer(InkCanvas inkCanvas) : base(inkCanvas) {
        }

        public override InkStrokeTipBuilder GetInkStrokeTipBuilder() {
            return new SoftPenInkStrokeTipBuilder();
        }
    }
}
