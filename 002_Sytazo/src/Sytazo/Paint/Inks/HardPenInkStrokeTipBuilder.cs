/*
 * Builds a hard-pen stroke in fixed segments. Points collect in a queue, and each time 16 are
 * waiting the oldest 8, plus the next one as an overlapping joint, are returned as a finished
 * segment. The points still queued form the stroke tip, which StrokeTipCollection exposes for
 * redrawing. Example: after p1..p16 are queued, adding p17 returns p1..p9 and leaves p9..p17
 * queued; the next segment comes out when p25 is added.
 */
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    public partial class DynamicRenderer
    {
        /// <summary>
        /// 硬笔风格的笔迹风格生成器
        /// </summary>
        public class HardPenInkStrokeTipBuilder : InkStrokeTipBuilder
        {
            private StylusPointQueue _stylusPointQueue = null;

            private StylusPointCollection _stylusPointCollection = null;

            public override StylusPointCollection AddPoint(StylusPoint stylusPoint)
            {

                if (_stylusPointQueue == null)
                {
                    // The first point only creates the queue, so the first call always returns
                    // null.
                    _stylusPointQueue = new StylusPointQueue(18);
                    _stylusPointQueue.Enqueue(stylusPoint);
                    return null;
                }

                StylusPointCollection stylusPointCollection = null;

                // Exactly 16 triggers a segment; after emitting, the queue holds 9 points, so
                // another 7 points are needed before the next one.
                if (_stylusPointQueue.Count == 16)
                {
                    stylusPointCollection = new StylusPointCollection(stylusPoint.Description);

                    for (int i = 0; i < 8; i++)
                    {
                        stylusPointCollection.Add(_stylusPointQueue.Dequeue());
                    }

                    // Reads the new head without dequeuing it, so it ends this segment and also
                    // begins the next, keeping the segments joined.
                    stylusPointCollection.Add(_stylusPointQueue[0]);
                }

                _stylusPointQueue.Enqueue(stylusPoint);
                return stylusPointCollection;
            }

            public override StylusPointCollection StrokeTipCollection
            {
                get
                {
                    if (_stylusPointQueue == null || _stylusPointQueue.Count == 0)
                        return null;

                    // One collection is created per builder and refilled on each read, so callers
                    // get the same instance back every time.
                    if (_stylusPointCollection == null)
                        _stylusPointCollection = new StylusPointCollection(_stylusPointQueue[0].Description, 18);

                    _stylusPointQueue.CopyToStylusPointCollection(_stylusPointCollection);

                    return _stylusPointCollection;
                }
            }


            public override void Redraw()
            {
                // Skips drawing until at least one point exists, since StrokeTipCollection would
                // be null.
                if (_stylusPointQueue == null || _stylusPointQueue.Count == 0)
                    return;

                base.Redraw();
            }
        }
    }
}
