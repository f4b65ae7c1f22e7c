/*
 * Erases through an EraserMask. Each section creates a mask over the slide, EraseCore moves its
 * texture to every point at EraserSize, and section completion turns the mask's result into slide
 * changes and undo operations. Split-erasable inks are replaced by the pieces they create; other
 * erased elements are removed only when their outline bounds fall below 0.01 in both width and
 * height. Operations from every section accumulate and OnErasingCompleted combines them, returning
 * null when there are none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Documents;

namespace Sytazo.Paint.Inks
{
	/// <summary>
	/// 实现基于遮罩的橡皮擦
	/// </summary>
	internal class MaskEraserHandler : EraserHandler
	{
		public MaskEraserHandler(Slide slide)
		{
			this._currentSlide = slide;
		}

		public override void OnErasingSectionStarted(Point point)
		{
			this._mask = new EraserMask(this._currentSlide);
		}

		public override void OnErasingSectionCompleted()
		{
			//添加Mask的擦除动作撤销重做
			var maskOperation = this._mask.CreateUndoRedo();
			// The mask may yield no operation, in which case nothing is recorded.
			if (maskOperation != default(ElementOperation))
			{
				this._operations.Add(maskOperation);
			}
			//分割笔迹的撤销重做
			IList<Element> erasedElementList = this._mask.GetErasedElementList();
			// Every erase-sensitive element is notified before any split ink is replaced.
			foreach (IEraseSensitive erasedItem in erasedElementList.OfType<IEraseSensitive>())
			{
				erasedItem.OnErasingCompleted();
			}

			var willRemovedElements = new List<Element>();
			var newInks = new List<Element>();
			foreach (var inkUnderErase in erasedElementList.OfType<ISplitErasableInk>())
			{
				var dividedInks = inkUnderErase.CreateNewInkOnErased().ToList();
				if (dividedInks.Any())
				{
					newInks.AddRange(dividedInks);
				}
				// A split ink is removed even when it yields no pieces.
				willRemovedElements.Add((Element)inkUnderErase);
			}

			var currentSlide = this._currentSlide;
			if (newInks.Any())
			{
				currentSlide.Add(newInks);
				var addElementsOperation = new AddElementsOperation(currentSlide, newInks);
				this._operations.Add(addElementsOperation);
			}

			// Except keeps split inks from being listed twice; a 0.005 by 0.2 outline survives
			// because its height is not below 0.01.
			willRemovedElements.AddRange(erasedElementList.Except(willRemovedElements)
				.Where(temp =>
				  {
					  Rect rect = temp.Outline.GetExternalBounds(true);
					  return rect.Width < 0.01 && rect.Height < 0.01;
				  }));
			if (willRemovedElements.Any())
			{
				var removeElementsOperation = new RemoveElementsOperation(currentSlide, willRemovedElements);
				currentSlide.Remove(willRemovedElements);

				this._operations.Add(removeElementsOperation);
			}
		}

		public override void EraseCore(IList<Point> points)
		{
			foreach (Point point in points)
			{
				// The texture moves once per point, in order, so a batch of n points makes n
				// moves.
				this._mask.MoveTexture(point, this.EraserSize);
			}
		}

		public override IOperation OnErasingCompleted()
		{
			return this._operations.Any() ? new ElementCombinationOperation(this._currentSlide, this._operations) : null;
		}

		private readonly Slide _currentSlide;

		private EraserMask _mask;

		private readonly List<IOperation> _operations = new List<IOperation>();
	}
}
