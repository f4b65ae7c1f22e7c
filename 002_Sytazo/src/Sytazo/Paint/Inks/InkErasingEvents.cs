/*
 * Registers three bubbling routed events, owned by Board, for the start, completion and
 * cancellation of ink erasing, and defines their argument types. All three argument types derive
 * from InkErasingRoutedEventArgs, which carries the slide and the eraser; the completion arguments
 * also carry the deleted and the newly created elements. The static Add helpers attach typed
 * handlers to any UIElement. InkEraserHandler raises these events on its slide.
 */
using Sytazo.Paint.Framework;
using System;
using System.Windows;


namespace Sytazo.Paint.Inks {
	 /// <summary>
	 /// Cancellation carries no data beyond the slide and eraser; the overload taking a source
	 /// passes it on to the base constructor.
	 /// </summary>
	 public class InkErasingCanceledRoutedEventArgs : InkErasingRoutedEventArgs {
		  public InkErasingCanceledRoutedEventArgs(RoutedEvent routedEvent, Slide attachedSlide,
				EraserHandler currentEraser)
			 : base(routedEvent, attachedSlide, currentEraser) {
		  }

		  public InkErasingCanceledRoutedEventArgs(RoutedEvent routedEvent, object source, Slide attachedSlide,
				EraserHandler currentEraser)
			 : base(routedEvent, source, attachedSlide, currentEraser) {
		  }
	 }

	 /// <summary>
	 /// The lists are stored as passed; InkEraserHandler builds the deleted list with ToList, while
	 /// the new list is the same one it added to the slide.
	 /// </summary>
	 public class InkErasingCompleteRoutedEventArgs : InkErasingRoutedEventArgs {
		  public InkErasingCompleteRoutedEventArgs(RoutedEvent routedEvent, Slide attachedSlide,
				EraserHandler currentEraser,
				System.Collections.Generic.IReadOnlyList<Element> deleteInks,
				System.Collections.Generic.IReadOnlyList<Element> newInks)
			 : base(routedEvent, attachedSlide, currentEraser) {
				  DeleteInks = deleteInks;
				  NewInks = newInks;
		  }

		  public InkErasingCompleteRoutedEventArgs(RoutedEvent routedEvent, object source, Slide attachedSlide,
				EraserHandler currentEraser,
				System.Collections.Generic.IReadOnlyList<Element> deleteInks,
				System.Collections.Generic.IReadOnlyList<Element> newInks)
			 : base(routedEvent, source, attachedSlide, currentEraser) {
				  DeleteInks = deleteInks;
				  NewInks = newInks;
		  }

		  public System.Collections.Generic.IReadOnlyList<Element> DeleteInks { get; }
		  public System.Collections.Generic.IReadOnlyList<Element> NewInks { get; }
	 }

	 public static class InkErasingEvents {
		  /// <summary>
		  /// Each event is registered once when the class is initialized; WPF rejects a second
		  /// registration of the same name for the same owner type.
		  /// </summary>
		  public static readonly RoutedEvent InkErasingCompleteEvent = EventManager.RegisterRoutedEvent(
				"InkErasingComplete",
				RoutingStrategy.Bubble,
				typeof(EventHandler<InkErasingCompleteRoutedEventArgs>),
				typeof(Board));

		  public static readonly RoutedEvent InkErasingCanceledEvent = EventManager.RegisterRoutedEvent(
				"InkErasingCanceled",
				RoutingStrategy.Bubble,
				typeof(EventHandler<InkErasingCanceledRoutedEventArgs>),
				typeof(Board));

		  public static readonly RoutedEvent InkErasingStartedEvent = EventManager.RegisterRoutedEvent(
				"InkErasingStarted",
				RoutingStrategy.Bubble,
				typeof(EventHandler<InkErasingStartedRoutedEventArgs>),
				typeof(Board));

		  /// <summary>
		  /// AddHandler is called without handledEventsToo, so these handlers are skipped once an
		  /// earlier handler on the route marks the event handled.
		  /// </summary>
		  public static void AddInkErasingStartedHandler(UIElement element,
				EventHandler<InkErasingStartedRoutedEventArgs> handler) {
				  element.AddHandler(InkErasingStartedEvent, handler);
		  }

		  public static void AddInkErasingCompletedHandler(UIElement element,
				EventHandler<InkErasingCompleteRoutedEventArgs> handler) {
				  element.AddHandler(InkErasingCompleteEvent, handler);
		  }

		  public static void AddInkErasingCanceledHandler(UIElement element,
				EventHandler<InkErasingCanceledRoutedEventArgs> handler) {
				  element.AddHandler(InkErasingCanceledEvent, handler);
		  }
	 }

	 /// <summary>
	 /// Both constructors store the slide and eraser in get-only properties, so they cannot change
	 /// while the event bubbles.
	 /// </summary>
	 public class InkErasingRoutedEventArgs : ErasingRoutedEventArgs {
		  public InkErasingRoutedEventArgs(RoutedEvent routedEvent, Slide attachedSlide, EraserHandler currentEraser)
						: base(routedEvent) {
				AttachedSlide = attachedSlide;
				CurrentEraser = currentEraser;
		  }

		  public InkErasingRoutedEventArgs(RoutedEvent routedEvent, object source, Slide attachedSlide,
				EraserHandler currentEraser)
						: base(routedEvent, source) {
				AttachedSlide = attachedSlide;
				CurrentEraser = currentEraser;
		  }

		  public Slide AttachedSlide { get; }
		  public EraserHandler CurrentEraser { get; }
	 }

	 /// <summary>
	 /// Start arguments add nothing to the base; they are raised when each erasing section begins.
	 /// </summary>
	 public class InkErasingStartedRoutedEventArgs : InkErasingRoutedEventArgs {
		  public InkErasingStartedRoutedEventArgs(RoutedEvent routedEvent, Slide attachedSlide,
				EraserHandler currentEraser)
			 : base(routedEvent, attachedSlide, currentEraser) {
		  }

		  public InkErasingStartedRoutedEventArgs(RoutedEvent routedEvent, object source, Slide attachedSlide,
				EraserHandler currentEraser)
			 : base(routedEvent, source, attachedSlide, currentEraser) {
		  }
	 }
}
