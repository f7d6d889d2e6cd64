/*
 * Draws a series' points as a smoothed curve, splitting it where the path leaves or re-enters the
 * bounds rectangle. AppendPathSegments walks the points once. It gathers them into a current
 * segment and also into runs, stored in a dictionary, that separate nearly vertical steps from
 * ordinary ones. At boundary crossings the segment is drawn with DrawCurve or DrawPolyline, cut
 * with CopyPointRange. IsPointInRectangle returns true when a point lies outside the rectangle,
 * and the caller stores that as isOutside. The pen comes from the series marker format and is
 * disposed at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct BarChartLayout
{
	private static void AppendPathSegments(Canvas canvas, ChartSeries2 series, ArrayList points, Rectangle bounds)
	{
		Pen pen = null;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] curvePoints = RenderHelpers.ToPointArray(points);
		int keyId = 1;

		// With zero or one point no curve can be formed, so the method returns before any pen is
		// created.
		if (curvePoints.Length <= 1)
			return;

		graphicsPath.AddCurve(curvePoints);
		pen = series.MarkerFormat().CreatePenForPath(graphicsPath);

		float lineTension = 0.3f;
		float curveTension = 0.5f;
		int minPointCount = 3;

		// Two points are drawn directly as a single curve, with no run or boundary splitting.
		if (points.Count < minPointCount)
		{
			canvas.DrawCurve(pen, ToPointArray(points), curveTension);
		}
		else
		{
			ArrayList segment = new ArrayList();
			bool hasOutside = false;
			bool hasInside = false;
			Dictionary<string, ArrayList> dictionary = new Dictionary<string, ArrayList>();
			ArrayList steepRun = new ArrayList();
			ArrayList normalRun = new ArrayList();
			bool startSteepRun = true;
			bool startNormalRun = true;
			bool drawNormalRun = true;
			int i = 0;

			while (i < points.Count)
			{
				PointF pointF = (PointF)points[i];
				segment.Add(pointF);

				if (segment.Count >= 3)
				{
					PointF pointF2 = (PointF)segment[segment.Count - 3];
					PointF pointF3 = (PointF)segment[segment.Count - 2];
					float previousSlope = (pointF3.Y - pointF2.Y) / (pointF3.X - pointF2.X);
					float slope = (pointF.Y - pointF3.Y) / (pointF.X - pointF3.X);
					float previousRise = pointF3.Y - pointF2.Y;
					float rise = pointF.Y - pointF3.Y;

					// A step is steep when its absolute slope is at least 236 and it advances less
					// than one unit in X; e.g. (10,0) to (10.5,200) has slope 400 and counts as
					// steep.
					if (Math.Abs(slope) >= 236f && pointF.X - pointF3.X < 1f)
					{
						// On switching from a normal run to a steep run, the normal run is stored
						// only if it holds at least two points, keyed with the current index so
						// each key differs.
						if (startSteepRun)
						{
							steepRun = new ArrayList();
							if (normalRun.Count > 1)
								dictionary.Add(RecordTableEnumerator.b("", keyId) + i, normalRun);
							startNormalRun = true;
						}

						// On the first triple the two earlier points seed the run, so it starts at
						// the first point of the series.
						if (segment.Count == 3)
						{
							steepRun.Add(pointF2);
							steepRun.Add(pointF3);
						}

						if (steepRun.Count == 0)
							steepRun.Add(pointF3);

						steepRun.Add(pointF);
						startSteepRun = false;

						// The last point closes whichever run is open, so it is stored before the
						// loop ends.
						if (i == points.Count - 1)
							dictionary.Add(RecordTableEnumerator.b("", keyId) + i, steepRun);
					}
					else
					{
						if (startNormalRun)
						{
							normalRun = new ArrayList();
							if (steepRun.Count > 1)
								dictionary.Add(RecordTableEnumerator.b("", keyId) + i, steepRun);
							startSteepRun = true;
						}

						if (segment.Count == 3)
						{
							normalRun.Add(pointF2);
							normalRun.Add(pointF3);
						}

						if (normalRun.Count == 0)
							normalRun.Add(pointF3);

						normalRun.Add(pointF);
						startNormalRun = false;

						if (i == points.Count - 1)
							dictionary.Add(RecordTableEnumerator.b("", keyId) + i, normalRun);
					}

					// Gentle steps (absolute slope below 2), or steps whose rise is under 8 times
					// the previous rise, skip the boundary check for this point.
					if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
					{
						i++;
						continue;
					}
				}

				bool isOutside = IsPointInRectangle(pointF, bounds);

				// After being inside, a point outside starts a gather of the following outside
				// points; i is stepped back afterwards so the outer increment lands on the first
				// point back inside.
				if (isOutside && hasInside)
				{
					// splitIndex marks the point just before the one that left the rectangle,
					// where the inside part ends.
					int splitIndex = segment.Count - 1 - 1;
					i++;

					while (i < points.Count)
					{
						PointF pointF4 = (PointF)points[i];
						if (!IsPointInRectangle(pointF4, bounds))
							break;

						segment.Add(pointF4);
						i++;
					}

					i--;

					if (segment.Count == 2 || splitIndex == 0)
					{
						DrawPolyline(canvas, pen, ToPointArray(segment), lineTension);
						segment.Clear();
						segment.Add(pointF);
						hasOutside = false;
						hasInside = false;
					}
					else if (segment.Count > 2)
					{
						// Both pieces include the point at splitIndex, so the curve and the
						// polyline stay joined.
						canvas.DrawCurve(pen, CopyPointRange(segment, 0, splitIndex), curveTension);
						DrawPolyline(canvas, pen, CopyPointRange(segment, splitIndex, segment.Count - 1), lineTension);
						segment.Clear();
						segment.Add(pointF);
						hasOutside = false;
						hasInside = false;
					}
				}
				else if (!isOutside && hasOutside)
				{
					// Re-entering after outside points flushes the segment and restarts it at the
					// current point.
					DrawPolyline(canvas, pen, ToPointArray(segment), lineTension);
					segment.Clear();
					segment.Add(pointF);
					hasOutside = false;
					hasInside = false;
				}

				if (isOutside)
					hasOutside = true;
				else
					hasInside = true;

				i++;
			}

			if (segment.Count > 1)
			{
				if (hasOutside)
				{
					// A final segment holding outside points is drawn as a polyline; otherwise the
					// stored runs are drawn.
					DrawPolyline(canvas, pen, ToPointArray(segment), lineTension);
				}
				else
				{
					foreach (KeyValuePair<string, ArrayList> pair in dictionary)
					{
						// Keys are formed by appending an index to this same value; a match clears
						// drawNormalRun, so the open normal run is drawn only when no stored key
						// matched.
						if (pair.Key != null && pair.Key.Contains(RecordTableEnumerator.b("", keyId)))
						{
							canvas.DrawCurve(pen, ToPointArray(pair.Value), curveTension);
							drawNormalRun = false;
						}
						else
						{
							canvas.DrawCurve(pen, ToPointArray(pair.Value));
						}
					}

					if (drawNormalRun)
						canvas.DrawCurve(pen, ToPointArray(normalRun), curveTension);
				}
			}
		}

		if (pen != null)
			pen.Dispose();
	}

	private static void DrawPolyline(Canvas canvas, Pen pen, PointF[] points, float tension)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;

		for (int num = 0; num < points.Length; num++)
		{
			if (num == 0)
			{
				minX = points[num].X;
				maxX = minX;
				minY = points[num].Y;
				maxY = minY;
				continue;
			}

			if (points[num].X < minX)
				minX = points[num].X;

			if (points[num].X > maxX)
				maxX = points[num].X;

			if (points[num].Y < minY)
				minY = points[num].Y;

			if (points[num].Y > maxY)
				maxY = points[num].Y;
		}

		int magnitudeX = RenderHelpers.GetOrderOfMagnitude((double)(maxX - minX));
		int magnitudeY = RenderHelpers.GetOrderOfMagnitude((double)(maxY - minY));
		int magnitude = magnitudeX > magnitudeY ? magnitudeX : magnitudeY;

		// When the larger extent's order of magnitude exceeds 4, tension drops by a factor of ten
		// per extra order; magnitude 6 gives 0.3 × 0.01 = 0.003.
		if (magnitude > 4)
			tension *= (float)Math.Pow(10.0, (4 - magnitude));

		canvas.DrawCurve(pen, points, tension);
	}

	private static PointF[] CopyPointRange(IList ilist, int index, int count)
	{
		// count is an inclusive end index, not a length: (list, 2, 5) copies indices 2 through 5
		// into four elements.
		PointF[] array = new PointF[count - index + 1];
		int num = index;
		while (num <= count)
		{
			array[num - index] = (PointF)ilist[num];
			num++;
		}
		return array;
	}

	private static bool IsPointInRectangle(PointF point, Rectangle rectangle)
	{
		return IsPointInRectangleF(point, new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
	}

	private static bool IsPointInRectangleF(PointF point, RectangleF rectangle)
	{
		// Points on an edge count as inside; only points strictly beyond a side return true.
		if (point.X < rectangle.X | point.X > rectangle.Right)
			return true;

		if (point.Y < rectangle.Y)
			return true;

		if (point.Y > rectangle.Bottom)
			return true;

		return false;
	}
}
