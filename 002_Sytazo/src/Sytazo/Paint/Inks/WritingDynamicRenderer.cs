/*
 * Runs as a WPF dynamic renderer on the stylus input thread and decides, per device, when a
 * writing pass starts, continues, completes or is cancelled. It reports each stage to the owning
 * WritingMode. A renderer has one active WritingContext at a time and ignores other devices while
 * it exists. Per-device timestamps drop input that was already handled and stop a move from
 * starting a pass right after earlier input. Points go through TransformFromBoard for filtering
 * and are mapped back before rendering. The processed callbacks cancel a pass whose target was not
 * verified.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    internal class WritingDynamicRenderer : System.Windows.Input.StylusPlugIns.DynamicRenderer
    {
        /// <summary>
        /// Latest timestamp handled for each device id; values only move forward, through
        /// UpdateLastSeenTimestamp. Timestamps are compared by their difference, so the order
        /// holds when the millisecond tick count wraps past int.MaxValue.
        /// </summary>
        private readonly Dictionary<int, int> _lastProcessedTimestamps = new Dictionary<int, int>();
        private bool _isMouseDown;
        /// <summary>
        /// Set to false when a processed callback cancels a pass. While it is false, no pass starts
        /// or continues; Reset sets it back to true.
        /// </summary>
        private bool _isValidSession = true;
        /// <summary>
        /// Device ids whose last pass was cancelled at start. For these ids, a move cannot start a
        /// new pass until a stylus down clears the flag.
        /// </summary>
        private readonly Dictionary<int, bool> _isWaitingForDownToActivate = new Dictionary<int, bool>();
        private readonly WritingMode _writingMode;

        public WritingDynamicRenderer(WritingMode writingMode)
        {
            _writingMode = writingMode;
        }

        /// <summary>
        /// 重置书写状态
        /// </summary>
        public void Reset()
        {
            WritingContext = null;
            _isValidSession = true;
        }

        /// <summary>
        /// 书写笔画资源
        /// </summary>
        public WritingContext WritingContext { get; private set; }

        /// <summary>
        /// 自画板的坐标系转换到记录器坐标系的转换矩阵。
        /// </summary>
        internal Matrix TransformFromBoard { get; set; }

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            // HasAlreadySeen checks every device, so a down is dropped if its timestamp is not
            // newer than the last handled timestamp of any device.
            if (HasAlreadySeen(rawStylusInput.Timestamp)) return;

            _isMouseDown = rawStylusInput.StylusDeviceId == 0;

            //此条渲染器已有书写资源
            if (WritingContext != null)
            {
                //不同触屏资源来源的唯一标识
                if (WritingContext.DeviceId != rawStylusInput.StylusDeviceId)
                {
                    return;
                }
            }

            var writingContext = _writingMode.GetWritingContext(rawStylusInput.StylusDeviceId, false);

            //书写上下文属于此渲染器，则重置
            if (writingContext != null && writingContext.WritingDynamicRenderer == this)
            {
                // A context for this device that this renderer owns is left over from an earlier
                // pass; resetting clears it so this down starts a new pass.
                Reset();
                writingContext = null;
            }

            //此条渲染器不是实际的笔道书写渲染器
            if (writingContext != null && writingContext.WritingDynamicRenderer != this)
            {
                return;
            }

            //此条渲染器没有已有书写资源，对下压信息启动书写
            if (writingContext == null && WritingContext == null && _isValidSession)
            {
                // The timestamp is recorded before starting so that a later move cannot handle the
                // same input again. The waiting flag is cleared because this is the down it was
                // waiting for.
                UpdateLastSeenTimestamp(rawStylusInput);
                SetIsWaitingForDownToActivate(rawStylusInput.StylusDeviceId, false);
                StartWriting(rawStylusInput);
            }
        }

        /// <summary>
        /// 收集触摸输入
        /// 此方法在接收一系列点时调用。 
        /// </summary>
        /// <param name="rawStylusInput">原始输入。</param>
        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            //已经处理过，不处理
            if (HasAlreadySeen(rawStylusInput.Timestamp)) return;

            //已有资源，不同触屏资源来源的唯一标识
            if (WritingContext != null && WritingContext.DeviceId != rawStylusInput.StylusDeviceId)
            {
                return;
            }

            var writingContext = _writingMode.GetWritingContext(rawStylusInput.StylusDeviceId, false);

            //资源渲染器不相同，即不是所生成书写的资源渲染器
            if (writingContext != null && writingContext.WritingDynamicRenderer != this) return;

            //如果没有已有书写资源，而且有效，则开始书写
            if (writingContext == null && WritingContext == null && _isValidSession)
            {
                lock (_lastProcessedTimestamps)
                {
                    // Timestamps count milliseconds, so this checks whether the device had input
                    // handled in the last 1000 ms. For example, with 20000 recorded, a move at
                    // 20800 is skipped and a move at 21500 may start a pass.
                    var left = rawStylusInput.Timestamp - 1000;

                    if (HasAlreadySeenStrict(left, rawStylusInput.StylusDeviceId))
                    {
                        return;
                    }

                    // A move starts writing only if the device is not waiting for a down and the
                    // renderer is enabled. Unlike a start from a down, this start does not record
                    // the timestamp.
                    if (!IsWaitingForDownToActivate(rawStylusInput.StylusDeviceId) && Enabled)
                    {
                        StartWriting(rawStylusInput);
                    }
                }
            }
            //如果当前渲染器就是生成书写的渲染器，且有效，则继续书写
            else if (writingContext?.WritingDynamicRenderer == this && _isValidSession)
            {
                writingContext.LatestStylusInput = rawStylusInput;
                writingContext.LatestTimestamp = rawStylusInput.Timestamp;

                // Points are filtered and placed into the raw input before base.OnStylusMove, so
                // the dynamic ink draws the filtered points.
                CollectPoints(rawStylusInput, writingContext);
                base.OnStylusMove(rawStylusInput);

                UpdateLastSeenTimestamp(rawStylusInput);

                _writingMode.OnWritingContinued(rawStylusInput, writingContext);
            }
        }

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            // Recorded first and for every device, so after a lift at T, moves up to T + 1000
            // cannot start a new pass.
            UpdateLastSeenTimestamp(rawStylusInput);

            //已有资源，不同触屏资源来源的唯一标识
            if (WritingContext != null && WritingContext.DeviceId != rawStylusInput.StylusDeviceId)
            {
                base.OnStylusUp(rawStylusInput);
                return;
            }

            var writingContext = _writingMode.GetWritingContext(rawStylusInput.StylusDeviceId, false);

            //当前渲染器就是生成书写的渲染器
            if (writingContext?.WritingDynamicRenderer == this)
            {
                writingContext.LatestStylusInput = rawStylusInput;
                writingContext.LatestTimestamp = rawStylusInput.Timestamp;
                writingContext.IsDynamicUpTriggered = true;

                CollectPoints(rawStylusInput, writingContext);

                // A processed callback is requested only when the session is already invalid or
                // the UI has not processed the pass; OnStylusUpProcessed then resets or cancels.
                if (!_isValidSession || !writingContext.IsProcessedByUI)
                {
                    rawStylusInput.NotifyWhenProcessed(writingContext);
                }

                _writingMode.OnWritingCompleting(rawStylusInput, writingContext);
            }

            base.OnStylusUp(rawStylusInput);
        }

        protected override void OnStylusDownProcessed(object callbackData, bool targetVerified)
        {
            // The int device id queued by StartWriting arrives here on the UI thread, and an
            // unverified target cancels the pass.
            base.OnStylusDownProcessed(callbackData, targetVerified);

            //目标验证失败，则书写被取消
            if (!targetVerified)
            {
                RaiseWritingCanceled(callbackData);
            }
        }

        protected override void OnStylusMoveProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusMoveProcessed(callbackData, targetVerified);

            //目标验证失败，则书写被取消
            if (!targetVerified)
            {
                RaiseWritingCanceled(callbackData);
            }
        }

        protected override void OnStylusUpProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusUpProcessed(callbackData, targetVerified);

            // Only the WritingContext queued by OnStylusUp is handled here; any other callback
            // data is left to the base call above.
            if (!(callbackData is WritingContext writingContext))
            {
                return;
            }

            if (!_isValidSession)
            {
                // The cancel was already reported when the session became invalid, so here the
                // state is only reset.
                Reset();
                return;
            }

            //未被界面处理，则取消书写
            if (!writingContext.IsProcessedByUI)
            {
                Reset();
                _writingMode.OnWritingCanceled(writingContext.DeviceId, null);
            }
        }

        private void RaiseWritingCanceled(object callbackData)
        {
            // Only the first unverified callback cancels the pass. Setting _isValidSession to
            // false holds back later callbacks and any further writing until Reset.
            if (callbackData is int deviceId && _isValidSession)
            {
                _isValidSession = false;
                _writingMode.OnWritingCanceled(deviceId, null);
            }
        }

        private void StartWriting(RawStylusInput rawStylusInput)
        {
            var writingContext = new WritingContext(rawStylusInput, this);

            WritingContext = writingContext;
            writingContext.LatestStylusInput = rawStylusInput;
            writingContext.LatestTimestamp = rawStylusInput.Timestamp;

            // The mode may call Cancel during this call; the flag is read only right after it
            // returns.
            _writingMode.OnWritingStarting(rawStylusInput, writingContext);

            /*
             * 1.书写场景，正常开始书写，不取消；
             * 2.设计上需要取消书写的场景；
             * 3.某些未知原因取消书写的场景。
             */
            if (writingContext.IsCanceled)
            {
                _writingMode.OnWritingCanceled(rawStylusInput.StylusDeviceId, null);
                // After a cancelled start, moves from this device cannot restart writing until the
                // next down.
                SetIsWaitingForDownToActivate(rawStylusInput.StylusDeviceId, true);
                return;
            }

            // 书写未被取消，从这开始：

            rawStylusInput.NotifyWhenProcessed(rawStylusInput.StylusDeviceId);

            //?笔道渲染器渲染的笔道点前收集并采集一次，（筛选保存点）
            CollectPoints(rawStylusInput, writingContext);

            //?笔道渲染器开始触屏采集笔道点渲染
            base.OnStylusDown(rawStylusInput);

            _writingMode.OnWritingStarted(rawStylusInput, writingContext);
        }

        /// <summary>
        /// 通知此渲染器此资源标志处理完成；
        /// </summary>
        private void UpdateLastSeenTimestamp(RawStylusInput rawStylusInput)
        {
            lock (_lastProcessedTimestamps)
            {
                // The stored value only moves forward; for example, 5000 stays when 4990 arrives.
                if (!_lastProcessedTimestamps.TryGetValue(rawStylusInput.StylusDeviceId, out var time) ||
                    time - rawStylusInput.Timestamp < 0)
                {
                    //原始触屏事件
                    _lastProcessedTimestamps[rawStylusInput.StylusDeviceId] = rawStylusInput.Timestamp;
                }
            }
        }

        /// <summary>
        /// 此渲染器已经通知处理
        /// </summary>
        private bool HasAlreadySeen(int timestamp)
        {
            lock (_lastProcessedTimestamps)
            {
                // Returns true when any device, not just the sender, has handled input at or after
                // this timestamp.
                return _lastProcessedTimestamps.Values.Any(x => x - timestamp >= 0);
            }
        }

        /// <summary>
        /// 某个触屏资源是否已经通知处理
        /// </summary>
        /// <param name="timestamp">接收事件时间戳，是个只会增加的数，毫秒级增加</param>
        private bool HasAlreadySeenStrict(int timestamp, int id)
        {
            lock (_lastProcessedTimestamps)
            {
                if (!_lastProcessedTimestamps.ContainsKey(id))
                {
                    return false;
                }

                return _lastProcessedTimestamps[id] - timestamp >= 0;
            }
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints,
                                       Geometry geometry, Brush fillBrush)
        {
            // When the mouse is down and the mode's one-shot flag is set, one draw is skipped and
            // the flag is cleared.
            if (_isMouseDown && _writingMode.ShouldIgnoreOnce)
            {
                _writingMode.ShouldIgnoreOnce = false;
                return;
            }

            //获取笔道渲染器来源的书写资源表
            if (WritingContext?.WritingDynamicRenderer == this && WritingContext != null)
            {
                // Base OnDraw is never called, so dynamic ink is drawn only by the mode's
                // callback, and only while this renderer owns the context.
                _writingMode.OnDynamicRenderering(WritingContext, drawingContext, stylusPoints, geometry,
                    fillBrush);
            }
        }

        private void TransformPoints(StylusPointCollection points, Matrix matrix)
        {
            // 由于这个方法不是每次产生一个对象，
            // 所以这个方法并不会导致产生很多对象垃圾，
            // 不至于给垃圾回收器带来很大压力，
            // 考虑到这方法需要相当高的效率，保持为直接修改集合内容。

            for (var index = 0; index < points.Count; index++)
            {
                // StylusPoint is a struct, so each point is copied, moved, and written back in
                // place.
                var stylusPoint = points[index];
                var point = stylusPoint.ToPoint();
                point = matrix.Transform(point);
                stylusPoint.X = point.X;
                stylusPoint.Y = point.Y;
                points[index] = stylusPoint;
            }
        }

        private void CollectPoints(RawStylusInput rawStylusInput, WritingContext context)
        {
            var stylusPoints = rawStylusInput.GetStylusPoints().Clone();

            TransformPoints(stylusPoints, TransformFromBoard);
            // The filter sees points in the space TransformFromBoard maps into, and the context
            // collects them in that space.
            var filterStylusPoints = _writingMode.FilterStylusPoints(stylusPoints, context);

            // A null or empty filter result leaves the raw input unchanged and adds nothing to the
            // context.
            if (filterStylusPoints != null && filterStylusPoints.Any())
            {
                var matrix = TransformFromBoard;
                // The inverse maps the filtered points back to the input's own space before they
                // replace the raw points. Matrix.Invert throws if the matrix has no inverse.
                matrix.Invert();

                var clonePoints = filterStylusPoints.Clone();
                TransformPoints(clonePoints, matrix);
                rawStylusInput.SetStylusPoints(clonePoints);

                context.CollectedStylusPoints.AddRange(filterStylusPoints);
            }
        }

        /// <summary>
        /// 为true时，move事件不会开始书写，需等待下压事件
        /// </summary>
        internal bool IsWaitingForDownToActivate(int deviceId)
        {
            lock (_isWaitingForDownToActivate)
            {
                if (!_isWaitingForDownToActivate.ContainsKey(deviceId))
                {
                    return false;
                }

                return _isWaitingForDownToActivate[deviceId];
            }
        }

        /// <summary>
        /// 设置是否等待下压事件，如果为true，move事件不会开始书写
        /// </summary>
        internal void SetIsWaitingForDownToActivate(int deviceId, bool value)
        {
            lock (_isWaitingForDownToActivate)
            {
                _isWaitingForDownToActivate[deviceId] = value;
            }
        }
    }
}
