/*
 * Soft-pen writing mode that can also record per-point stroke details, driven by the
 * NeedCollectStrokeDetails flag in the slide's RecordWritingModeSettings. While the flag is on, a
 * RecordSoftPenDynamicRenderer feeds live points into a WritingInkRecorder that it shares with the
 * mode. AsInk then pops the recorded details and attaches them to the finished stroke. The flag is
 * read before base.OnSwitchOn, so the first canvas can be built with the recording renderer
 * through GetDynamicRenderer.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks {
    /// <summary>
    /// 记录书写因素的墨迹白板写字模式，主要表现为其视觉效果图。
    /// </summary>
    public class RecordSoftPenBoardWritingMode : SoftPenBoardWritingMode {

        private bool _needCollectStrokeDetails;
        private RecordSoftPenDynamicRenderer _recordSoftPenDynamicRenderer;
        private RecordWritingModeSettings _recordSoftPenWritingModeSettings;

        private bool NeedCollectStrokeDetails {
            get => _needCollectStrokeDetails;
            // Equal values return early. The field is set before the value is written back to the
            // settings, so a settings handler that calls back in sees no change and does not
            // recurse.
            set {
                if (value == _needCollectStrokeDetails)
                    return;

                // An existing recording renderer only has its flag toggled. Turning the flag off
                // never switches back to the plain soft-pen renderer.
                if (_recordSoftPenDynamicRenderer is not null) {
                    _recordSoftPenDynamicRenderer.NeedCollectStrokeDetails = value;
                } else if (value && InkCanvas is not null) {
                    // Turning the flag on after the canvas exists swaps in a recording renderer.
                    // The old renderer is stopped and replaced, and the ink settings are applied
                    // again to the new one.
                    _recordSoftPenDynamicRenderer = new RecordSoftPenDynamicRenderer(InkCanvas, WritingInkRecorder) {
                        NeedCollectStrokeDetails = true,
                    };

                    InkCanvas.DynamicRenderer?.Stop();

                    InkCanvas.DynamicRenderer = _recordSoftPenDynamicRenderer;

                    UpdateInkBoardSettings();
                }

                _needCollectStrokeDetails = value;

                if (_recordSoftPenWritingModeSettings is not null)
                    _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails = value;
            }
        }

        private WritingInkRecorder WritingInkRecorder { get; } = new WritingInkRecorder();

        private void RecordSoftPenWritingModeSettings_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            NeedCollectStrokeDetails = _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails;
        }

        protected override void OnSwitchOn() {
            _recordSoftPenWritingModeSettings = CurrentSlide.GetSettings<RecordWritingModeSettings>();
            // Before the first switch-on, InkCanvas is null, so this only stores the flag for
            // GetDynamicRenderer to read.
            NeedCollectStrokeDetails = _recordSoftPenWritingModeSettings.NeedCollectStrokeDetails;
            _recordSoftPenWritingModeSettings.PropertyChanged += RecordSoftPenWritingModeSettings_PropertyChanged;
            base.OnSwitchOn();
        }

        protected override DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas) {
            var dynamicRenderer = _recordSoftPenDynamicRenderer;

            // A recording renderer is created only when the flag is on. Once created it is reused,
            // with its flag synced to the current value.
            if (dynamicRenderer is null) {
                if (NeedCollectStrokeDetails) {
                    _recordSoftPenDynamicRenderer = new RecordSoftPenDynamicRenderer(inkCanvas, WritingInkRecorder) {
                        NeedCollectStrokeDetails = true,
                    };

                    dynamicRenderer = _recordSoftPenDynamicRenderer;
                } else {
                    dynamicRenderer = new SoftPenBoardDynamicRenderer(inkCanvas);
                }
            } else {
                _recordSoftPenDynamicRenderer.NeedCollectStrokeDetails = NeedCollectStrokeDetails;
            }

            return dynamicRenderer;
        }

        protected override void OnSwitchOff() {
            _recordSoftPenWritingModeSettings.PropertyChanged -= RecordSoftPenWritingModeSettings_PropertyChanged;
            base.OnSwitchOff();
        }

        protected override Ink AsInk(InkSynchronizer.StrokeSynchronizer synchronizer) {
            var ink = base.AsInk(synchronizer);

            // Details are popped by the synchronizer's stylus device id, so each stroke takes the
            // points recorded for its own device.
            if (NeedCollectStrokeDetails) {
                // WritingInkRecorder 在记录了墨迹点细节之后需要与墨迹匹配。

                if (ink?.InnerStroke is StrokeBase stroke)
                    stroke.StrokePointDetailsList = WritingInkRecorder.PopStrokePointDetails(synchronizer.StylusDeviceId);
            }

            return ink;
        }

        /// <summary>
        /// 带有 <see cref="WritingInkRecorder"/> 功能的渲染器。
        /// </summary>
        private class RecordSoftPenDynamicRenderer : SoftPenBoardDynamicRenderer {
            public RecordSoftPenDynamicRenderer(InkCanvas inkCanvas, WritingInkRecorder writingInkRecorder) : base(inkCanvas) {
                WritingInkRecorder = writingInkRecorder;
            }

            public bool NeedCollectStrokeDetails { get; set; }

            private WritingInkRecorder WritingInkRecorder { get; }

            protected override void OnDown(StylusPointCollectionInfo stylusPointCollectionInfo) {
                CollectStrokePointDetails(stylusPointCollectionInfo);

                base.OnDown(stylusPointCollectionInfo);
            }

            protected override void OnMove(StylusPointCollectionInfo stylusPointCollectionInfo) {
                CollectStrokePointDetails(stylusPointCollectionInfo);

                base.OnMove(stylusPointCollectionInfo);
            }

            protected override void OnUp(StylusPointCollectionInfo stylusPointCollectionInfo) {
                CollectStrokePointDetails(stylusPointCollectionInfo);

                base.OnUp(stylusPointCollectionInfo);
            }

            /// <summary>
            /// Points are recorded before the base handlers run, and only while the flag is on.
            /// </summary>
            private void CollectStrokePointDetails(StylusPointCollectionInfo stylusPointCollectionInfo) {
                if (NeedCollectStrokeDetails)
                    WritingInkRecorder.CollectStrokePointDetails(stylusPointCollectionInfo);
            }
        }
    }
}
