/*
 * Event data telling handlers whether an erase finished or was cancelled.
 */
using System;

namespace Sytazo.Paint.Inks
{
    public class ErasingCompletedEventArgs : EventArgs
    {
        public ErasingCompletedEventArgs(bool isCanceled)
        {
            IsCanceled = isCanceled;
        }

        public bool IsCanceled { get; private set; }
    }
}
