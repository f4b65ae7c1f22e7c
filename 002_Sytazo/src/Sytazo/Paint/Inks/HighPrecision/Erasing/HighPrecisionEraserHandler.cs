/*
 * Drives one eraser contact: it filters touch updates, moves the eraser tester and applies each
 * hit to the slide's inks and elements. Every target is registered with the shared
 * ErasingSynchronizer so the session can be finalised later. Subclasses provide the tester and may
 * hook start, continue and finish.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Settings;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public abstract class HighPrecisionEraserHandler : IHighPrecisionEraserHandler
    {
        public HighPrecisionEraserHandler(int id, Slide currentSlide, EraserSettings eraserSettings,
            Board board, ErasingSynchronizer erasingSynchronizer)
        {
            Id = id;
            CurrentSlide = currentSlide;
            EraserSettings = eraserSettings;
            Board = board;
            ErasingSynchronizer = erasingSynchronizer;
        }

        protected abstract IErasingTester ErasingTester { get; }

        public int Id { get; }
        public Slide CurrentSlide { get; }
        public EraserSettings EraserSettings { get; }
        public Board Board { get; }
        public ErasingSynchronizer ErasingSynchronizer { get; }


        public void StartEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            CurrentEraserTouch = eraserTouchEventArgs;
            OnStartEraser(eraserTouchEventArgs);
            // The stored touch equals the argument, so this call sees no movement and does not
            // erase; erasing begins with the first later update that moves far enough.
            ContinueEraser(eraserTouchEventArgs);
        }

        protected virtual void OnStartEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
        }

        public void ContinueEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            if (CurrentEraserTouch == null)
            {
                CurrentEraserTouch = eraserTouchEventArgs;
                return;
            }

            var eraserTouch = CurrentEraserTouch.Value;
            // An update is processed only when X, Y or rotation differs by more than 1 from the
            // last processed touch. A move from (10, 10) to (10.8, 10.5) is ignored, while one to
            // (11.5, 10) is processed and becomes the new reference.
            if (Math.Abs(eraserTouch.X - eraserTouchEventArgs.X) > 1
                || Math.Abs(eraserTouch.Y - eraserTouchEventArgs.Y) > 1
                || Math.Abs(eraserTouch.Rotation - eraserTouchEventArgs.Rotation) > 1)
            {
                CurrentEraserTouch = eraserTouchEventArgs;
                OnContinueEraser(eraserTouchEventArgs);
            }
        }

        protected EraserTouchEventArgs? CurrentEraserTouch { get; private set; }

        protected virtual void OnContinueEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            ErasingTester.Move(eraserTouchEventArgs);

            // 橡皮墨迹擦除测试
            var newStrokes = new List<Stroke>();
            foreach (var ink in ErasingSynchronizer.GetErasableInks())
            {
                var erasableInk = (IErasableInk)ink;
                newStrokes.Clear();
                // Every erasable ink is registered on every processed move, even when none of its
                // strokes is hit.
                ErasingSynchronizer.StartEraseInk(ink);
                for (var i = 0; i < erasableInk.TempInkContainer.Count; i++)
                {
                    var stroke = erasableInk.TempInkContainer[i];
                    var (isErased, result) = ErasingTester.EraseTest(stroke);
                    if (isErased)
                    {
                        // Removing at i and stepping back keeps the next stroke from being
                        // skipped; pieces are appended only after the loop, so they are not tested
                        // again in this pass.
                        erasableInk.TempInkContainer.RemoveAt(i);
                        i--;
                        newStrokes.AddRange(result);
                        ink.InvalidateVisual();
                    }
                }

                foreach (var newStroke in newStrokes)
                {
                    erasableInk.TempInkContainer.Add(newStroke);
                }
            }

            // 其他可擦除元素的擦除测试
            foreach (var (element, (elementGeometry, transform)) in ErasingSynchronizer.GetErasableElements())
            {
                var (isErased, result) = ErasingTester.EraseTest(elementGeometry, transform);
                if (isErased)
                {
                    // The synchronizer records the element's clip before this first change; the
                    // erase result is then applied as the erased clip and, for masked elements,
                    // also as the mask clip.
                    ErasingSynchronizer.StartEraseElement(element);
                    if (!element.IsErased)
                    {
                        element.IsErased = true;
                    }

                    if (element.HasMask)
                    {
                        element.SetMaskClip(result, false);
                    }

                    element.SetErasedClip(result, false);
                }
            }
        }

        public void FinishEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
            // Finishing only records the last touch and calls the hook; it runs no erase test.
            CurrentEraserTouch = eraserTouchEventArgs;
            OnFinishEraser(eraserTouchEventArgs);
        }

        protected virtual void OnFinishEraser(EraserTouchEventArgs eraserTouchEventArgs)
        {
        }

        public void CompleteEraser()
        {
        }
    }
}
