/*
 * Builds a filled outline for a pen stroke and draws it. RenderInk chooses a brush and whether to
 * debug, and BuildGeometry wraps the points, attributes and optional settings in an
 * InkStrokeNodeIterator. GetGeometry then walks the nodes through a three-slot window: the node
 * being processed, the current node and the next node. It drops nodes whose bounds sit inside a
 * neighbour's, and it writes outline figures into a StreamGeometry whenever size or heading
 * changes. The angle helpers track the heading in degrees between node positions, and the
 * StrokeRenderer helpers turn the collected point lists into figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Internal.Ink;

namespace Sytazo.Paint.Inks.PointToGeometry
{
    /// <summary>
    /// 笔画渲染器。
    /// </summary>
    public class InkStrokeRender
    {
        /// <summary>
        /// 初始化一个渲染笔画。
        /// </summary>
        public InkStrokeRender() { }

        /// <summary>
        /// 初始化一个渲染笔画。
        /// </summary>
        /// <param name="settings"></param>
        public InkStrokeRender(InkStrokeRenderSettings settings)
        {
            // Kept for the life of the renderer and handed to every node iterator; it stays null
            // when the parameterless constructor is used.
            InkStrokeRenderSettings = settings;
        }

        private InkStrokeRenderSettings InkStrokeRenderSettings { get; }

        /// <summary>
        /// 渲染墨迹。
        /// </summary>
        public void RenderInk(DrawingContext drawingContext,
                              StylusPointCollection stylusPoints,
                              DrawingAttributes drawingAttributes,
                              Brush brush = default,
                              bool? shouldDrawDebugRender = default)
        {
            // An explicit argument wins, then the settings flag, then false, so passing false
            // suppresses debug drawing even when the settings enable it.
            var isInDebugMode = shouldDrawDebugRender ?? InkStrokeRenderSettings?.IsInDebugMode ?? false;

            InkStrokeRenderDebugInfo? debugInfo = default;

            DrawingVisual debugDrawingVisual = null;
            DrawingContext debugDrawingContext = null;

            // Without a brush the fill is a solid brush in the attribute colour, and a new brush
            // is made on every call.
            brush ??= new SolidColorBrush(drawingAttributes.Color);

            if (isInDebugMode)
            {
                // The debug overlay is recorded into its own visual so it can be layered over the
                // ink after the fill.
                debugDrawingVisual = new DrawingVisual();
                debugDrawingContext = debugDrawingVisual.RenderOpen();
                debugInfo = new InkStrokeRenderDebugInfo(debugDrawingContext, 1);
            }

            var geometry = BuildGeometry(stylusPoints, drawingAttributes, debugInfo);
            // No pen is passed, so the outline is only filled and never stroked; the visible width
            // comes wholly from the node shapes.
            drawingContext.DrawGeometry(brush, default, geometry);
            
            if (isInDebugMode)
            {
                // The debug context must be closed before its Drawing holds the recorded content,
                // and drawing it after the fill puts the overlay on top.
                debugDrawingContext!.Close();
                drawingContext.DrawDrawing(debugDrawingVisual!.Drawing);
            }
        }

        /// <summary>
        /// 生成墨迹的几何。
        /// </summary>
        public Geometry BuildGeometry(StylusPointCollection stylusPoints,
                                     DrawingAttributes drawingAttributes,
                                     in InkStrokeRenderDebugInfo? debugInfo = default)
        {
            var iterator = new InkStrokeNodeIterator(stylusPoints,
                drawingAttributes,
                InkStrokeRenderSettings);
            // Without debug info the feedback size is 0 and showFeedback is false; HasValue alone
            // decides the flag.
            return GetGeometry(iterator,
                drawingAttributes,
                debugInfo?.DebugDrawingContext,
                debugInfo?.FeedbackSize ?? default,
                debugInfo.HasValue);
        }

        /// <summary>
        /// 根据点的集合和画笔属性生成墨迹的几何。
        /// </summary>
        public Geometry GetGeometry(InkStrokeNodeIterator iterator,
                                    DrawingAttributes drawingAttributes,
                                    DrawingContext debugDC = null,
                                    double feedbackSize = 0,
                                    bool showFeedback = false)
        {
            // Produces one StreamGeometry from the node sequence. The loop keeps up to three nodes
            // (nodeToProcess, current, next), each with cached bounds. At the end of a full pass
            // nodeToProcess is cleared, so the next pass shifts current into nodeToProcess and
            // next into current and fetches a new next. renderPointsAB and renderPointsDC collect
            // the two sides of the open outline until a flush writes them as a figure. An empty
            // iterator never enters the loop and yields an empty geometry.
            var result = new StreamGeometry();
            // Nonzero replaces the StreamGeometry default EvenOdd, under which the places where
            // separate figures (caps, stamped contours, outline pieces) overlap could be left as
            // holes.
            result.FillRule = FillRule.Nonzero;
            // Disposing the context when the method returns closes it and commits the written
            // figures into result.
            using var context = result.Open();

            var emptyRect = Rect.Empty;

            StrokeNode nodeToProcess = default;
            // invalidNode is never assigned, so it stays default, and assigning it below clears a
            // slot back to invalid.
            StrokeNode invalidNode = default;
            StrokeNode current = default;
            StrokeNode next = default;

            var previousRect = emptyRect;
            var currentRect = emptyRect;
            var nextRect = emptyRect;

            // Tolerance passed to FuzzyContains: 95 plus a quarter of the larger pen dimension,
            // capped just under 100. A 4-wide pen gives 96 and an 8-wide pen 97. Any pen 20 or
            // wider gives 99.99999, the same value the first node uses.
            double IntersectionProtectionFactor = 95d + Math.Min(4.99999,
                                                      Math.Max(
                                                          drawingAttributes.Height,
                                                          drawingAttributes.Width) /
                                                      20d *
                                                      5);
            // double.MinValue marks the heading as unknown; it is seeded from nodeToProcess to
            // current before the first delta and reset after a node merge.
            var angleBetweenPrevAndCurrent = double.MinValue;
            var isFirstNode = true;

            var renderPointsAB = new List<Point>();
            var renderPointsDC = new List<Point>();
            // Scratch list for one node's contour, cleared after each use and also handed to every
            // flush.
            var cPReservedCollection = new List<Point>(4);

            // Read once; i counts fetched nodes, and previousI is the second index passed to the
            // iterator with each fetch.
            var iteratorCount = iterator.Count;

            int i = 0, previousI = -1;
            while (i < iteratorCount)
            {
                // Fills the first slot. If the window already holds a current node, that node is
                // promoted; otherwise a fresh node is fetched and the pass restarts so that
                // current is filled next.
                if (!nodeToProcess.IsValid)
                {
                    if (current.IsValid)
                    {
                        nodeToProcess = current;
                        previousRect = currentRect;
                        // Clears current so the next block promotes next into it.
                        current = invalidNode;
                    }
                    else
                    {
                        nodeToProcess = iterator[i++, previousI++];
                        previousRect = nodeToProcess.GetBounds();
                        continue;
                    }
                }

                if (!current.IsValid)
                {
                    // An existing next node shifts into current; otherwise a new node is fetched
                    // and checked against the bounds of nodeToProcess.
                    if (next.IsValid)
                    {
                        current = next;
                        currentRect = nextRect;
                        next = invalidNode;
                    }
                    else
                    {
                        current = iterator[i++, previousI];
                        currentRect = current.GetBounds();

                        // The first node is always compared with the tolerance 99.99999, later
                        // nodes with IntersectionProtectionFactor.
                        var compareResult =
                            StrokeRenderer.FuzzyContains(currentRect,
                                previousRect,
                                isFirstNode ? 99.99999 : IntersectionProtectionFactor);
                        switch (compareResult)
                        {
                            // The bounds do not meet. The just-fetched node (index i − 1) is
                            // fetched again with nodeToProcess.Index − 1 as its second argument
                            // and becomes the new first slot. Its bounds are merged with the old
                            // ones, and current is cleared.
                            case StrokeRenderer.RectCompareResult.NoItersection:
                                nodeToProcess = iterator[i - 1, nodeToProcess.Index - 1];
                                previousRect = Rect.Union(currentRect, previousRect);
                                current = invalidNode;
                                previousI = i - 1;
                                continue;
                            // current lies inside the bounds of nodeToProcess and is dropped.
                            // previousI is left unchanged, so the following fetch is paired with
                            // the same index as before.
                            case StrokeRenderer.RectCompareResult.Rect2ContainsRect1:
                                current = invalidNode;
                                continue;
                            default:
                                // Accepted: previousI now holds the kept node's index, and the
                                // loop returns to fetch next.
                                previousI = i - 1;
                                continue;
                        }
                    }
                }

                if (!next.IsValid)
                {
                    // Fetched with previousI, which at this point holds current's index.
                    next = iterator[i++, previousI];
                    nextRect = next.GetBounds();

                    // next is tested against both current and nodeToProcess, with the same
                    // tolerance rule.
                    var nextCurrentCompareResult =
                        StrokeRenderer.FuzzyContains(nextRect,
                            currentRect,
                            isFirstNode ? 99.99999 : IntersectionProtectionFactor);
                    var nextPreviousCompareResult =
                        StrokeRenderer.FuzzyContains(nextRect,
                            previousRect,
                            isFirstNode ? 99.99999 : IntersectionProtectionFactor);

                    // While still on the first node, a next node that meets neither earlier node
                    // restarts the stroke: the just-fetched node becomes nodeToProcess and the
                    // other two slots are cleared.
                    if (isFirstNode && nextCurrentCompareResult == StrokeRenderer.RectCompareResult.NoItersection &&
                        nextPreviousCompareResult == StrokeRenderer.RectCompareResult.NoItersection)
                    {
                        if (renderPointsAB.Count > 0)
                        {
                            current.GetPointsAtEndOfSegment(renderPointsAB,
                                renderPointsDC);
                            StrokeRenderer.ReverseDCPointsRenderAndClear(context,
                                renderPointsAB,
                                renderPointsDC,
                                cPReservedCollection, true, true);
                        }

                        nodeToProcess = iterator[i - 1, nodeToProcess.Index - 1];
                        previousRect = nodeToProcess.GetBounds();

                        current = invalidNode;
                        next = invalidNode;

                        previousI = i - 1;
                        continue;
                    }

                    // next does not meet current, so it is fetched again with current.Index − 1 as
                    // its second argument. If that gives a non-empty connecting quad, it replaces
                    // current and the bounds are merged; otherwise it is discarded. Either way
                    // next is cleared and the heading is reset.
                    if (nextCurrentCompareResult == StrokeRenderer.RectCompareResult.NoItersection)
                    {
                        next = iterator[i - 1, current.Index - 1];
                        if (!next.GetConnectingQuad().IsEmpty)
                        {
                            current = next;
                            currentRect = Rect.Union(nextRect, currentRect);
                            previousI = i - 1;
                        }

                        next = invalidNode;
                        angleBetweenPrevAndCurrent = double.MinValue;
                        continue;
                    }

                    // next lies inside current's bounds and is dropped.
                    if (nextCurrentCompareResult == StrokeRenderer.RectCompareResult.Rect2ContainsRect1)
                    {
                        next = invalidNode;
                        continue;
                    }

                    // previousI advances to next's index.
                    previousI = i - 1;
                }

                // The overlap test skips current and compares the first and third slots, so it is
                // true only when nodes lie dense enough that nodeToProcess reaches next.
                var isIntersect = previousRect.IntersectsWith(nextRect);

                if (renderPointsAB.Count == 0)
                {
                    // With no outline open, the very first node whose bounds reach next is first
                    // added as its own contour figure (the start cap); then a new outline starts
                    // at current.
                    if (isFirstNode && isIntersect)
                    {
                        nodeToProcess.GetContourPoints(cPReservedCollection);
                        StrokeRenderer.AddFigureToStreamGeometryContext(context,
                            cPReservedCollection, nodeToProcess.IsEllipse);
                        cPReservedCollection.Clear();
                    }

                    current.GetPointsAtStartOfSegment(renderPointsAB,
                        renderPointsDC);
                    isFirstNode = false;
                }

                // init last angle
                if (angleBetweenPrevAndCurrent == double.MinValue)
                {
                    // Seeds the heading from nodeToProcess to current so the first delta compares
                    // it with current to next.
                    angleBetweenPrevAndCurrent = GetAngleBetween(nodeToProcess.Position,
                        current.Position);
                }

                // The turn in degrees from the stored heading to current→next, which also replaces
                // the stored heading.
                var angleDelta = GetAngleDeltaFromLast(current.Position,
                    next.Position, ref angleBetweenPrevAndCurrent);

                // A turn between 90° and 270° either way counts as doubling back; a heading of 10°
                // followed by 220° gives −210 and qualifies.
                var needsBreakDueToReversedTrajectory =
                    Math.Abs(angleDelta) > 90 && Math.Abs(angleDelta) < 270;
                // Arc joins need overlap, a next-node pressure factor other than exactly 1.0 and a
                // turn of more than 30° either way. The flag only takes effect through the overlap
                // branch of the flush below.
                var useArcTo =
                    isIntersect &&
                    next.PressureFactor != 1.0f &&
                    Math.Abs(angleDelta) > 30 && Math.Abs(angleDelta) < 330;

                // currentRectSquare is the area of current's bounds; it is compared with the
                // areas of next and nodeToProcess.
                var currentRectSquare = currentRect.Height * currentRect.Width;
                var nextRectSquare = nextRect.Height * nextRect.Width;

                var isSizeChanged = currentRectSquare != nextRectSquare ||
                                    !(currentRectSquare == previousRect.Height * previousRect.Width);
                var needsDrawPolyLine = false;

                // With overlap, a smaller-to-larger area ratio of current and next at or below 0.9
                // counts as a size jump. Areas 100 and 80 give 0.8 and trigger it; 100 and 95 give
                // 0.95 and do not.
                if (isIntersect && isSizeChanged &&
                    Math.Min(currentRectSquare, nextRectSquare) /
                    Math.Max(currentRectSquare, nextRectSquare) <= 0.9)
                {
                    needsDrawPolyLine = true;
                }

                // While size and heading stay unchanged and nodes remain, nothing is written, so
                // uniform straight runs keep extending the same open outline. The last node always
                // reaches this block.
                if (isSizeChanged || angleDelta != 0 || i >= iteratorCount)
                {
                    // The outline is closed at current and written out when overlapping nodes need
                    // an arc or a size jump, or when the path doubles back. After a size jump,
                    // current's full contour is also added to cover the seam.
                    if ((isIntersect && (useArcTo || needsDrawPolyLine)) || needsBreakDueToReversedTrajectory)
                    {
                        current.GetPointsAtEndOfSegment(renderPointsAB, renderPointsDC);
                        StrokeRenderer.ReverseDCPointsRenderAndClear(context,
                            renderPointsAB, renderPointsDC,
                            cPReservedCollection, true, true);
                        if (needsDrawPolyLine)
                        {
                            current.GetContourPoints(cPReservedCollection);
                            StrokeRenderer.AddFigureToStreamGeometryContext(context,
                                cPReservedCollection, current.IsEllipse);
                            cPReservedCollection.Clear();
                        }
                    }
                    else
                    {
                        // Otherwise next adds middle join points from current and the turn, and if
                        // any were added the outline is closed at current right away.
                        next.GetPointsAtMiddleSegment(current, angleDelta, renderPointsAB, renderPointsDC,
                            out var addedMiddle);
                        if (addedMiddle)
                        {
                            current.GetPointsAtEndOfSegment(renderPointsAB, renderPointsDC);
                            StrokeRenderer.ReverseDCPointsRenderAndClear(context,
                                renderPointsAB, renderPointsDC,
                                cPReservedCollection, true, true);
                        }
                    }
                }

                // Clearing the first slot makes the next pass slide the window forward by one
                // node.
                nodeToProcess = default;
                previousRect = emptyRect;
            }

            // A valid nodeToProcess here means the loop ran out of nodes before completing a pass.
            if (nodeToProcess.IsValid)
            {
                if (current.IsValid)
                {
                    // An open outline is closed at current; the final boolean is false here,
                    // unlike the flushes inside the loop.
                    if (renderPointsAB.Count > 0)
                    {
                        current.GetPointsAtEndOfSegment(renderPointsAB, renderPointsDC);
                        StrokeRenderer.ReverseDCPointsRenderAndClear(context, renderPointsAB, renderPointsDC,
                            cPReservedCollection, true, false);
                    }
                    else
                    {
                        // With no outline open, the two remaining nodes are written together by
                        // RenderTwoStrokeNodes.
                        StrokeRenderer.RenderTwoStrokeNodes(context, nodeToProcess, previousRect, current,
                            currentRect,
                            renderPointsAB, renderPointsDC, cPReservedCollection);
                    }
                }
                else
                {
                    // A lone node, such as a tap, becomes just its own contour, with
                    // renderPointsAB used as the buffer.
                    nodeToProcess.GetContourPoints(renderPointsAB);
                    StrokeRenderer.AddFigureToStreamGeometryContext(context, renderPointsAB,
                        nodeToProcess.IsEllipse);
                }
            }
            else
            {
                // Normal end: the last full pass left current and next filled.
                if (current.IsValid && next.IsValid)
                {
                    if (renderPointsAB.Count > 0)
                    {
                        next.GetPointsAtEndOfSegment(renderPointsAB, renderPointsDC);
                        StrokeRenderer.ReverseDCPointsRenderAndClear(context, renderPointsAB, renderPointsDC,
                            cPReservedCollection, true, false);
                        // The final node's contour is stamped as an end cap unless FuzzyContains,
                        // at the looser tolerance of 70, finds no overlap with current.
                        if (StrokeRenderer.FuzzyContains(nextRect, currentRect, 70d) !=
                            StrokeRenderer.RectCompareResult.NoItersection)
                        {
                            next.GetContourPoints(cPReservedCollection);
                            StrokeRenderer.AddFigureToStreamGeometryContext(context, cPReservedCollection,
                                next.IsEllipse);
                        }
                    }
                    else
                    {
                        StrokeRenderer.RenderTwoStrokeNodes(context, current, currentRect, next, nextRect,
                            renderPointsAB, renderPointsDC, cPReservedCollection);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes one closed, filled figure that starts at the first AB point, runs through all AB
        /// points (including that start again) and then through all DC points. AB must hold at
        /// least one point.
        /// </summary>
        private static void AddPolylineFigureToStreamGeometryContext(StreamGeometryContext context,
                                                                     List<Point> abPoints,
                                                                     List<Point> dcPoints)
        {
            context.BeginFigure(abPoints[0], true,
                true);
            context.PolyLineTo(abPoints, true, true);
            context.PolyLineTo(dcPoints, true, true);
        }

        /// <summary>
        /// Writes one closed, filled figure from the two side lists. A StrokeRenderer.ArcToMarker
        /// entry is followed by two points: a size point whose halved X and Y become the arc radii,
        /// and the end point of the arc. Plain points are batched and written as one PolyLineTo
        /// before each arc and at the end of each list. For example, AB = [A, marker, (10,6), B, C]
        /// gives start A, a clockwise arc to B with radii 5 by 3, then a line to C.
        /// </summary>
        private static void AddArcToFigureToStreamGeometryContext(StreamGeometryContext context,
                                                                  List<Point> abPoints, List<Point> dcPoints,
                                                                  List<Point> polyLinePoints)
        {
            // With either side empty, no figure is begun.
            if (abPoints.Count == 0 || dcPoints.Count == 0)
            {
                return;
            }

            context.BeginFigure(abPoints[0], true,
                true);

            for (int j = 0; j < 2; j++)
            {
                var pList = j == 0 ? abPoints : dcPoints;
                // AB starts at index 1 because its first point is already the figure start; DC is
                // used whole.
                var p = j == 0 ? 1 : 0;
                while (p < pList.Count)
                {
                    var point = pList[p];
                    if (point == StrokeRenderer.ArcToMarker)
                    {
                        if (polyLinePoints.Count > 0)
                        {
                            context.PolyLineTo(polyLinePoints, true,
                                true);

                            polyLinePoints.Clear();
                        }

                        // A marker without both following points writes no arc, and the jump of 3
                        // then ends the list.
                        if (p + 2 < pList.Count)
                        {
                            var sizePoint = pList[p + 1];
                            var arcSize = new Size(sizePoint.X / 2, sizePoint.Y / 2);
                            var arcEndPoint = pList[p + 2];

                            const bool isLargeArc = false;
                            const SweepDirection sweepDirection = SweepDirection.Clockwise;
                            context.ArcTo(arcEndPoint, arcSize, 0, isLargeArc, sweepDirection, true,
                                true);
                        }

                        p += 3;
                    }
                    else
                    {
                        polyLinePoints.Add(point);
                        p++;
                    }
                }

                if (polyLinePoints.Count > 0)
                {
                    context.PolyLineTo(polyLinePoints, true,
                        true);

                    polyLinePoints.Clear();
                }
            }
        }

        /// <summary>
        /// Returns the turn from lastAngle to the heading between the two points and stores that
        /// heading in lastAngle. The turn is lastAngle minus the new heading, corrected across the
        /// 0°/360° seam. A heading of 350° followed by 10° gives 350 − 370 = −20, and 10° followed
        /// by 350° gives 360 + 10 − 350 = 20. Moves under 0.001 on both axes return 0 and leave
        /// lastAngle unchanged.
        /// </summary>
        private static double GetAngleDeltaFromLast(Point previousPosition, Point currentPosition,
                                                    ref double lastAngle)
        {
            double angleDelta = 0;
            var deltaX = currentPosition.X * 1000 - previousPosition.X * 1000;
            var deltaY = currentPosition.Y * 1000 - previousPosition.Y * 1000;
            if ((long) deltaX == 0 && (long) deltaY == 0)
            {
                return angleDelta;
            }

            var angle = GetAngleBetween(previousPosition, currentPosition);

            if (lastAngle >= 270 && angle <= 90)
            {
                angleDelta = lastAngle - (360 + angle);
            }
            else if (lastAngle <= 90 && angle >= 270)
            {
                angleDelta = 360 + lastAngle - angle;
            }
            else
            {
                angleDelta = lastAngle - angle;
            }

            lastAngle = angle;
            return angleDelta;
        }

        /// <summary>
        /// Heading in degrees in [0, 360), found with Atan and shifted by quadrant. Because WPF's Y
        /// axis points down, 90° points down the screen. Scaling by 1000 and truncating to long
        /// treats moves under 0.001 on both axes as no move, which returns 0. A move of (1, −1)
        /// gives Atan(−1) + 2π, which is 315°.
        /// </summary>
        private static double GetAngleBetween(Point previousPosition, Point currentPosition)
        {
            double result = 0;
            var deltaX = currentPosition.X * 1000 - previousPosition.X * 1000;
            var deltaY = currentPosition.Y * 1000 - previousPosition.Y * 1000;
            if ((long) deltaX == 0 && (long) deltaY == 0)
            {
                return result;
            }

            if (deltaX == 0)
            {
                if (deltaY == 0)
                {
                    result = 0;
                }
                else if (deltaY > 0)
                {
                    result = Math.PI / 2;
                }
                else
                {
                    result = 270 * Math.PI / 180;
                }
            }
            else if (deltaY == 0)
            {
                if (deltaX > 0)
                {
                    result = 0;
                }
                else
                {
                    result = Math.PI;
                }
            }
            else if (deltaX < 0)
            {
                result = Math.Atan(deltaY / deltaX) + Math.PI;
            }
            else if (deltaY < 0)
            {
                result = Math.Atan(deltaY / deltaX) + 2 * Math.PI;
            }
            else
            {
                result = Math.Atan(deltaY / deltaX);
            }

            result = result * 180 / Math.PI;
            return result;
        }
    }
}
