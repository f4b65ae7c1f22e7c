/*
 * Adds one ink element to a slide at once but delays its undo record by 300 ms, so that Rest can
 * still withdraw it in that window. If Rest runs first and the stroke has fewer than 50 points,
 * the ink is removed and no undo operation is inserted.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Ink;
using Sytazo.Documents;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks {
    // 用于对视口的书写墨迹添加效果。
    // 解决擦除瞬时大量墨迹被误放入白板中，浪费 CPU 的问题。
    internal class InkToStaticInk {
        private DateTime _createTime;

        private TimeSpan MinDrawingTimeInMilliseconds { get; set; } = TimeSpan.FromMilliseconds(300);

        private readonly Element _ink;

        private readonly Slide _slide;

        public InkToStaticInk(Element ink, Slide slide) {
            _ink = ink;

            _slide = slide;
        }

        public void AddToSlide() {
            _createTime = DateTime.Now;
            _slide.Add(_ink);
            InsertAddingOperationDelay();
        }

        public void Rest() {
            // Once the delayed task has run, or 300 ms have passed, the ink stays. For example, a
            // 10-point stroke rested after 120 ms is removed, while a 60-point stroke is kept.
            if (IsInserted || DateTime.Now - _createTime >= MinDrawingTimeInMilliseconds) return;

            NeedRest = true;

            Stroke stroke = null;

            if (_ink is Ink inkObj) {
                stroke = inkObj.InnerStroke;
            }

            if (stroke?.StylusPoints.Count >= 50) NeedRest = false;

            if (NeedRest && _slide.Contains(_ink)) _slide.Remove(_ink);
        }

        private bool IsInserted { get; set; }

        private bool NeedRest { get; set; }

        private async void InsertAddingOperationDelay() {
            await Task.Delay(MinDrawingTimeInMilliseconds);
            var slide = _slide;
            var provider = Board.GetUndoRedoProvider(slide);

            // This is set before the NeedRest check, so any Rest call after this point returns at
            // once.
            IsInserted = true;
            
            if (NeedRest) {
                return;
            }

            // Without an undo provider on the slide, the ink stays on the slide but gets no undo
            // entry.
            if (provider is null)
                return;

            provider.Insert(new AddInkElementOperation(slide, _ink));
        }
    }

    internal class AddInkElementOperation : Paint.Framework.Operations.AddElementsOperation {
        public AddInkElementOperation(Slide slide, Element element) : base(slide, element) {
        }
    }
}
