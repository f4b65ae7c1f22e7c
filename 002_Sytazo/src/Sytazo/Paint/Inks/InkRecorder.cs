/*
 * Immutable record tying a stroke element to its creation time and the id of the device that drew
 * it.
 */
using System;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    internal class InkRecorder
    {
        public InkRecorder(Element ink, DateTime creationTime, int deviceId)
        {
            Ink = ink;
            CreationTime = creationTime;
            DeviceId = deviceId;
        }

        public Element Ink { get; }

        public int DeviceId { get; }

        public DateTime CreationTime { get; }
    }
}
