/*
 * The exception the dynamic renderer raises on the application's dispatcher when one of its stylus
 * plug-in callbacks fails on the pen thread; the original failure is its inner exception.
 */
using System;

namespace Sytazo.Paint.Inks
{
    internal class DynamicRendererUnhandledException : Exception
    {
        public DynamicRendererUnhandledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
