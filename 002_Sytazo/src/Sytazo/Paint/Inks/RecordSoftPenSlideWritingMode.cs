/*
 * Extends the soft-pen slide mode so it can record per-point details of each stroke through a
 * WritingInkRecorder keyed by stylus device id, then attach them to the HardPenStroke it creates.
 * The collection flag starts true and is loaded from the slide's RecordWritingModeSettings on
 * switch-on. It follows that object's changes and is written back to it when set directly. A
 * recording renderer, once created, stays on the canvas and only its flag changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Geometry;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Utility;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    public class RecordSoftPenSlideWritingMode : SoftPenSlideWritingMode
    {
        private class RecordSoftPenDynamicRenderer : SoftPenSlideDynamicRenderer
        {
            public bool NeedCollectStrokeDetails { get; set; }

            private WritingInkRecorder WritingInkRecorder { get; }

            public RecordSoftPenDynamicRenderer(InkCanvas inkCanvas, WritingInkRecorder writingInkRecorder) :
                base(inkCanvas)
            {
                WritingInkRecorder = writingInkRecorder;
            }

            protected override void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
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

            private void CollectStrokePointDetails(StylusPointCollectionInfo stylusPointCollectionInfo)
            {
                if (NeedCollectStrokeDetails)
                {
                    WritingInkRecorder.CollectStrokePointDetails(stylusPointCollectionInfo.StrokeInfo.StylusDeviceId,
                        stylusPointCollectionInfo.StylusPoints);
                }
            }
        }

        private WritingInkRecorder WritingInkRecorder { get; } = new WritingInkRecorder();
        private bool _needCollectStrokeDetails = true;
        private RecordSoftPenDynamicRenderer _recordSoftPenDynamicRenderer;
        private RecordWritingModeSettings _recordSoftPenWritingModeSettings;

        [Obsolete("请使用 RecordSoftPenWritingModeSettings 设置")]
        public bool NeedCollectStrokeDetails
        {
            // Reads the recording renderer's flag when one exists, otherwise the field.
            get => _recordSoftPenDynamicRenderer?.NeedCollectStrokeDetails ?? _needCollectStrokeDetails;
            set
            {
                // Compares with the field, not the getter. The field is set before the settings
                // are written, so when the settings' change callback comes back here it stops at
                // this check.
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
                    // Turning on with a canvas and no recording renderer installs a new one and
                    // passes the current ink settings to it. Turning off with no recording
                    // renderer changes only the field.
                    _recordSoftPenDynamicRenderer =
                        new RecordSoftPenDynamicRenderer(InkCanvas, WritingInkRecorder)
                        {
                            NeedCollectStrokeDetails = true
                        };
                    InkCanvas.DynamicRenderer = _recordSoftPenDynamicRenderer;
                    UpdateInkBoardSettings();
                }

                _needCollectStrokeDetails = value;
                if (_recordSoftPenWritingModeSettings != null)
                {
                    _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails = value;
                }
            }
        }

        /// <summary>
        /// Reuses the recording renderer with the field's value. On a fresh instance the default
        /// true yields a recording renderer unless the settings turned collection off first.
        /// </summary>
        protected override DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            SoftPenSlideDynamicRenderer softPenDynamicRenderer = _recordSoftPenDynamicRenderer;
            if (softPenDynamicRenderer != null)
            {
                _recordSoftPenDynamicRenderer.NeedCollectStrokeDetails = _needCollectStrokeDetails;
            }
            else
            {
                if (NeedCollectStrokeDetails)
                {
                    _recordSoftPenDynamicRenderer = new RecordSoftPenDynamicRenderer(inkCanvas, WritingInkRecorder)
                    {
                        NeedCollectStrokeDetails = true
                    };
                    softPenDynamicRenderer = _recordSoftPenDynamicRenderer;
                }
                else
                {
                    softPenDynamicRenderer = new SoftPenSlideDynamicRenderer(inkCanvas);
                }
            }

            return softPenDynamicRenderer;
        }

        protected override void OnSwitchOn()
        {
            // On first switch-on InkCanvas is null, so the setter only stores the value;
            // base.OnSwitchOn then builds the renderer through GetDynamicRenderer, which reads it.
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
        /// Builds the stroke from the color and width rather than the whole drawing attributes.
        /// Details are popped whenever a recording renderer exists, even while its flag is off.
        /// </summary>
        protected override void AsInk(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var stroke = new HardPenStroke(synchronizer.StylusPointCollection,
                synchronizer.DrawingAttributes.Color, synchronizer.DrawingAttributes.Width);
            if (_recordSoftPenDynamicRenderer != null)
            {
                stroke.StrokePointDetailsList = WritingInkRecorder.PopStrokePointDetails(synchronizer.StylusDeviceId);
            }

            var ink = new Ink(stroke);
            CurrentSlide.Add(ink);
        }

        private void RecordSoftPenWritingModeSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NeedCollectStrokeDetails = _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails;
        }
    }
}
