/*
 * An action run once on the creating thread's dispatcher after a delay, which can be stopped and
 * started again.
 */
using System;
using System.Windows.Threading;

namespace Sytazo.Windows.Threading
{
    /// <summary>
    /// Runs an action once, after a delay, on the dispatcher of the thread that created it.
    /// </summary>
    public class DispatcherTask
    {
        private readonly DispatcherTimer _timer;
        private readonly Action _action;

        /// <summary>
        /// Creates a task that runs <paramref name="action"/> <paramref name="milliseconds"/> after it is
        /// started.
        /// </summary>
        public DispatcherTask(double milliseconds, Action action)
        {
            _action = action;
            _timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher.CurrentDispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(milliseconds)
            };
            _timer.Tick += OnTick;
        }

        /// <summary>
        /// Creates a task and starts its delay.
        /// </summary>
        public static DispatcherTask Start(double milliseconds, Action action)
        {
            var task = new DispatcherTask(milliseconds, action);
            task.Restart();
            return task;
        }

        /// <summary>
        /// Cancels the pending run.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Cancels the pending run and starts the delay again.
        /// </summary>
        public void Restart()
        {
            _timer.Stop();
            _timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            _action();
        }
    }
}
