/*
 * Read-only list of per-point details that its own Add methods can still grow, since they write to
 * the wrapped list through Items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    public class StrokePointCollection : ReadOnlyCollection<StrokePointDetails>
    {
        public StrokePointCollection() : base(new List<StrokePointDetails>())
        {
        }

        public void Add(StylusPoint point)
        {
            // Each stylus point is wrapped in a new StrokePointDetails.
            Items.Add(new StrokePointDetails(point));
        }

        internal void Add(StrokePointDetails point)
        {
            Items.Add(point);
        }
    }
}
