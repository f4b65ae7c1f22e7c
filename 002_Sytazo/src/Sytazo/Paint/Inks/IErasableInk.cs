/*
 * Combines ink, erase notifications and split-on-erase into one contract. It exposes the wrapped
 * stroke, a temporary stroke container, an erasable flag, and a settable flag marking an erase in
 * progress.
 */
using Sytazo.Paint.Framework;
using System.Windows.Ink;

namespace Sytazo.Paint.Inks
{
    internal interface IErasableInk : IInk, IEraseSensitive, ISplitErasableInk
    {
        /// <summary>
        /// 可擦除
        /// </summary>
        bool IsErasable { get; }

        /// <summary>
        /// 临时的墨迹容器
        /// </summary>
        StrokeCollection TempInkContainer { get; }

        /// <summary>
        /// 内部墨迹
        /// </summary>
        Stroke InnerStroke { get; }

        /// <summary>
        /// 是否正在被擦除
        /// </summary>
        bool IsErasing { get; set; }
    }
}
