/*
 * Turns pointer input into ink strokes: each device id gets its own DynamicInk, a live adorner on
 * the current slide, kept in _dynamicInks from down through move to up. On up the stroke is
 * committed at once through AddInkIntoSlide, or, if DelayInserting is on and it was drawn faster
 * than MinDrawingTimeInMilliseconds, it is parked in _inksToAddIntoSlide with its visual still
 * showing and committed by a timer when the remaining time runs out. Switching the mode off
 * discards strokes still in progress and commits any parked ones at once. Subclasses supply the
 * ink type through CreateDynamicInk and the commit through AddInkIntoSlide, and can react through
 * the three OnWriting hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;
using Sytazo.Windows.Input;
using Sytazo.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 提供墨迹书写的输入实现。
    /// </summary>
    public abstract class PenMode : WritingPenMode, IPenMode
    {
        /// <summary>
        /// 延迟绘制开关
        /// </summary>
        public bool DelayInserting { get; set; } = true;

        /// <summary>
        /// 绘制触屏笔迹开关
        /// </summary>
        public bool IsTouchWritingEnabled { get; set; } = true;

        /// <summary>
        /// 用于记录延迟绘制墨迹的集合
        /// </summary>
        private readonly List<DynamicInk> _inksToAddIntoSlide = new List<DynamicInk>();

        protected abstract DynamicInk CreateDynamicInk();

        /// <summary>
        /// Default mode: elements on the slide can't be interacted with and no touch cursor is
        /// shown while writing.
        /// </summary>
        protected PenMode() : base(new ModeSettings
        {
            IsElementInteractionEnabled = false,
            IsTouchCursorVisible = false
        })
        {
        }

        protected PenMode(ModeSettings modeSettings) : base(modeSettings)
        {
        }

        /// <summary>
        /// 笔画划出后进行延迟，允许笔迹被划断和连接。
        /// </summary>
        public double MinDrawingTimeInMilliseconds { get; set; } = 300;

        public bool IsBezierInterpolationEnabled { get; set; }

        protected override void OnDeviceDown(ModeInputEventArgs e)
        {
            // With touch writing off, touch events are dropped in all three handlers, so no ink is
            // created or committed for a touch id.
            if (e.Type == DeviceType.Touch && !IsTouchWritingEnabled)
            {
                return;
            }

            // A leftover ink for this id is dropped with its visual first, since AddDynamicInk
            // uses Dictionary.Add and would throw on a duplicate key.
            if (GetDynamicInk(e.Id) != null)
            {
                DeleteDynamicInk(e.Id);
            }

            var dynamicInk = AddDynamicInk(e.Id);
            dynamicInk.AppendPoints(GetStylusPointsArray(e.GetStylusPoints()));
            OnWritingStarted(e, dynamicInk.InkId);
        }

        protected virtual void OnWritingStarted(ModeInputEventArgs e, string dynamicInkId)
        {
        }
        
        protected virtual void OnWritingContinued(ModeInputEventArgs e, string dynamicInkId)
        {
        }

        protected virtual void OnWritingCompleted(ModeInputEventArgs e, string dynamicInkId, Ink ink)
        {
        }

        protected override void OnDeviceMove(ModeInputEventArgs e)
        {
            if (e.Type == DeviceType.Touch && !IsTouchWritingEnabled)
            {
                return;
            }

            var dynamicInk = GetDynamicInk(e.Id);
            // A move for an id with no live ink starts a new one, so writing can begin
            // mid-gesture.
            if (dynamicInk == null)
            {
                dynamicInk = AddDynamicInk(e.Id);
            }

            dynamicInk.AppendPoints(GetStylusPointsArray(e.GetStylusPoints()));
            OnWritingContinued(e, dynamicInk.InkId);
        }

        protected override void OnDeviceUp(ModeInputEventArgs e)
        {
            if (e.Type == DeviceType.Touch && !IsTouchWritingEnabled)
            {
                return;
            }

            var dynamicInk = GetDynamicInk(e.Id);
            // An up with no live ink for its id does nothing.
            if (dynamicInk == null)
            {
                return;
            }

            dynamicInk.AppendPoints(GetStylusPointsArray(e.GetStylusPoints()));
            // 当触笔绘画时间大于阈值时，先静态化笔画，再删除Adorner，防止笔迹闪一下再出现的bug
            var deltaTime = (DateTime.Now - dynamicInk.CreatedTime).TotalMilliseconds;
            // Example: with the default 300 ms, a stroke drawn in 120 ms is held for another 180
            // ms; one drawn in 450 ms is committed right away.
            if (deltaTime > MinDrawingTimeInMilliseconds || !DelayInserting)
            {
                DeleteDynamicInk(e.Id);
                AddInkIntoSlide(dynamicInk);
                OnWritingCompleted(e, dynamicInk.InkId, dynamicInk.Ink);

                return;
            }
            // The ink leaves the per-device map so a new down with the same id starts a fresh
            // stroke, but its visual stays on the adorner layer until the timer fires.
            DeleteDynamicInk(e.Id, false);
            _inksToAddIntoSlide.Add(dynamicInk);
            DispatcherTask.Start(MinDrawingTimeInMilliseconds - deltaTime, () =>
            {
                // If there is no slide the timer gives up, and the ink stays in the pending list
                // for OnSwitchOff to commit.
                if (CurrentSlide == null)
                {
                    return;
                }

                DeleteDynamicInk(dynamicInk, false);
                // The Contains check keeps an ink from being committed twice when OnSwitchOff has
                // already committed and cleared the list before the timer fires.
                if (_inksToAddIntoSlide.Contains(dynamicInk))
                {
                    _inksToAddIntoSlide.Remove(dynamicInk);
                    AddInkIntoSlide(dynamicInk);
                    OnWritingCompleted(e, dynamicInk.InkId, dynamicInk.Ink);
                }
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private StylusPoint[] GetStylusPointsArray(IEnumerable<StylusPoint> stylusPoints)
        {
            // StylusPoint is a struct, so setting PressureFactor on the array elements changes
            // only these copies, not the event's points.
            var stylusPointsArray = stylusPoints.ToArray();
            // When pressure is ignored, every point gets the same 0.5 pressure.
            if (InkBoardSettings.IgnorePressure)
            {
                for (var index = 0; index < stylusPointsArray.Length; index++)
                {
                    stylusPointsArray[index].PressureFactor = 0.5f;
                }
            }

            return stylusPointsArray;
        }

        protected override void OnSwitchOn()
        {
            base.OnSwitchOn();
        }

        protected override void OnSwitchOff()
        {
            base.OnSwitchOff();
            // Strokes still being drawn are discarded with their visuals; only strokes already
            // lifted and waiting in the pending list are committed.
            DeleteAllDynamicInks();
            // 添加切出前最后写的笔迹
            foreach (var dynamicInk in _inksToAddIntoSlide)
            {
                DeleteDynamicInk(dynamicInk);
                AddInkIntoSlide(dynamicInk);
            }

            // After clearing, a timer that still fires only removes the visual, because the
            // Contains check fails.
            _inksToAddIntoSlide.Clear();
        }

        /// <summary>
        /// Both settings properties read through CurrentSlide and so need a current slide.
        /// </summary>
        protected InkBoardSettings InkBoardSettings => CurrentSlide.GetSettings<InkBoardSettings>();

        protected RecordWritingModeSettings RecordWritingModeSettings => CurrentSlide.GetSettings<RecordWritingModeSettings>();

        /// <summary>
        /// Commits a finished ink; the base does nothing, so a subclass must override it for
        /// strokes to be kept, and it runs before OnWritingCompleted reads dynamicInk.Ink.
        /// </summary>
        protected internal virtual void AddInkIntoSlide(DynamicInk dynamicInk)
        {
        }

        internal DynamicInk AddDynamicInk(int deviceId)
        {
            // Adorner
            var dynamicInk = CreateDynamicInk();
            // Each new ink takes the interpolation flag and the stroke-detail setting at creation,
            // so later changes affect only later strokes.
            dynamicInk.IsBezierInterpolationEnabled = IsBezierInterpolationEnabled;
            dynamicInk.NeedCollectStrokeDetails = RecordWritingModeSettings.NeedCollectStrokeDetails;
            _dynamicInks.Add(deviceId, dynamicInk);
            // With no adorner layer the ink is still tracked, but it has no visual.
            DynamicInkLayer?.Add(dynamicInk);

            return dynamicInk;
        }

        /// <summary>
        /// Removes the entry for deviceId from the map; with deleteVisual its visual is removed
        /// too, which needs the id to be present whenever a layer exists.
        /// </summary>
        internal void DeleteDynamicInk(int deviceId, bool deleteVisual = true)
        {
            if (deleteVisual)
            {
                DynamicInkLayer?.Remove(_dynamicInks[deviceId]);
            }

            _dynamicInks.Remove(deviceId);
        }
        
        /// <summary>
        /// Removes only the visual, never the map entry; when immediately is false the removal is
        /// queued on the layer's dispatcher instead of being run now.
        /// </summary>
        internal void DeleteDynamicInk(DynamicInk dynamicInk, bool immediately = true)
        {
            if (CurrentSlide == null)
            {
                return;
            }

            var inkLayer = DynamicInkLayer;
            if (inkLayer != null)
            {
                if (immediately)
                {
                    inkLayer.Remove(dynamicInk);
                }
                else
                {
                    inkLayer.Dispatcher.InvokeAsync(() =>
                    {
                        inkLayer.Remove(dynamicInk);
                    });
                }
            }
        }

        internal DynamicInk GetDynamicInk(int id)
        {
            if (_dynamicInks.TryGetValue(id, out var dynamicInk))
            {
                return dynamicInk;
            }

            return null;
        }

        internal void DeleteAllDynamicInks()
        {
            // Keys are copied to an array first because DeleteDynamicInk removes entries from the
            // dictionary being looped over.
            foreach (var deviceId in _dynamicInks.Keys.ToArray())
            {
                DeleteDynamicInk(deviceId);
            }
        }

        internal DynamicInk[] GetAllDynamicInks()
        {
            return _dynamicInks.Values.ToArray();
        }

        protected void InsertAddingOperation(Element element)
        {
            // No undo entry is recorded when the board gives no undo provider for this slide.
            Board.GetUndoRedoProvider(CurrentSlide)?.Insert(new AddElementsOperation(CurrentSlide, element));
        }

        /// <summary>
        /// Inks are drawn as adorners of the current slide; this is null when there is no slide or
        /// no adorner layer above it.
        /// </summary>
        private AdornerLayer DynamicInkLayer
        {
            get
            {
                if (CurrentSlide == null)
                {
                    return null;
                }

                return AdornerLayer.GetAdornerLayer(CurrentSlide);
            }
        }

        /// <summary>
        /// 动态墨迹，该Sector为一个怀疑正在书写或切割的墨迹。
        /// </summary>
        private readonly Dictionary<int, DynamicInk> _dynamicInks = new Dictionary<int, DynamicInk>();
    }
}
