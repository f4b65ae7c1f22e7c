/*
 * Carries the state of one writing pass for a single device. The renderer sets the starting
 * timestamp, device id and start time when the pass begins. It refreshes the latest input and
 * timestamp on every move and on lift. It reads the cancel flag and the UI-processed flag to
 * decide whether the pass goes on or is cancelled.
 */
using Sytazo.Diagnostics.Annotations;
using System;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace Sytazo.Paint.Inks
{
    public class WritingContext
    {
        internal WritingContext(RawStylusInput rawStylusInput, WritingDynamicRenderer writingDynamicRenderer)
        {
            FirstTimestamp = rawStylusInput.Timestamp;
            LatestTimestamp = rawStylusInput.Timestamp;
            WritingDynamicRenderer = writingDynamicRenderer;
            DeviceId = rawStylusInput.StylusDeviceId;
            CollectedStylusPoints = new List<StylusPoint>();
            WritingStartTime = DateTime.Now;
        }

        /// <summary>
        /// 书写开始的时间。
        /// </summary>
        public DateTime WritingStartTime { get; }

        /// <summary>
        /// 书写过程的触屏输入信息的起始时间戳。
        /// </summary>
        public int FirstTimestamp { get; internal set; }

        /// <summary>
        /// 书写过程的触屏输入信息的最新时间戳。
        /// </summary>
        public int LatestTimestamp { get; internal set; }

        /// <summary>
        /// 书写过程的触屏输入信息。
        /// </summary>
        public RawStylusInput LatestStylusInput { get; internal set; }

        /// <summary>
        /// 书写过程的工具。
        /// </summary>
        [CanBeNull]
        public StylusDevice StylusDevice { get; internal set; }

        internal WritingDynamicRenderer WritingDynamicRenderer { get; }

        /// <summary>
        /// 书写过程中的笔道显示样式。
        /// </summary>
        public DrawingAttributes DrawingAttributes => WritingDynamicRenderer?.DrawingAttributes;

        internal int DeviceId { get; }

        public List<StylusPoint> CollectedStylusPoints { get; }

        /// <summary>
        /// Set by the renderer once the lift for this pass has been seen.
        /// </summary>
        internal bool IsDynamicUpTriggered { get; set; }

        /// <summary>
        /// 可以挂载一个自定义数据。
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 取消这次书写流程，使书写阶段不会被往下走。
        /// </summary>
        [Obsolete("此API极不稳定，请避免使用（张三除外）。此方法仅在WritingStarting时有效。")]
        public void Cancel()
        {
            // The renderer checks this flag only once, right after the starting callback, so a
            // later call does not stop a pass already under way.
            IsCanceled = true;
        }

        internal bool IsCanceled { get; private set; }

        /// <summary>
        /// When this is false at lift, the renderer requests a processed callback and cancels the
        /// pass there.
        /// </summary>
        internal bool IsProcessedByUI { get; set; }
    }
}
