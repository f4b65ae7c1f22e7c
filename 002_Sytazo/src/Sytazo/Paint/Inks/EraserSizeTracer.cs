/*
 * Forwards eraser-size messages to the slide's tracer, dropping any that arrive within 100 seconds
 * of the last one sent.
 */
#region

using System;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;

#endregion

namespace Sytazo.Paint.Inks
{
    internal static class EraserSizeTracer
    {
        static DateTime LastUploadTime { get; set; }

        public static void Trace(Slide slide, string message)
        {
            var now = DateTime.Now;

            if ((now - LastUploadTime).TotalSeconds <= 100)
                return;

            // The timestamp updates even when no tracer is configured.
            LastUploadTime = now;

            var traceSetting = slide.GetSettings<TraceSettings>();
            traceSetting.Tracer?.Trace("EraserSize", message);
        }
    }
}
