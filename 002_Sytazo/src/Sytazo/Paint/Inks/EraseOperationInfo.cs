/*
 * Pairs an erased element with its clip geometry from before and after erasing, for undo and redo.
 */
using Sytazo.Paint.Framework;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    internal class EraseOperationInfo
    {
        public EraseOperationInfo(Element element)
        {
            Element = element;
        }

        public Element Element { get; }

        public Geometry OldGeometry { get; set; }

        public Geometry NewGeometry { get; set; }
    }
}
