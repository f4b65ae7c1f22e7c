/*
 * Erases ink on one slide by hit-testing its strokes. OnErasingStarted gathers the slide's
 * erasable Ink elements and pools the strokes of their temporary containers into one
 * StrokeCollection. Each section then builds an incremental hit tester over that pool, and
 * EraseCore feeds it points. Every hit swaps the struck stroke for its point-erase remainder, both
 * in the pool and in the owning ink's container, and records that ink. OnErasingCompleted replaces
 * the recorded inks with the elements they create, raises the events and returns an undo
 * operation. Calls run started, then section started, EraseCore and section completed, then
 * completed or canceled.
 */
using Sytazo.Documents;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Operations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Ink;


namespace Sytazo.Paint.Inks {
	/// <summary>
	/// 实现基于笔迹的橡皮擦
	/// </summary>
	public class InkEraserHandler : EraserHandler {
		public InkEraserHandler(Slide currentSlide) {
			this._currentSlide = currentSlide;
		}

		public override string SlideId => this._currentSlide?.Id;

		/// <summary>
		/// 被擦除的笔迹
		/// </summary>
		private List<Ink> AllRemovedInks { get; set; } = new List<Ink>();

		/// <summary>
		/// 被擦除的笔迹
		/// </summary>
		public List<Ink> DeleteInks => this.AllRemovedInks;


		/// <summary>
		/// 擦除<see cref="Slide"/>
		/// </summary>
		private readonly Slide _currentSlide;

		/// <summary>
		/// 所有的笔迹
		/// </summary>
		private List<IErasableInk> Inks { get; set; }

		/// <summary>
		/// 碰撞器
		/// </summary>
		private IncrementalStrokeHitTester _hitTester;

		#region OnErasingXXX handler

		public override void OnErasingStarted() {
			// Only Ink elements whose IsErasable is true take part; this list is what OnStrokeHit
			// searches to find a hit stroke's owner.
			this.Inks = this._currentSlide.Elements.OfType<Ink>()
			   .Cast<IErasableInk>().Where(temp => temp.IsErasable).ToList();

			foreach (var ink in this.Inks) {
				ink.OnErasingStarted();
			}

			this._strokes = new StrokeCollection();

			// Distinct keeps a container shared by several inks from having its strokes added to
			// the pool twice.
			foreach (StrokeCollection tempInkContainer in this.Inks.Select(temp => temp.TempInkContainer).Distinct()) {
				this._strokes.Add(tempInkContainer);
			}
		}

		public override IOperation OnErasingCompleted() {
			this.OnPreviewErasingCompleted();

			//笔迹被擦除后生成的对象
			var newInks = new List<Element>();

			#region 撤销和重做操作

			// OnStrokeHit records an ink once per hit, so duplicates are dropped first; three hits
			// on one ink leave one entry and one set of replacements.
			this.AllRemovedInks = this.AllRemovedInks.Distinct().ToList();
			foreach (IErasableInk erasableInk in this.AllRemovedInks) {
				newInks.AddRange(erasableInk.CreateNewInkOnErased());
			}

			// Replacements are added before the originals are removed, and the Contains check
			// skips any recorded ink no longer on the slide.
			this._currentSlide.Add(newInks);

			foreach (Ink item in this.AllRemovedInks) {
				if (this._currentSlide.Contains(item)) {
					this._currentSlide.Remove(item);
				}
			}

			if (this.CanActivateEventHelper) {
				EraseEventHelper.OnEraseComplete(this, new EraseCompleteEventArgs {
					CurrentEraser = this,
					DeleteInks = this.AllRemovedInks.Cast<Element>().ToList(),
					NewInks = newInks,
					CurrentSlideId = this._currentSlide?.Id,
					AttachedSlide = this._currentSlide
				});
			}

			this._currentSlide.RaiseEvent(new InkErasingCompleteRoutedEventArgs
				 (InkErasingEvents.InkErasingCompleteEvent,
					 this._currentSlide,
				 this,
				 this.AllRemovedInks.Cast<Element>().ToList(),
					 newInks));

			// Every collected ink, hit or not, is told erasing ended, and the list is then
			// emptied.
			foreach (IErasableInk erasableInk in this.Inks) {
				erasableInk.OnErasingCompleted();
			}

			this.Inks.Clear();

			// The combined add and remove operation lets undo restore the erased inks; null means
			// the gesture changed nothing.
			return this.AllRemovedInks.Any() || newInks.Any()
				  ? new ElementCombinationOperation(this._currentSlide, new AddElementsOperation(this._currentSlide, newInks),
					  new RemoveElementsOperation(this._currentSlide, this.AllRemovedInks.ToArray()))
				  : null;

			#endregion
		}

		/// <summary>
		/// Inks are told erasing ended as on completion, but the slide is left untouched and the
		/// recorded hits are discarded.
		/// </summary>
		public override void OnErasingCanceled() {
			InkTracer.LogTracer.Debug(" Cancel erase.", "[InkEraserHandler]");
			foreach (IErasableInk erasableInk in this.Inks) {
				erasableInk.OnErasingCompleted();
			}
			this.Inks.Clear();
			this.AllRemovedInks.Clear();

			this._currentSlide.RaiseEvent(new InkErasingCanceledRoutedEventArgs
				  (InkErasingEvents.InkErasingCanceledEvent,
					  this._currentSlide,
				  this));
		}

		/// <summary>
		/// A fresh hit tester per section uses the current EraserSize as a rectangle; event
		/// coordinates are scaled by 1000 and truncated, so a width of 12.3456 is sent as 12345.
		/// </summary>
		public override void OnErasingSectionStarted(Point point) {
			this._hitTester = this._strokes.GetIncrementalStrokeHitTester(
						   new RectangleStylusShape(this.EraserSize.Width, this.EraserSize.Height));
			this._hitTester.StrokeHit += this.OnStrokeHit;
			if (this.CanActivateEventHelper) {
				EraseEventHelper.OnEraseStart(this, new EraseStartEventArgs {
					CurrentEraser = this,
					Width = (int)(this.EraserSize.Width * 1000),
					Height = (int)(this.EraserSize.Height * 1000),
					AttachedSlide = this._currentSlide,
					X = (int)(point.X * 1000),
					Y = (int)(point.Y * 1000)
				});
			}

			this._currentSlide.RaiseEvent(new InkErasingStartedRoutedEventArgs
				   (InkErasingEvents.InkErasingStartedEvent,
					   this._currentSlide,
				   this));
		}

		public override void OnErasingSectionCompleted() {
			// Unsubscribing before EndHitTesting keeps a finished section from reporting further
			// hits.
			this._hitTester.StrokeHit -= this.OnStrokeHit;
			this._hitTester.EndHitTesting();
		}

		public override void EraseCore(IList<Point> points) {
			this._hitTester.AddPoints(points);

			// Only the last point of a batch is reported, and an empty batch raises no running
			// event.
			if (this.CanActivateEventHelper && points.Any()) {
				Point point = points.Last();
				EraseEventHelper.OnEraseRunning(this, new EraseRunningEventArgs {
					CurrentEraser = this,
					X = (int)(point.X * 1000),
					Y = (int)(point.Y * 1000),
					Width = (int)(this.EraserSize.Width * 1000),
					Height = (int)(this.EraserSize.Height * 1000),
					AttachedSlide = this._currentSlide
				});
			}
		}

		private void OnStrokeHit(object sender, StrokeHitEventArgs e) {
			// An ink is first matched by its InnerStroke; after an earlier hit its pieces live
			// only in TempInkContainer, so that is searched next.
			IErasableInk ink = this.Inks.FirstOrDefault(temp => temp.InnerStroke == e.HitStroke);
			if (ink == null) {
				ink = this.Inks.FirstOrDefault(temp => temp.TempInkContainer.Any(t => t == e.HitStroke));

				if (ink == null) {
					throw new ArgumentException("擦除的笔迹没有在当前Slide");
				}
			}

			//此处处理橡皮檫除时Slide结构的变化，流程不建议改动
			StrokeCollection indivisibleStrokes = e.GetPointEraseResults();
			// The remainder replaces the hit stroke in the pool so later points test what is left,
			// and in the ink's own container so its redraw shows it.
			this._strokes.Add(indivisibleStrokes);
			this._strokes.Remove(e.HitStroke);
			ink.TempInkContainer.Add(indivisibleStrokes);
			ink.TempInkContainer.Remove(e.HitStroke);

			((Ink)ink).InvalidateVisual();
			this.AllRemovedInks.Add((Ink)ink);

		}

		#endregion

		/// <summary>
		/// 当前<see cref="Slide"/>所有笔迹被橡皮擦时的轨迹集合
		/// </summary>
		private StrokeCollection _strokes;
	}
}
