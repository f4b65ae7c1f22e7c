/*
 * Tracks one erase session on a slide and turns it into undoable operations. Reset must run before
 * any other call, because it builds every collection the other methods use: which elements and
 * inks may be erased. While erasing, the handler reads those sets and calls StartEraseElement or
 * StartEraseInk, which record each target once along with its state before erasing.
 * FinishEraseElements and FinishEraseInks each do their work once per Reset: they notify the
 * targets, add or remove elements on the slide and return operations describing those changes.
 */
using Sytazo.Documents;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Windows.Mathematics.Geometries;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public class ErasingSynchronizer
    {
        /// <summary>
        /// Keyed by every element that is erasable or masked; each value holds the element's erase
        /// area and the transform that maps slide coordinates into that area's space.
        /// </summary>
        private Dictionary<Element, (Geometry geometry, Transform transform)> _erasableElements;
        private List<Ink> _erasableInks;
        /// <summary>
        /// Maps each element touched in this session to the clip geometry it had before its first
        /// erase, so the finish step can pair old and new clips.
        /// </summary>
        private Dictionary<Element, Geometry> _erasedElements;

        private HashSet<Ink> _erasedInks;
        /// <summary>
        /// Set by FinishEraseElements (and the next flag by FinishEraseInks), so a repeated finish
        /// returns no operations and later Start calls are ignored until the next Reset.
        /// </summary>
        private bool _finishEraseElements;
        private bool _finishEraseInks;

        public ErasingSynchronizer(Slide slide)
        {
            CurrentSlide = slide;
        }

        public Slide CurrentSlide { get; }

        public void Reset()
        {
            _finishEraseElements = false;
            _finishEraseInks = false;

            _erasableElements = CurrentSlide.Elements
                .Where(e => e.IsErasable || e.HasMask)
                .ToDictionary(
                    e => e,
                    e =>
                    {
                        // The erase area is the outline's outer bounds grown by one unit on every
                        // side, then shifted to be relative to the top-left of the element's
                        // transformed bounds.
                        var erasingBounds = e.Outline.GetExternalBounds(true).Expand(1, 1, 1, 1);
                        var bounds = e.Bounds;
                        bounds.Transform(e.Transform);
                        var center = Geometry2D.Center(bounds);
                        var eraseArea = new RectangleGeometry(new Rect(
                            new Point(erasingBounds.Left - bounds.Left, erasingBounds.Top - bounds.Top),
                            erasingBounds.Size));
                        // The reverse transform undoes, in this order, the element's matrix, its
                        // rotation about the centre of its transformed bounds and its location;
                        // the tester applies it to the eraser geometry to bring it into element
                        // space.
                        var reverseTransform = new TransformGroup();
                        var transform = e.Transform;
                        // Matrix is a value type, so inverting this local copy leaves the
                        // element's own transform unchanged.
                        transform.Invert();
                        reverseTransform.Children.Add(new MatrixTransform(transform));
                        reverseTransform.Children.Add(new RotateTransform(-e.Rotation, center.X, center.Y));
                        reverseTransform.Children.Add(new TranslateTransform(-e.Location.X, -e.Location.Y));
                        return ((Geometry) eraseArea, (Transform) reverseTransform);
                    });
            _erasedElements = new Dictionary<Element, Geometry>();
            _erasableInks = CurrentSlide.Elements.OfType<Ink>().ToList();
            _erasedInks = new HashSet<Ink>();
        }

        public IReadOnlyDictionary<Element, (Geometry geometry, Transform transform)> GetErasableElements()
            => new ReadOnlyDictionary<Element, (Geometry geometry, Transform transform)>(_erasableElements);

        public IReadOnlyList<Ink> GetErasableInks() => _erasableInks.AsReadOnly();

        public void StartEraseElement(Element element)
        {
            if (!_finishEraseElements && !_erasedElements.ContainsKey(element))
            {
                // Only the first call for an element stores its clip, so the recorded value is the
                // clip before any erasing in this session.
                _erasedElements.Add(element, element.ClipGeometry);

                if (element is IEraseSensitive sensitive)
                {
                    sensitive.OnErasingStarted();
                }
            }
        }

        public IList<IOperation> FinishEraseElements()
        {
            if (_finishEraseElements)
            {
                return new IOperation[0];
            }

            _finishEraseElements = true;

            var operations = new List<IOperation>();
            // One operation covers all erased elements, each with the clip recorded at start and
            // its current clip.
            operations.Add(new ErasedElementOperation(
                CurrentSlide,
                _erasedElements.Select(pair => new EraseOperationInfo(pair.Key) {OldGeometry = pair.Value, NewGeometry = pair.Key.ClipGeometry}).ToArray()));
            // 完善一般擦除结束操作
            foreach (var sensitive in _erasedElements.Keys.OfType<IEraseSensitive>())
            {
                sensitive.OnErasingCompleted();
            }

            // 产生墨迹擦除结束的结果（可能会产生新的墨迹）
            var toRemove = new List<Element>();
            var createdInks = new List<Element>();
            // Split-erasable elements are replaced: any pieces they produce are added to the
            // slide, and the original is queued for removal even when no piece remains.
            foreach (var splitable in _erasedElements.Keys.OfType<ISplitErasableInk>())
            {
                var elements = splitable.CreateNewInkOnErased().ToList();
                if (elements.Any())
                {
                    createdInks.AddRange(elements);
                }
                toRemove.Add((Element)splitable);
            }

            if (createdInks.Any())
            {
                CurrentSlide.Add(createdInks);
                var add = new AddElementsOperation(CurrentSlide, createdInks);
                operations.Add(add);
            }

            // 从 Slide 中清除需要擦除的墨迹
            toRemove.AddRange(_erasedElements.Keys
                .Except(toRemove)
                .Where(temp =>
                {
                    // Other erased elements are removed once erasing has shrunk them to almost
                    // nothing; outer bounds of 0.005 by 0.005 are removed, while 0.005 by 5 are
                    // kept.
                    var bounds = temp.Outline.GetExternalBounds(true);
                    return bounds.Width < 0.01 && bounds.Height < 0.01;
                }));
            if (toRemove.Any())
            {
                var remove = new RemoveElementsOperation(CurrentSlide, toRemove);
                CurrentSlide.Remove(toRemove);
                operations.Add(remove);
            }

            return operations;
        }

        public void StartEraseInk(Ink ink)
        {
            if (!_finishEraseInks && !_erasedInks.Contains(ink))
            {
                // The set makes the start notification happen once per ink; the cast throws if the
                // ink does not implement IEraseSensitive.
                _erasedInks.Add(ink);
                ((IEraseSensitive)ink).OnErasingStarted();
            }
        }

        public IList<IOperation> FinishEraseInks()
        {
            if (_finishEraseInks)
            {
                return new IOperation[0];
            }

            _finishEraseInks = true;

            var operations = new List<IOperation>();

            var addInks = new List<Ink>();
            // Each registered ink is replaced by the pieces it produces, notified, and taken off
            // the slide if it is still there.
            foreach (var erasedInk in _erasedInks)
            {
                var inks = ((ISplitErasableInk)erasedInk).CreateNewInkOnErased();
                CurrentSlide.Add(inks);
                addInks.AddRange(inks.Cast<Ink>());
                ((IEraseSensitive)erasedInk).OnErasingCompleted();
                if (CurrentSlide.Contains(erasedInk))
                {
                    CurrentSlide.Remove(erasedInk);
                }
            }

            // All additions and removals are wrapped into one combined operation; with no
            // registered inks the list stays empty.
            if (_erasedInks.Any())
            {
                operations.Add(new ElementCombinationOperation(CurrentSlide,
                    new AddElementsOperation(CurrentSlide, addInks), new RemoveElementsOperation(CurrentSlide, _erasedInks)));
            }

            return operations;
        }
    }
}
