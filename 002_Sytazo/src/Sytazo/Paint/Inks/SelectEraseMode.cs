/*
 * Tap-or-drag eraser built from two selection operations. SelectionEraseModeOperation removes the
 * tapped or dragged elements that pass ErasingFilter, which accepts inks only by default, and
 * records an undoable removal. Its drag events are forwarded to PointEraseEventHelper.
 * SelectionEraseModeEventOperation selects and removes nothing. Instead it raises a
 * selection-erase event for each tap, drag path or drag rectangle, carrying the slide and the hit
 * position or shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Documents;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
	public class SelectEraseMode : CompositeMode, IEraserMode
	{
		readonly SelectionEraseModeOperation _erasingMode;
		public SelectEraseMode()
		{
			_erasingMode = new SelectionEraseModeOperation
			{
				ErasingFilter = OnlyInkCanBeErased,
			};
			// The erasing operation's drag lifecycle is reported through the static handlers of
			// PointEraseEventHelper.
			_erasingMode.DragCancelEvent += PointEraseEventHelper.OnPointEraseCanceled;
			_erasingMode.DragStartedEvent += PointEraseEventHelper.OnPointEraseStarted;
			_erasingMode.DragDeltaEvent += PointEraseEventHelper.OnPointErasing;
			_erasingMode.DragCompletedEvent += PointEraseEventHelper.OnPointEraseCompleted;
			ModeOperations.Add(_erasingMode);
			ModeOperations.Add(new SelectionEraseModeEventOperation());
		}

		/// <summary>
		/// 需要擦除的橡皮过滤器
		/// </summary>
		public Predicate<Element> ErasingFilter
		{
			// Passes straight through to the erasing operation's filter; assigning null lets
			// CanErase accept every element.
			get { return _erasingMode.ErasingFilter; }
			set { _erasingMode.ErasingFilter = value; }
		}
		static bool OnlyInkCanBeErased(Element element)
		{
			return element is Ink;
		}
	}

	/// <summary>
	/// 这是为局域网橡皮擦操作订阅事件用的.由于使用方式特殊,不建议参考使用,除非你知道自己在做什么
	/// </summary>
	internal sealed class SelectionEraseModeEventOperation : SelectionForBoardModeOperationBase
	{
		protected override void Tapped(Point position, DeviceType deviceType)
		{
			base.Tapped(position, deviceType);
			// Calls the base first, then reports the tap as a point-type erase with its position
			// and device type.
			EraseEventHelper.OnSelectionEraseInvoked(this, new SelectionEraseEventArgs(SelectionEraseEventArgs.SelectionEraseType.Point)
			{
				AttachedSlide = CurrentSlide,
				TappedPosition = position,
				DeviceType = deviceType
			});
		}

		protected override void DragSelected(System.Windows.Media.Geometry containedGeometry)
		{
			base.DragSelected(containedGeometry);
			EraseEventHelper.OnSelectionEraseInvoked(this, new SelectionEraseEventArgs(SelectionEraseEventArgs.SelectionEraseType.Path)
			{
				AttachedSlide = CurrentSlide,
				ContainedGeometry = containedGeometry
			});
		}

		protected override void DragSelected(Rect containedBounds)
		{
			base.DragSelected(containedBounds);
			EraseEventHelper.OnSelectionEraseInvoked(this, new SelectionEraseEventArgs(SelectionEraseEventArgs.SelectionEraseType.Rect)
			{
				AttachedSlide = CurrentSlide,
				ContainedBounds = containedBounds
			});
		}

		/// <summary>
		/// These empty overrides keep this operation from selecting or removing anything; it only
		/// reports.
		/// </summary>
		protected override void ClearSelection()
		{

		}

		protected override void TapSelect(Element element)
		{

		}

		protected override void DragSelect(ICollection<Element> elements)
		{

		}
	}

	public sealed class SelectionEraseModeOperation : SelectionForBoardModeOperationBase
	{
		[CanBeNull]
		public Predicate<Element> ErasingFilter { get; set; }

		protected override void ClearSelection()
		{
			//不选中
		}

		protected override void TapSelect(Element element)
		{
			// Elements the filter rejects are skipped without any undo entry.
			if (!CanErase(element))
			{
				return;
			}
			var operation = new RemoveElementsOperation(CurrentSlide, element);
			CurrentSlide.GetUndoRedoProvider().Insert(operation);
			CurrentSlide.Remove(element);
		}

		protected override void DragSelect(ICollection<Element> elements)
		{
			// Filters and copies to an array; an ink and a shape under the default filter leave
			// just the ink, and if nothing passes no undo entry is created.
			elements = (from elem in elements
						where CanErase(elem)
						select elem).ToArray();
			if (!elements.Any())
			{
				return;
			}
			var operation = new RemoveElementsOperation(CurrentSlide, elements);
			CurrentSlide.GetUndoRedoProvider().Insert(operation);
			CurrentSlide.Remove(elements);
		}
		private bool CanErase(Element element)
		{
			var filter = ErasingFilter;
			// A null filter means any element may be erased.
			return filter == null || filter(element);
		}
	}
}
