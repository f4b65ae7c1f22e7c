/*
 * Argument classes for the routed erasing events, one per phase, all deriving from
 * ErasingRoutedEventArgs, which only forwards to RoutedEventArgs. They carry no extra data, so a
 * handler learns the phase from the concrete type or from RoutedEvent.
 */
using System.Windows;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// With the one-argument constructor, WPF fills Source with the raising element when the event
    /// is raised; the two-argument form sets Source up front.
    /// </summary>
    public class ErasingRoutedEventArgs : RoutedEventArgs
    {
        public ErasingRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ErasingRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    /// <summary>
    /// Intended to be raised with ErasingEvents.ErasingStartingEvent, whose handlers are declared
    /// for this exact type; the other phase classes pair with their events in the same way.
    /// </summary>
    public class ErasingStartingRoutedEventArgs : ErasingRoutedEventArgs
    {
        public ErasingStartingRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ErasingStartingRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public class ErasingStartedRoutedEventArgs : ErasingRoutedEventArgs
    {
        public ErasingStartedRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ErasingStartedRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public class ErasingCompletedRoutedEventArgs : ErasingRoutedEventArgs
    {
        public ErasingCompletedRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ErasingCompletedRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public class ErasingCanceledRoutedEventArgs : ErasingRoutedEventArgs
    {
        public ErasingCanceledRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ErasingCanceledRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
