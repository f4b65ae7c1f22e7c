/*
 * Carries one stroke's state from Down to collection: the device id, the drawing attributes and
 * brush captured at Down, the start and latest timestamps, the Up and lost-capture flags, and the
 * InkRenderInfo it draws into. DynamicRenderer uses IsTimestampAfter to decide which Move packets
 * to keep.
 */
using System;
using System.Windows.Ink;
using System.Windows.Media;
using Sytazo.Internal.Ink;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks
{
    public partial class DynamicRenderer
    {
        /// <summary>
        /// 记录当前笔迹信息笔墨类
        /// </summary>
        public class StrokeInfo 
        {
            public StrokeInfo(int stylusDeviceId, [NotNull] DrawingAttributes drawingAttributes,
                [NotNull] SolidColorBrush fillSolidColorBrush, int startTime, [NotNull] InkRenderInfo inkRenderInfo)
            {
                if (drawingAttributes == null) throw new ArgumentNullException(nameof(drawingAttributes));
                if (fillSolidColorBrush == null) throw new ArgumentNullException(nameof(fillSolidColorBrush));
                if (inkRenderInfo == null) throw new ArgumentNullException(nameof(inkRenderInfo));


                StylusDeviceId = stylusDeviceId;
                DrawingAttributes = drawingAttributes;
                FillSolidColorBrush = fillSolidColorBrush;

                StartTime = startTime;
                // Starting LastTime equal to StartTime puts IsTimestampAfter in its non-wrapped
                // branch.
                LastTime = startTime;
                StrokeNodeIterator = new StrokeNodeIterator(drawingAttributes);

                InkRenderInfo = inkRenderInfo;
            }

            public bool SeenUp { get; set; }

            public bool LostCapture { get; set; }

            public int StylusDeviceId { get; }

            [NotNull] public DrawingAttributes DrawingAttributes { get; }

            [NotNull] public SolidColorBrush FillSolidColorBrush { get; }

            public int StartTime { get; }

            /// <summary>
            /// Updated by DynamicRenderer on each accepted Move and on Up.
            /// </summary>
            public int LastTime { get; set; }

            internal StrokeNodeIterator StrokeNodeIterator { get; set; }

            [NotNull] public InkRenderInfo InkRenderInfo { get; }

            /// <summary>
            /// Accepts only packets that are not older than the last one, allowing for the int
            /// timestamp passing int.MaxValue and turning negative; after Up it always returns
            /// false.
            /// </summary>
            public bool IsTimestampAfter(int timestamp)
            {
                if (!SeenUp)
                {
                    if (LastTime >= StartTime)
                    {
                        if (timestamp >= LastTime)
                        {
                            return true;
                        }
                        else
                        {
                            // A positive LastTime followed by a negative timestamp counts as a
                            // sign flip of the counter: with LastTime = int.MaxValue - 5 and
                            // timestamp -3 the result is true.
                            if(LastTime > 0 && timestamp < 0)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Once LastTime is below StartTime the counter has flipped, so only values
                        // from LastTime up to StartTime pass: with Start 100 and Last -3, 10 is
                        // accepted and 150 is rejected.
                        if (timestamp >= LastTime && timestamp <= StartTime)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
    }
}
