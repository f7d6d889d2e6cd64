/*
 * Static drawing helpers for a chart series, working on a Canvas, a point array and the series'
 * sample collection. StrokeSpacedMarkers draws the series as a curve, either in one pass or, when
 * the group's inverted flag is set, one segment at a time with a dashed pen from each sample.
 * DrawSmoothedCurve first thins near-duplicate points, then splits the polyline wherever it turns
 * sharply and draws the straight pieces and the remaining runs separately. DrawClippedPoints draws
 * a marker for each point that lies inside a slightly enlarged rectangle and whose sample is
 * visible. Point and sample lists are matched by index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout
{
        private static void StrokeSpacedMarkers(Canvas canvas, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices, ChartSeriesGroup seriesGroup)
        {
            float minX = 0.0f;
            float maxX = 0.0f;
            float minY = 0.0f;
            float maxY = 0.0f;
            for (int index = 0; index < points.Length; index++)
            {
                if (index == 0)
                {
                    minX = points[index].X;
                    maxX = minX;
                    minY = points[index].Y;
                    maxY = minY;
                    continue;
                }

                if (points[index].X < minX)
                    minX = points[index].X;
                if (points[index].X > maxX)
                    maxX = points[index].X;
                if (points[index].Y < minY)
                    minY = points[index].Y;
                if (points[index].Y > maxY)
                    maxY = points[index].Y;
            }

            int widthDigits = DrawingUtils.GetMagnitude((double) (maxX - minX));
            int heightDigits = DrawingUtils.GetMagnitude((double) (maxY - minY));
            int digits = heightDigits;

            if (widthDigits > heightDigits)
                digits = widthDigits;

            // Damps the curve tension for large coordinate spans. For example, digits = 6
            // multiplies tension by 10^(4-6) = 0.01, while spans of 4 digits or fewer keep the
            // tension unchanged.
            if (digits > 4)
                tension *= (float) Math.Pow(10.0, (4 - digits));

            if (seriesGroup.IsInvertedFlag())
            {
                DrawSpacedMarkers(canvas, seriesGroup.GetSamples(), points, tension, startIndex, endIndex, skippedIndices);
                return;
            }

            canvas.DrawCurve(pen, points, tension);
        }

        private static void DrawSpacedMarkers(Canvas canvas, SampleCollection samples, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices)
        {
            int segment = 0;
            for (int index = startIndex + 1; index <= endIndex; index++)
            {
                if (skippedIndices.Contains(index))
                    continue;
                if (index >= samples.Count)
                    continue;

                ShapeElement element = samples.GetItem(index);
                if (element == null)
                    continue;

                using (Pen pen = LineStyleRenderer.CreateDashedPen(element.CommandQueue()))
                {
                    // DrawCurve with offset `segment` and 1 segment draws the curve from
                    // points[segment] to points[segment+1], still using the neighbouring points
                    // for the tension shape.
                    if (segment < points.Length - 1)
                        canvas.DrawCurve(pen, points, segment, 1, tension);
                    segment++;
                }
            }
        }

        private static PointF[] ToPointArray(IList list)
        {
            PointF[] result = new PointF[list.Count];
            for (int index = 0; index < list.Count; index++)
            {
                result[index] = (PointF) list[index];
            }
            return result;
        }

        private static PointF[] ToPointArrayRange(IList list, int first, int last)
        {
            PointF[] result = new PointF[last - first + 1];
            for (int index = first; index <= last; index++)
            {
                result[index - first] = (PointF) list[index];
            }
            return result;
        }

        private static void DrawSmoothedCurve(Canvas canvas, PointF[] points, ShapeElement element)
        {
            if (points.Length < 3)
            {
                LineStyleRenderer.DrawLineBetween(canvas, points[0], points[1], element.CommandQueue());
                return;
            }

            // Points within 1 unit of the previous kept point are dropped before any angles are
            // measured.
            RemoveEmptyPoints(ref points);
            ArrayList segment = new ArrayList();
            PointF previous = points[0];
            PointF current = points[1];
            segment.Add(previous);
            segment.Add(current);
            for (int index = 2; index < points.Length; index++)
            {
                PointF next = points[index];
                // The angle is measured at `current`, between the directions to `previous` and
                // `next`. 180 degrees means a straight continuation and small values mean a
                // hairpin.
                double angle = ComputeAngle(previous, current, next);
                angle = angle * 180.0 / 3.141592653589793;
                // A turn sharper than 30 degrees closes the run gathered so far and draws
                // current→next as its own straight line. A new run then starts at that pair.
                if (angle < 30.0)
                {
                    DrawPathSegments(canvas, segment, element);
                    LineStyleRenderer.DrawLineBetween(canvas, current, next, element.CommandQueue());
                    previous = current;
                    current = next;
                    segment.Clear();
                    segment.Add(previous);
                    segment.Add(current);
                }
                else
                {
                    segment.Add(next);
                    previous = current;
                    current = next;
                }
            }

            // The last run is drawn here, because it is only drawn inside the loop when a sharp
            // turn follows it.
            if (segment.Count > 1)
                DrawPathSegments(canvas, segment, element);
        }

        private static double ComputeAngle(PointF first, PointF vertex, PointF last)
        {
            double a = Math.Sqrt(Math.Pow((double) (vertex.Y - first.Y), 2.0) + Math.Pow((double) (vertex.X - first.X), 2.0));
            double b = Math.Sqrt(Math.Pow((double) (last.Y - vertex.Y), 2.0) + Math.Pow((double) (last.X - vertex.X), 2.0));
            double c = Math.Sqrt(Math.Pow((double) (last.Y - first.Y), 2.0) + Math.Pow((double) (last.X - first.X), 2.0));
            double cosine = (Math.Pow(a, 2.0) + Math.Pow(b, 2.0) - Math.Pow(c, 2.0)) / (2.0 * a * b);
            return Math.Acos(cosine);
        }

        private static void DrawPathSegments(Canvas canvas, ArrayList segment, ShapeElement element)
        {
            if (segment.Count == 2)
            {
                LineStyleRenderer.DrawLineBetween(canvas, (PointF) segment[0], (PointF) segment[1], element.CommandQueue());
                return;
            }

            using (GraphicsPath path = new GraphicsPath())
            {
                PointF[] points = ToPointArray(segment);
                path.AddLines(points);
                using (Pen pen = LineStyleRenderer.CreateDashedPen(element.CommandQueue()))
                {
                    canvas.DrawPath(pen, path);
                }
            }
        }

        private static void RemoveCollinearPoints(ArrayList points)
        {
            PointF last = PointF.Empty;
            if (points.Count > 0)
                last = (PointF) points[0];

            for (int index = 1; index < points.Count; index++)
            {
                PointF current = (PointF) points[index];
                if (points.Count <= 2)
                    return;

                if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f)
                {
                    points.RemoveAt(index);
                    index--;
                }
                else
                {
                    last = (PointF) points[index];
                }
            }
        }

        /// <summary>
        /// Marks near-duplicate points as dropped and then compacts them out; a genuine point at
        /// (0,0) is kept.
        /// </summary>
        private static void RemoveEmptyPoints(ref PointF[] points)
        {
            // Uses the same 1-unit test as RemoveCollinearPoints. Here it only flags points while
            // counting, so that at least 2 points remain.
            PointF last = PointF.Empty;
            if (points.Length > 0)
                last = points[0];

            int removed = 0;
            bool[] dropped = new bool[points.Length];
            for (int index = 1; index < points.Length; index++)
            {
                PointF current = points[index];
                if (points.Length - removed <= 2)
                    break;

                if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f)
                {
                    dropped[index] = true;
                    removed++;
                }
                else
                {
                    last = points[index];
                }
            }

            // When nothing was dropped, the caller's array reference is left unchanged. Otherwise
            // it is replaced with a new, shorter array.
            if (removed <= 0)
                return;

            PointF[] result = new PointF[points.Length - removed];
            int count = 0;
            for (int index = 0; index < points.Length; index++)
            {
                if (dropped[index])
                    continue;
                result[count] = points[index];
                count++;
            }
            points = result;
        }

        internal static void DrawClippedPoints(Canvas canvas, ChartSeriesGroup seriesGroup, IList points, Rectangle bounds)
        {
            // Inflate(1,1) grows the rectangle by 1 on every side. For example, X=10 and Width=100
            // become X=9 and Width=102, giving Right=111, so markers exactly on the edge still
            // pass the bounds tests.
            bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            bounds.Inflate(1, 1);
            for (int index = 0; index < points.Count; index++)
            {
                object item = points[index];
                if (item == null)
                    continue;

                // The sample at the same index as the point supplies its visibility, format and
                // marker size.
                ShapeElement element = seriesGroup.GetSamples().GetItem(index);
                PointF point = (PointF) item;
                if (point.X < bounds.X)
                    continue;
                if (point.Y < bounds.Y)
                    continue;
                if (point.X > bounds.Right)
                    continue;
                if (point.Y > bounds.Bottom)
                    continue;
                if (!element.FormatCache().IsVisible())
                    continue;

                SheetLayout2.DrawMarkerShape(canvas, point.X, point.Y, element.FormatCache(), element.FormatCache().GetSize(), false);
            }
        }
}
