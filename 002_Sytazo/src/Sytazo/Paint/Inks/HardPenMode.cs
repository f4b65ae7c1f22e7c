/*
 * Pen mode that starts a HardPenDynamicInk from the slide's InkBoardSettings with curve fitting
 * turned off. When the ink finishes, its static form is added to the slide and passed to
 * InsertAddingOperation.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    ///  细笔刷模式
    /// </summary>
    public class HardPenMode : PenMode
    {
        protected internal override void AddInkIntoSlide(DynamicInk dynamicInk)
        {
            var hardInk = dynamicInk.AsStatic();

            // The id is copied only when the live ink carries a non-blank one.
            if (!string.IsNullOrWhiteSpace(dynamicInk.InkId))
            {
                ((IIdDefinition)hardInk).SetId(dynamicInk.InkId);
            }
            this.CurrentSlide.Add(hardInk);
            InsertAddingOperation(hardInk);
        }

        protected override DynamicInk CreateDynamicInk()
        {
            var settings = this.CurrentSlide.GetSettings<InkBoardSettings>();
            return new HardPenDynamicInk(this.CurrentSlide, settings)
            {
                DrawingAttributes =
                {
                    FitToCurve = false
                }
            };
        }
    }
}
