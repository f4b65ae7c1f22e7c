/*
 * Bundles one batch of points with the stroke it belongs to and the batch's timestamp.
 * DynamicRenderer creates one for each Down, Move and Up it acts on, and InkRenderer reads it. The
 * stroke and points must not be null; the timestamp is stored without checks.
 */
using System;
using System.Windows.Input;
using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks
{
    public partial class DynamicRenderer
    {
        /// <summary>
        /// 这个类记录了某 <see cref="StrokeInfo"/> 收集的一系列样本点的信息
        /// </summary>
        public class StylusPointCollectionInfo
        {
            public StylusPointCollectionInfo([NotNull] StrokeInfo strokeInfo,
                [NotNull] StylusPointCollection stylusPoints,
                int timestamp)
            {
                if (strokeInfo == null) throw new ArgumentNullException(nameof(strokeInfo));
                if (stylusPoints == null) throw new ArgumentNullException(nameof(stylusPoints));

                StrokeInfo = strokeInfo;
                StylusPoints = stylusPoints;
                Timestamp = timestamp;
            }

            [NotNull] public StrokeInfo StrokeInfo { get; }

            [NotNull] public StylusPointCollection StylusPoints { get; }

            public int Timestamp { get; }
            
        }
    }
}
