/*
 * Accepts raw strokes captured by the dynamic renderer, for data synchronization only; display is
 * not done here. As documented, a null stroke info or a disposed synchronizer throws.
 */
using System;

namespace Sytazo.Paint.Inks
{
    internal interface IInkSynchronizer
    {
        /// <summary>
        /// 添加原始墨迹（只做墨迹数据同步，不执行显示）
        /// </summary>
        /// <param name="strokeInfo"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ObjectDisposedException"></exception>
        void AddRawStroke(DynamicRenderer.StrokeInfo strokeInfo);
    }
}
