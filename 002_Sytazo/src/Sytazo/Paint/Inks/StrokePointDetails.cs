/*
 * Records one pen point's position and pressure together with a timestamp. Points built from a
 * StylusPoint store only Environment.TickCount; they compute the wall-clock time on first read and
 * then cache it.
 */
using System;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    public class StrokePointDetails
    {
        private DateTime _time;

        public StrokePointDetails(StylusPoint point)
        {
            this.X                   = point.X;
            this.Y                   = point.Y;
            this.PressureFactor      = point.PressureFactor;
            this.EnvironmentTickCount = Environment.TickCount;
        }

        public StrokePointDetails(double x, double y, float pressureFactor, DateTime time)
        {
            this.X             = x;
            this.Y             = y;
            this.PressureFactor = pressureFactor;
            this._time          = time;
        }

        public double X { get; }
        public double Y { get; }
        public float PressureFactor { get; }
        public DateTime Time
        {
            get
            {
                if (this._time == default)
                {
                    var tick = Environment.TickCount;
                    var now  = DateTime.Now;
                    // The ticks elapsed since creation are taken off the current time; a point
                    // created at tick 1000 and read at tick 1500 at 10:00:00.500 gives
                    // 10:00:00.000.
                    var elapsed = tick - this.EnvironmentTickCount;
                    this._time = now.AddMilliseconds(-1 * elapsed);
                }

                return this._time;
            }
        }

        public int EnvironmentTickCount { get; }

        public override string ToString()
        {
            // hh formats the hour on the 12-hour clock.
            return $"x={this.X:0.00},y={this.Y:0.00},time={this.Time:hh:mm:ss}";
        }
    }
}
