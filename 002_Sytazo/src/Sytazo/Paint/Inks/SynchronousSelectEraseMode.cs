/*
 * Tap-or-drag eraser that does not remove inks directly. It collects the ids of the selected inks
 * and raises a synchronous-operation event with a callback. When the callback is invoked with a
 * list of id strings, it moves to the slide's dispatcher. There it removes the inks from this
 * selection whose ids are listed and records one undoable removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    public class SynchronousSelectEraseMode :CompositeMode,IEraserMode
    {
        public SynchronousSelectEraseMode()
        {
            ModeOperations.Add(new SynchronousSelectionEraseModeOperation());
         
        }

    }

    public sealed class SynchronousSelectionEraseModeOperation : SelectionForBoardModeOperationBase
    {
        protected override void ClearSelection()
        {
        }

        protected override void TapSelect(Element element)
        {
            // Taps on anything other than an ink are ignored.
            if (!(element is Ink ink))
            {
                return;
            }

            // The event is raised with a null sender.
            PointEraseEventHelper.OnOperationSynchronous(null, CreateSynchronousEventArgs(new List<Ink>() { ink }));

        }

        protected override void DragSelect(ICollection<Element> elements)
        {
            // A drag is reported only if it contains at least one ink; other elements are dropped.
            var inks = elements.OfType<Ink>().ToList();
            if (!inks.Any())
            {
                return;
            }

            PointEraseEventHelper.OnOperationSynchronous(null, CreateSynchronousEventArgs(inks));

        }

        private SelectEraseOperationSynchronousEventArgs CreateSynchronousEventArgs(List<Ink> inks)
        {
            return new SelectEraseOperationSynchronousEventArgs()
            {
                DeletedInkIdList = inks.Select(x => x.Id).ToList(),
                LocalOperation = (object obj) =>
                {

                    // BeginInvoke queues the removal on the slide's thread, so the callback can be
                    // invoked from another thread and returns before the removal happens.
                    CurrentSlide.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Any argument other than a list of strings, including null, removes
                        // nothing; only inks from the original selection can go, so ids for A and
                        // C out of a selected A, B, C remove just A and C.
                        List<string> deleteElementIDList = obj as List<string>;
                        if (deleteElementIDList != null)
                        {
                            List<Ink> deleteInkList = inks.Where(x => deleteElementIDList.Contains(x.Id)).ToList();
                            if (deleteInkList.Any())
                            {
                                CurrentSlide.Remove(deleteInkList);
                                var operation = new RemoveElementsOperation(CurrentSlide, deleteInkList);
                                CurrentSlide.GetUndoRedoProvider().Insert(operation);
                            }
                        }
                    }));

                }
            };
        }

    }
}
