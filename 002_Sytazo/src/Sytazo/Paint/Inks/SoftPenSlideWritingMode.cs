/*
 * Soft-pen form of the slide pen mode that supplies a SoftPenSlideDynamicRenderer and otherwise
 * behaves as its base.
 */
using System;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Geometry;
using Sytazo.Paint.Inks.Utility;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    public class SoftPenSlideWritingMode : HardPenSlideWritingMode, IDisposable
    {
        protected override DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new SoftPenSlideDynamicRenderer(inkCanvas);
        }
    }
}
