/*
 * Board settings for high-precision writing mode: whether stroke details are collected and,
 * optionally, how collected ink is rendered. Both are plain auto-properties, so changing them
 * raises no property-change notification.
 */
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.PointToGeometry;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Settings
{
    public class HighPrecisionWritingModeBoardSettings : BoardSettings
    {
        /// <summary>
        /// 是否需要收集笔画数据
        /// 1. 多人标记需要能够撤销
        /// 2. 启动 HTTP Service 的时候，需要进行渲染
        /// </summary>
        public bool NeedCollectStrokeDetails { get; set; }
        
        /// <summary>
        /// 收集墨水的渲染设置
        /// 可为空
        /// </summary>
        [CanBeNull]
        public InkStrokeRenderSettings InkStrokeRenderSettings { get; set; }
    }
}
