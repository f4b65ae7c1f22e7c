/*
 * Undoable operations on a slide's elements: adding, removing, and a combination of operations
 * that undoes in reverse order.
 */
using System.Collections.Generic;
using System.Linq;
using Sytazo.Documents;

namespace Sytazo.Paint.Framework.Operations
{
    /// <summary>
    /// 作用于某个幻灯片上元素的操作。
    /// </summary>
    public abstract class ElementOperation : IOperation
    {
        /// <summary>
        /// 创建作用于 <paramref name="slide"/> 的操作。
        /// </summary>
        protected ElementOperation(Slide slide)
        {
            Slide = slide;
        }

        /// <summary>
        /// 操作所在的幻灯片。
        /// </summary>
        protected Slide Slide { get; }

        /// <inheritdoc />
        public void Undo() => OnUndo();

        /// <inheritdoc />
        public void Redo() => OnRedo();

        /// <summary>
        /// 撤销此操作。
        /// </summary>
        protected abstract void OnUndo();

        /// <summary>
        /// 重做此操作。
        /// </summary>
        protected abstract void OnRedo();
    }

    /// <summary>
    /// 添加元素的操作：撤销时移除，重做时再次添加。
    /// </summary>
    public class AddElementsOperation : ElementOperation
    {
        private readonly Element[] _elements;

        /// <summary>
        /// 记录添加到 <paramref name="slide"/> 的元素。
        /// </summary>
        public AddElementsOperation(Slide slide, params Element[] elements) : base(slide)
        {
            _elements = elements;
        }

        /// <summary>
        /// 记录添加到 <paramref name="slide"/> 的元素。
        /// </summary>
        public AddElementsOperation(Slide slide, IEnumerable<Element> elements) : this(slide, elements.ToArray())
        {
        }

        /// <inheritdoc />
        protected override void OnUndo()
        {
            foreach (var element in _elements)
            {
                Slide.Remove(element);
            }
        }

        /// <inheritdoc />
        protected override void OnRedo() => Slide.Add(_elements);
    }

    /// <summary>
    /// 移除元素的操作：撤销时加回，重做时再次移除。
    /// </summary>
    public class RemoveElementsOperation : ElementOperation
    {
        private readonly Element[] _elements;

        /// <summary>
        /// 记录从 <paramref name="slide"/> 移除的元素。
        /// </summary>
        public RemoveElementsOperation(Slide slide, params Element[] elements) : base(slide)
        {
            _elements = elements;
        }

        /// <inheritdoc />
        protected override void OnUndo() => Slide.Add(_elements);

        /// <inheritdoc />
        protected override void OnRedo()
        {
            foreach (var element in _elements)
            {
                Slide.Remove(element);
            }
        }
    }

    /// <summary>
    /// 由多个操作组成的一步操作：按顺序重做，按相反顺序撤销。
    /// </summary>
    public class ElementCombinationOperation : ElementOperation
    {
        private readonly IOperation[] _operations;

        /// <summary>
        /// 组合多个操作。
        /// </summary>
        public ElementCombinationOperation(Slide slide, params IOperation[] operations) : base(slide)
        {
            _operations = operations;
        }

        /// <summary>
        /// 组合多个操作。
        /// </summary>
        public ElementCombinationOperation(Slide slide, IEnumerable<IOperation> operations)
            : this(slide, operations.ToArray())
        {
        }

        /// <inheritdoc />
        protected override void OnUndo()
        {
            for (var i = _operations.Length - 1; i >= 0; i--)
            {
                _operations[i].Undo();
            }
        }

        /// <inheritdoc />
        protected override void OnRedo()
        {
            foreach (var operation in _operations)
            {
                operation.Redo();
            }
        }
    }
}
