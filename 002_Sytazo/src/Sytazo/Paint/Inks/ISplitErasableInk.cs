/*
 * Produces the replacement elements for an ink once erasing has cut through it. A split stroke can
 * yield several elements.
 */
using System.Collections.Generic;

namespace Sytazo.Paint.Inks
{
    internal interface ISplitErasableInk
    {
        /// <summary>
        /// 产生一条新墨迹（用于被擦除后）
        /// </summary>
        /// <returns></returns>
        IEnumerable<Framework.Element> CreateNewInkOnErased();
    }
}
