/*
 * Extends the soft-pen board mode so it can record per-point details of each stroke and attach
 * them to the ink it creates. The flag that drives recording comes from the current slide's
 * RecordWritingModeSettings: it is read on switch-on, follows that object's changes and is written
 * back to it when set. A private renderer subclass passes the points of each down, move and up to
 * a shared WritingInkRecorder keyed by stylus device id. AsInk pops those details by the same id
 * when the stroke dries. Once a recording renderer exists it stays in place and only its flag
 * changes.
 */
using System.ComponentModel;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    public class RecordSoftPenInputFromBoardWritingMode : SoftPenInputFromBoardWritingMode
    {
        private class RecordSoftPenInputFromBoardDynamicRenderer : SoftPenInputFromBoardDynamicRenderer
        {
            public bool NeedCollectStrokeDetails { get; set; }

            private WritingInkRecorder WritingInkRecorder { get; }

            public RecordSoftPenInputFromBoardDynamicRenderer(InkCanvas inkCanvas,
                WritingInkRecorder writingInkRecorder) : base(inkCanvas)
            {
                WritingInkRecorder = writingInkRecorder;
            }

            protected override void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                // Details left over from an earlier stroke of the same device are discarded before
                // the new stroke starts collecting.
                WritingInkRecorder.RemoveCollectStrokePointDetail(stylusPointCollectionInfo.StrokeInfo
                    .StylusDeviceId);
                CollectStrokePointDetails(stylusPointCollectionInfo);
                base.OnDown(stylusPointCollectionInfo);
            }

            protected override void OnMove(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                CollectStrokePointDetails(stylusPointCollectionInfo);
                base.OnMove(stylusPointCollectionInfo);
            }

            protected override void OnUp(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                CollectStrokePointDetails(stylusPointCollectionInfo);
                base.OnUp(stylusPointCollectionInfo);
            }

            /// <summary>
            /// When the down is not verified and the callback data is a device id, that id's
            /// collected details are dropped so they cannot attach to a later stroke.
            /// </summary>
            protected override void OnStylusDownProcessed(object callbackData, bool targetVerified)
            {
                if (!targetVerified && callbackData is int stylusDeviceId)
                {
                    WritingInkRecorder.RemoveCollectStrokePointDetail(stylusDeviceId);
                }
                base.OnStylusDownProcessed(callbackData, targetVerified);
            }

            private void CollectStrokePointDetails(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                if (NeedCollectStrokeDetails)
                {
                    WritingInkRecorder.CollectStrokePointDetails(stylusPointCollectionInfo.StrokeInfo.StylusDeviceId,
                        stylusPointCollectionInfo.StylusPoints);
                }
            }
        }

        /// <summary>
        /// Setting this flag either toggles the existing recording renderer or installs one. A new
        /// one is installed only when turning on with a canvas present and no recording renderer
        /// yet; the current renderer is stopped first. Turning off with no recording renderer
        /// changes only the field.
        /// </summary>
        private bool NeedCollectStrokeDetails
        {
            get { return _needCollectStrokeDetails; }
            set
            {
                if (value == _needCollectStrokeDetails)
                {
                    return;
                }

                if (_recordSoftPenDynamicRenderer != null)
                {
                    _recordSoftPenDynamicRenderer.NeedCollectStrokeDetails = value;
                }
                else if (value && InkCanvas != null)
                {
                    _recordSoftPenDynamicRenderer =
                        new RecordSoftPenInputFromBoardDynamicRenderer(InkCanvas, WritingInkRecorder)
                        {
                            NeedCollectStrokeDetails = true
                        };
                    InkCanvas.DynamicRenderer?.Stop();
                    InkCanvas.DynamicRenderer = _recordSoftPenDynamicRenderer;
                }

                // The field is updated before the settings are written, so when the settings'
                // PropertyChanged calls back into this setter it meets the equality check and
                // returns.
                _needCollectStrokeDetails = value;
                if (_recordSoftPenWritingModeSettings != null)
                {
                    _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails = value;
                }
            }
        }

        private WritingInkRecorder WritingInkRecorder { get; } = new WritingInkRecorder();
        private bool _needCollectStrokeDetails;
        private RecordSoftPenInputFromBoardDynamicRenderer _recordSoftPenDynamicRenderer;
        private RecordWritingModeSettings _recordSoftPenWritingModeSettings;

        public RecordSoftPenInputFromBoardWritingMode() { }

        private void RecordSoftPenWritingModeSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NeedCollectStrokeDetails = _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails;
        }

        protected override void OnSwitchOn()
        {
            // On first switch-on InkCanvas is still null, so the setter only stores the flag.
            // Because it is set before base.OnSwitchOn, GetDynamicRenderer sees it when the base
            // builds the renderer.
            _recordSoftPenWritingModeSettings = CurrentSlide.GetSettings<RecordWritingModeSettings>();
            NeedCollectStrokeDetails = _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails;
            _recordSoftPenWritingModeSettings.PropertyChanged += RecordSoftPenWritingModeSettings_PropertyChanged;
            base.OnSwitchOn();
        }

        protected override void OnSwitchOff()
        {
            _recordSoftPenWritingModeSettings.PropertyChanged -= RecordSoftPenWritingModeSettings_PropertyChanged;
            base.OnSwitchOff();
        }

        /// <summary>
        /// Details are popped only while collection is on. A null ink or a stroke that is not a
        /// StrokeBase gets none.
        /// </summary>
        protected override Ink AsInk(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var ink = base.AsInk(synchronizer);
            if (NeedCollectStrokeDetails)
            {
                if (ink?.InnerStroke is StrokeBase stroke)
                {
                    stroke.StrokePointDetailsList =
                        WritingInkRecorder.PopStrokePointDetails(synchronizer.StylusDeviceId);
                }
            }

            return ink;
        }

        /// <summary>
        /// Reuses the recording renderer if one exists and syncs its flag. Otherwise it picks a
        /// recording renderer when collection is on and a plain soft-pen renderer when it is off.
        /// </summary>
        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            HardPenInputFromBoardDynamicRenderer softPenDynamicRenderer = _recordSoftPenDynamicRenderer;
            if (softPenDynamicRenderer != null)
            {
                _recordSoftPenDynamicRenderer.NeedCollectStrokeDetails = NeedCollectStrokeDetails;
            }
            else
            {
                if (NeedCollectStrokeDetails)
                {
                    _recordSoftPenDynamicRenderer =
                        new RecordSoftPenInputFromBoardDynamicRenderer(inkCanvas, WritingInkRecorder)
                        {
                            NeedCollectStrokeDetails = true
                        };
                    softPenDynamicRenderer = _recordSoftPenDynamicRenderer;
                }
                else
                {
                    softPenDynamicRenderer = new SoftPenInputFromBoardDynamicRenderer(inkCanvas);
                }
            }

            return softPenDynamicRenderer;
        }
    }
}
