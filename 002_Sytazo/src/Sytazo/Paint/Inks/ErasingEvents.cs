/*
 * Registers four bubbling WPF routed events for the erase life cycle on a Board (starting,
 * started, completed, canceled). Each has an Add helper so that any UIElement on the route can
 * listen.
 */
using System;
using System.Windows;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    [PublicAPI]
    public static class ErasingEvents
    {
        /// <summary>
        /// Registration runs once in the static initialiser; EventManager throws if the same name
        /// is registered twice for the owner type Board.
        /// </summary>
        public static readonly RoutedEvent ErasingStartingEvent = EventManager.RegisterRoutedEvent(
            "ErasingStarting", RoutingStrategy.Bubble, typeof(EventHandler<ErasingStartingRoutedEventArgs>), typeof(Board));

        /// <summary>
        /// The handler's type must match the registered EventHandler type or AddHandler throws;
        /// because routing bubbles, an ancestor of the board also receives the event unless an
        /// earlier handler marks it handled.
        /// </summary>
        public static void AddErasingStartingHandler(UIElement element, EventHandler<ErasingStartingRoutedEventArgs> handler)
        {
            element.AddHandler(ErasingStartingEvent, handler);
        }

        public static readonly RoutedEvent ErasingStartedEvent = EventManager.RegisterRoutedEvent(
            "ErasingStarted", RoutingStrategy.Bubble, typeof(EventHandler<ErasingStartedRoutedEventArgs>), typeof(Board));

        public static void AddErasingStartedHandler(UIElement element, EventHandler<ErasingStartedRoutedEventArgs> handler)
        {
            element.AddHandler(ErasingStartedEvent, handler);
        }

        public static readonly RoutedEvent ErasingCompletedEvent = EventManager.RegisterRoutedEvent(
            "ErasingCompleted", RoutingStrategy.Bubble, typeof(EventHandler<ErasingCompletedRoutedEventArgs>), typeof(Board));

        public static void AddErasingCompletedHandler(UIElement element, EventHandler<ErasingCompletedRoutedEventArgs> handler)
        {
            element.AddHandler(ErasingCompletedEvent, handler);
        }

        public static readonly RoutedEvent ErasingCanceledEvent = EventManager.RegisterRoutedEvent(
            "ErasingCanceled", RoutingStrategy.Bubble, typeof(EventHandler<ErasingCanceledRoutedEventArgs>), typeof(Board));

        public static void AddErasingCanceledHandler(UIElement element, EventHandler<ErasingCanceledRoutedEventArgs> handler)
        {
            element.AddHandler(ErasingCanceledEvent, handler);
        }
    }
}
