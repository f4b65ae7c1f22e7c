/*
 * Base for pen modes; its default settings turn off element interaction and hide the touch cursor,
 * and subclasses may pass their own settings instead.
 */
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    public abstract class WritingPenMode : Mode, IPenMode
    {
        protected WritingPenMode() : base(new ModeSettings
        {
            IsElementInteractionEnabled = false,
            IsTouchCursorVisible = false
        })
        {
        }

        protected WritingPenMode(ModeSettings modeSettings) : base(modeSettings)
        {
        }
    }
}
