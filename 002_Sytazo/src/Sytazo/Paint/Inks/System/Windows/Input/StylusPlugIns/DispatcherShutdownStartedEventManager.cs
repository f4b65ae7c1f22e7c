/*
 * Delivers a Dispatcher's ShutdownStarted event to listeners through WPF's weak-event pattern, so
 * the dispatcher does not keep a listener registered here alive. AddListener goes through
 * CurrentManager, which creates the single manager instance on first use and registers it with
 * WeakEventManager. StartListening and StopListening attach and detach one handler per source, and
 * OnShutdownStarted passes each raise on to the listeners via DeliverEvent.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Threading;

namespace Sytazo.Paint.Inks.System.Windows.Input.StylusPlugIns
{
    sealed class DispatcherShutdownStartedEventManager : WeakEventManager
    {
        /// <summary>
        /// Private so that CurrentManager is the only place an instance is created.
        /// </summary>
        private DispatcherShutdownStartedEventManager()
        {
        }

        [SecurityCritical]
        public static void AddListener(Dispatcher source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        protected override void StartListening(Object source)
        {
            Dispatcher typedSource = (Dispatcher)source;
            typedSource.ShutdownStarted += new EventHandler(OnShutdownStarted);
        }

        protected override void StopListening(Object source)
        {
            Dispatcher typedSource = (Dispatcher)source;
            typedSource.ShutdownStarted -= new EventHandler(OnShutdownStarted);
        }

        private static DispatcherShutdownStartedEventManager CurrentManager
        {
            [SecurityCritical]
            get
            {
                Type managerType = typeof(DispatcherShutdownStartedEventManager);
                DispatcherShutdownStartedEventManager manager = (DispatcherShutdownStartedEventManager)GetCurrentManager(managerType);

                if (manager == null)
                {
                    manager = new DispatcherShutdownStartedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

        void OnShutdownStarted(object sender, EventArgs args)
        {
            DeliverEvent(sender, args);
        }
    }
}
