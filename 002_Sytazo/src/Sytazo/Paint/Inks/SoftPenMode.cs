/*
 * Soft-pen writing mode: creates SoftPenDynamicInk adorners on the current slide and commits each
 * finished one as a static Ink with the same id, plus an undo entry.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows.Ink;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    public class SoftPenMode : PenMode
    {

        protected internal override void AddInkIntoSlide(DynamicInk dynamicInk)
        {
            // 添加墨迹信息到画板
            var ink = (Ink) dynamicInk.AsStatic();
            ((IIdDefinition) ink).SetId(dynamicInk.InkId);
            CurrentSlide.Add(ink);
            
            // Stored so that PenMode can pass the committed ink to OnWritingCompleted.
            dynamicInk.Ink = ink;

            // 添加新增墨迹操作
            InsertAddingOperation(ink);
        }

        protected override DynamicInk CreateDynamicInk()
        {
            return new SoftPenDynamicInk(CurrentSlide, InkBoardSettings) {InkId = Guid.NewGuid().ToString("N")};
        }
    }
}
