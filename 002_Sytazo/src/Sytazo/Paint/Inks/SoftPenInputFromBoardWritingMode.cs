/*
 * Soft-pen form of the board-input pen mode. It changes only the renderer, returning a
 * SoftPenInputFromBoardDynamicRenderer so strokes use the soft-pen tip builder, while input
 * mapping and drying stay as in the base.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    public class SoftPenInputFromBoardWritingMode : HardPenInputFromBoardWritingMode
    {
        public SoftPenInputFromBoardWritingMode() { }

        protected SoftPenInputFromBoardWritingMode(ModeSettings modeSettings) : base(modeSettings) { }

        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new SoftPenInputFromBoardDynamicRenderer(inkCanvas);
        }
    }
}
