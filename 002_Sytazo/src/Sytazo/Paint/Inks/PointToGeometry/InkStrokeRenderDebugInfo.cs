/*
 * Carries the extra drawing target and the feedback size for a debug render as one immutable
 * value. RenderInk creates it around the context of a DrawingVisual, and BuildGeometry receives it
 * by reference and treats its mere presence as the signal to show feedback.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks.PointToGeometry
{
    /// <summary>
    /// 所有传输给渲染器的调试信息都应存放到这个类里。
    /// </summary>
    public readonly struct InkStrokeRenderDebugInfo
    {
        /// <summary>
        /// 初始化一个 <see cref="InkStrokeRenderDebugInfo" />。
        /// </summary>
        /// <param name="debugDrawingContext"></param>
        /// <param name="feedbackSize"></param>
        public InkStrokeRenderDebugInfo([NotNull] DrawingContext debugDrawingContext, double feedbackSize)
        {
            // A null context is rejected here, but a default instance of the struct still holds
            // null.
            if(debugDrawingContext is null) throw new ArgumentNullException(nameof(debugDrawingContext));
            DebugDrawingContext = debugDrawingContext;
            FeedbackSize = feedbackSize;
        }

        /// <summary>
        /// 渲染器渲染墨迹时，除了正常以外还会额外渲染到这个画布中。
        /// </summary>
        public DrawingContext DebugDrawingContext { get; }

        /// <summary>
        /// <see cref="StylusPoint.PressureFactor"/> 将被转化为此大小。
        /// </summary>
        public double FeedbackSize { get; }
    }
}
