/*
 * Draws live ink only for styluses whose chosen settings are hard ink, picking thin or thick pen
 * settings from the first stylus point of each press. OnStylusDown records accepted device ids in
 * a set. OnStylusMove and OnStylusUp pass input to the base renderer only for ids in that set, and
 * OnStylusUp removes the id. A contact not accepted at down is dropped for its whole duration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input.StylusPlugIns;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    internal class HighPrecisionDoublePenModeDynamicRenderer : SoftPenInputFromBoardDynamicRenderer
    {
        private readonly InkBoardSettings _inkBoardSettings;

        private readonly HighPrecisionDoublePenBoardSettings _doublePenSettings;

        private readonly bool _handleFinger;

        /// <summary>
        /// Ids of styluses accepted at down and not yet lifted; this set gates move and up
        /// handling.
        /// </summary>
        private readonly HashSet<int> _currentStylusDeviceIds = new HashSet<int>();

        public HighPrecisionDoublePenModeDynamicRenderer(InkCanvas inkCanvas, Board board, bool handleFinger)
            : base(inkCanvas)
        {
            _inkBoardSettings = board.GetSettings<InkBoardSettings>();
            _doublePenSettings = board.GetSettings<HighPrecisionDoublePenBoardSettings>();
            _handleFinger = handleFinger;
        }


        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            var firstPoint = rawStylusInput.GetStylusPoints().First();
            InkBoardSettings inkBoardSetting;
            // ThinPen, SimulatePressure and handled Finger use the general ink settings, and
            // ThickPen uses the thick pen settings. LargeObject, an unhandled Finger and any other
            // type get null and are not drawn.
            switch (_doublePenSettings.GetDoublePenInputTypeByStylusPointFunc(firstPoint))
            {
                case HighPrecisionDoublePenInputType.ThinPen:
                    inkBoardSetting = _inkBoardSettings;
                    break;
                case HighPrecisionDoublePenInputType.SimulatePressure:
                    inkBoardSetting = _inkBoardSettings;
                    break;
                case HighPrecisionDoublePenInputType.Finger:
                    if (_handleFinger)
                    {
                        inkBoardSetting = _inkBoardSettings;
                    }
                    else
                    {
                        goto default;
                    }
                    break;
                case HighPrecisionDoublePenInputType.ThickPen:
                    inkBoardSetting = _doublePenSettings.ThickPenSetting;
                    break;
                default:
                    inkBoardSetting = null;
                    break;
            }

            // Non-Hard ink types are rejected here too, so this renderer draws only hard ink.
            // Settings are reapplied only when color or thickness differ from the current ones; a
            // difference in other fields alone keeps the old settings.
            if (inkBoardSetting is object && inkBoardSetting.InkType is InkType.Hard)
            {
                if (InkBoardSettings.InkColor != inkBoardSetting.InkColor ||
                    InkBoardSettings.InkThickness != inkBoardSetting.InkThickness)
                {
                    UpdateInkBoardSettings(inkBoardSetting);
                }

                // The id is recorded before base handling, so later moves of this stylus are
                // forwarded.
                _currentStylusDeviceIds.Add(rawStylusInput.StylusDeviceId);
                base.OnStylusDown(rawStylusInput);
            }
        }

        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            if (_currentStylusDeviceIds.Contains(rawStylusInput.StylusDeviceId))
            {
                var firstPoint = rawStylusInput.GetStylusPoints().First();
                var inputType = _doublePenSettings.GetDoublePenInputTypeByStylusPointFunc(firstPoint);
                // Each move packet is reclassified. LargeObject may continue a stroke begun as a
                // pen, while an unhandled finger or an unlisted type drops just that packet.
                switch (inputType)
                {
                    case HighPrecisionDoublePenInputType.ThinPen:
                    case HighPrecisionDoublePenInputType.SimulatePressure:
                    case HighPrecisionDoublePenInputType.ThickPen:
                    case HighPrecisionDoublePenInputType.LargeObject:
                        break;
                    case HighPrecisionDoublePenInputType.Finger:
                        if (!_handleFinger)
                        {
                            return;
                        }
                        break;
                    default:
                        return;
                }

                base.OnStylusMove(rawStylusInput);
            }
        }

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            // The id is removed before the base call, so it is untracked even if base handling
            // throws.
            if (_currentStylusDeviceIds.Contains(rawStylusInput.StylusDeviceId))
            {
                _currentStylusDeviceIds.Remove(rawStylusInput.StylusDeviceId);
                base.OnStylusUp(rawStylusInput);
            }
        }
    }
}
