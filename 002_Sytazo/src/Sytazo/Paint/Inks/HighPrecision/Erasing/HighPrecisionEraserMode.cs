/*
 * Eraser mode that wraps a single high-precision mode operation, creating a default one when none
 * is given, and exposes that operation's ErasingCompleted event as its own, so subscribers attach
 * directly to the operation.
 */
using Sytazo.Paint.Framework;
using System;
using System.Collections.Generic;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public class HighPrecisionEraserMode : CompositeMode, IEraserMode
    {
        private readonly HighPrecisionEraserModeOperation _modeOperation;

        public HighPrecisionEraserMode(
            HighPrecisionEraserModeOperation modeOperation = null, bool isElementInteractionEnabled = false)
            : base(new ModeSettings() {IsElementInteractionEnabled = isElementInteractionEnabled})
        {
            _modeOperation = modeOperation ?? new HighPrecisionEraserModeOperation();
            ModeOperations = new List<IModeOperation>() {_modeOperation};
        }

        public event EventHandler<ErasingCompletedEventArgs> ErasingCompleted
        {
            add { _modeOperation.ErasingCompleted += value; }
            remove { _modeOperation.ErasingCompleted -= value; }
        }
    }
}
