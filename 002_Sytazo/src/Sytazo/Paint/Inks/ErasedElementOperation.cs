/*
 * Undoes and redoes an erase done by clipping: each recorded element gets its old or new clip
 * geometry assigned back. Erased parts reappear or vanish without adding elements to the slide or
 * removing them.
 */
using System.Collections.Generic;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 橡皮动作的 undo/redo
    /// </summary>
    internal class ErasedElementOperation:ElementOperation
    {
        private readonly IReadOnlyList<EraseOperationInfo> _elementsEraseOperationInfos;

        public ErasedElementOperation(Slide slide, IReadOnlyList<EraseOperationInfo> infos)
            : base(slide)
        {
            _elementsEraseOperationInfos = infos;
        }

        protected override void OnRedo()
        {
            // A null info list makes both redo and undo do nothing.
            if (_elementsEraseOperationInfos == null)
            {
                return;
            }

            foreach (var eraseOperationInfo in _elementsEraseOperationInfos)
            {
                // Redo applies the clip from after erasing, and undo restores the clip from before
                // it, element by element in list order.
                eraseOperationInfo.Element.ClipGeometry = eraseOperationInfo.NewGeometry;
            }
        }

        protected override void OnUndo()
        {
            if (_elementsEraseOperationInfos == null)
            {
                return;
            }

            foreach (var eraseOperationInfo in _elementsEraseOperationInfos)
            {
                eraseOperationInfo.Element.ClipGeometry = eraseOperationInfo.OldGeometry;
            }
        }
    }
}
