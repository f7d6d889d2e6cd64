using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
	internal static void RenderPaths(Canvas context, DataSeries2 series, ArrayList points, Rectangle clipRect)
	{
		// The state and smoothing mode saved here are put back at the end, so that the clip and
		// smoothing changes do not carry over to later drawing on the same context.
		GraphicsState state = context.Save();
		SmoothingMode smoothingMode = context.SmoothingMode();
		context.SetSmoothingMode(SmoothingMode.HighQuality);
		RectangleF clipBounds = context.__ne7f6c011776e8db7cd330b54();
		context.__n4e07408562bedb8b60ce05c1(clipRect);
		// Each point is tested at one tenth of its position, so (250, 80) is checked as (25, 8).
		// Points found inside are set to null in the caller's list, and both branches below treat
		// them as gaps.
		for (int index = 0; index < points.Count; index++)
		{
			if (points[index] == null)
			{
				continue;
			}
			PointF point = (PointF)points[index];
			if (IsPointInsideRectangleF(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
			{
				points[index] = null;
			}
		}
		if (series.__n6b51d431df5d7f141cbececc())
		{
			if (points.Count > 1)
			{
				ArrayList segment = new ArrayList();
				for (int index = 0; index < points.Count; index++)
				{
					DataPoint dataPoint = series.aehh().fxb(index);
					// For Radar and RadarMarkers, the last slot uses the first data point's flags,
					// so the closing segment follows the first point.
					if (index == points.Count - 1 && (series.__n8527a891e224136950ff32ca() == TokenKind5.Radar || series.__n8527a891e224136950ff32ca() == TokenKind5.RadarMarkers))
					{
						dataPoint = series.aehh().fxb(0);
					}
					// A null data point or null screen point ends the segment. Only segments of
					// two or more points are stroked, so a lone point left between gaps draws
					// nothing.
					if (dataPoint == null)
					{
						if (segment.Count > 1)
						{
							TraceStroke(context, series, segment, clipRect);
						}
						segment.Clear();
						continue;
					}
					// Points that match any of these three checks are skipped without ending the
					// segment, so the line joins across them.
					if (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.__nc6f3ac57944a531490cd3990() || dataPoint.__n6b51d431df5d7f141cbececc())
					{
						continue;
					}
					if (points[index] == null)
					{
						if (segment.Count > 1)
						{
							TraceStroke(context, series, segment, clipRect);
						}
						segment.Clear();
						continue;
					}
					segment.Add((PointF)points[index]);
				}
				if (segment.Count > 1)
				{
					TraceStroke(context, series, segment, clipRect);
				}
			}
		}
		else if (points.Count > 1)
		{
			// Seeds the run with the first point not skipped by the three checks, and records its
			// data point as the one whose aoux() styles the run.
			ArrayList run = new ArrayList();
			DataPoint runPoint = null;
			for (int index = 0; index < points.Count; index++)
			{
				DataPoint dataPoint = series.aehh().fxb(index);
				if (dataPoint != null && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.__nc6f3ac57944a531490cd3990() || dataPoint.__n6b51d431df5d7f141cbececc()))
				{
					continue;
				}
				object first = points[index];
				runPoint = dataPoint;
				if (first != null)
				{
					run.Add(first);
				}
				break;
			}
			for (int index = 1; index < points.Count; index++)
			{
				object value = points[index];
				DataPoint dataPoint = series.aehh().fxb(index);
				if (index == points.Count - 1 && (series.__n8527a891e224136950ff32ca() == TokenKind5.Radar || series.__n8527a891e224136950ff32ca() == TokenKind5.RadarMarkers))
				{
					dataPoint = series.aehh().fxb(0);
				}
				if (dataPoint != null && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.__nc6f3ac57944a531490cd3990() || dataPoint.__n6b51d431df5d7f141cbececc()))
				{
					continue;
				}
				// A gap draws the run built so far and starts an empty run.
				if (dataPoint == null || value == null)
				{
					if (run.Count > 1)
					{
						DrawCurveSegments(context, ToPointArray(run), runPoint);
					}
					run.Clear();
					runPoint = dataPoint;
					continue;
				}
				// When aeiu reports false for the two aoux() values, the run is drawn with the
				// earlier point and a new run begins at its last vertex, so the two pieces still
				// meet.
				if (run.Count > 1 && !runPoint.aoux().aeiu(dataPoint.aoux()))
				{
					DrawCurveSegments(context, ToPointArray(run), runPoint);
					runPoint = dataPoint;
					PointF last = (PointF)run[run.Count - 1];
					run.Clear();
					run.Add(last);
					run.Add(value);
					continue;
				}
				run.Add(value);
				runPoint = dataPoint;
			}
			if (run.Count > 1)
			{
				DrawCurveSegments(context, ToPointArray(run), runPoint);
			}
		}
		context.SetSmoothingMode(smoothingMode);
		context.Restore(state);
	}

	/// <summary>
	/// Returns the angle at vertex in radians, by the law of cosines. For (0,0), (1,0), (1,1) the
	/// sides are 1, 1 and √2, so the cosine is 0 and the angle is π/2. A zero-length side, or
	/// rounding just past ±1, gives NaN.
	/// </summary>
	private static double AngleBetween(PointF first, PointF vertex, PointF last)
	{
		double sideA = Math.Sqrt(Math.Pow(vertex.Y - first.Y, 2.0) + Math.Pow(vertex.X - first.X, 2.0));
		double sideB = Math.Sqrt(Math.Pow(last.Y - vertex.Y, 2.0) + Math.Pow(last.X - vertex.X, 2.0));
		double sideC = Math.Sqrt(Math.Pow(last.Y - first.Y, 2.0) + Math.Pow(last.X - first.X, 2.0));
		double cosine = (Math.Pow(sideA, 2.0) + Math.Pow(sideB, 2.0) - Math.Pow(sideC, 2.0)) / (2.0 * sideA * sideB);
		return Math.Acos(cosine);
	}

	private static void DrawCurveSegments(Canvas context, PointF[] points, DataPoint dataPoint)
	{
		// Every caller passes at least two points. Exactly two points go straight to aeiu, with no
		// path built.
		if (points.Length < 3)
		{
			dataPoint.aoux().aeiu(points[0], points[1]);
			return;
		}
		// Near-duplicate points are removed first, because a zero-length side would make the angle
		// NaN.
		RemoveEmptyPoints(ref points);
		ArrayList segment = new ArrayList();
		PointF previous = points[0];
		PointF current = points[1];
		segment.Add(previous);
		segment.Add(current);
		for (int index = 2; index < points.Length; index++)
		{
			PointF next = points[index];
			double angle = AngleBetween(previous, current, next);
			angle = angle * 180.0 / Math.PI;
			// NaN also takes this branch. For (0,0), (10,0), (0,1) the cosine is 200/201, about
			// 5.7°, so the segment is drawn and current→next goes to aeiu on its own.
			if (!(angle < 30.0))
			{
				segment.Add(next);
				previous = current;
				current = next;
				continue;
			}
			DrawPolyline(context, segment, dataPoint);
			dataPoint.aoux().aeiu(current, next);
			previous = current;
			current = next;
			segment.Clear();
			segment.Add(previous);
			segment.Add(current);
		}
		if (segment.Count > 1)
		{
			DrawPolyline(context, segment, dataPoint);
		}
	}

	private static void DrawPolyline(Canvas context, ArrayList points, DataPoint dataPoint)
	{
		// Two points go to aeiu. Longer lists become a path, and the pen is requested from aoux()
		// for that path and disposed after drawing.
		if (points.Count == 2)
		{
			dataPoint.aoux().aeiu((PointF)points[0], (PointF)points[1]);
			return;
		}
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			PointF[] lines = ToPointArray(points);
			graphicsPath.AddLines(lines);
			Pen pen = dataPoint.aoux().__n6b86b273ff34fce19d6b804e(graphicsPath);
			context.DrawPath(pen, graphicsPath);
			pen.Dispose();
		}
	}

	/// <summary>
	/// Removes, in place, each point within 1 unit on both axes of the last kept point. It stops as
	/// soon as the list has two points or fewer.
	/// </summary>
	private static void RemoveCollinear(ArrayList points)
	{
		PointF previous = PointF.Empty;
		if (points.Count > 0)
		{
			previous = (PointF)points[0];
		}
		for (int index = 1; index < points.Count; index++)
		{
			PointF current = (PointF)points[index];
			if (points.Count <= 2)
			{
				return;
			}
			if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
			{
				points.RemoveAt(index);
				// Steps back so the element that shifted into this slot is checked too.
				index--;
			}
			else
			{
				previous = (PointF)points[index];
			}
		}
	}

	/// <summary>
	/// Builds a new array only when something was dropped. For [(0,0), (0.5,0.5), (5,5)] the middle
	/// point is dropped, leaving [(0,0), (5,5)].
	/// </summary>
	private static void RemoveEmptyPoints(ref PointF[] points)
	{
		PointF previous = PointF.Empty;
		if (points.Length > 0)
		{
			previous = points[0];
		}
		int removed = 0;
		bool[] dropped = new bool[points.Length];
		for (int index = 1; index < points.Length; index++)
		{
			PointF current = points[index];
			// At least two points are always kept.
			if (points.Length - removed <= 2)
			{
				break;
			}
			// A point within 1 unit of the last kept point on both axes is treated as a duplicate.
			// It is marked dropped and left out when the array is rebuilt.
			if (Math.Abs(previous.X - current.X) < 1f && Math.Abs(previous.Y - current.Y) < 1f)
			{
				dropped[index] = true;
				removed++;
			}
			else
			{
				previous = points[index];
			}
		}
		if (removed > 0)
		{
			PointF[] result = new PointF[points.Length - removed];
			int count = 0;
			for (int index = 0; index < points.Length; index++)
			{
				if (!dropped[index])
				{
					result[count] = points[index];
					count++;
				}
			}
			points = result;
		}
	}

	/// <summary>
	/// Unboxes each element, so a null or a non-PointF element throws.
	/// </summary>
	internal static PointF[] ToPointArray(IList list)
	{
		PointF[] array = new PointF[list.Count];
		for (int index = 0; index < list.Count; index++)
		{
			array[index] = (PointF)list[index];
		}
		return array;
	}

	private static void TraceStroke(Canvas context, DataSeries2 series, ArrayList points, Rectangle clipRect)
	{
		Pen pen = null;
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			PointF[] curvePoints = GeometryHelper2.acfm(points);
			// With fewer than two curve points nothing is drawn, and the pen is still null.
			if (curvePoints.Length <= 1)
			{
				return;
			}
			graphicsPath.AddCurve(curvePoints);
			pen = series.aehd().__n6b86b273ff34fce19d6b804e(graphicsPath);
			float clippedTension = 0.3f;
			float tension = 0.5f;
			int minimumCount = 3;
			if (points.Count < minimumCount)
			{
				context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(points), tension);
			}
			else
			{
				ArrayList segment = new ArrayList();
				bool wasInside = false;
				bool wasOutside = false;
				bool inside = false;
				int splitIndex = 0;
				for (int index = 0; index < points.Count; index++)
				{
					PointF point = (PointF)points[index];
					segment.Add(point);
					// From the third point on, the point is tested against clipRect only on a
					// steep jump, where |slope| ≥ 2 and the rise is at least 8 times the previous
					// one. For second (0,0), previous rise 1 and point (1,10), the slope is 10 and
					// the ratio 10, so the point is tested.
					if (segment.Count >= 3)
					{
						PointF first = (PointF)segment[segment.Count - 3];
						PointF second = (PointF)segment[segment.Count - 2];
						float slope = (point.Y - second.Y) / (point.X - second.X);
						float previousRise = second.Y - first.Y;
						float rise = point.Y - second.Y;
						if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
						{
							continue;
						}
					}
					inside = IsPointInsideRectangle(point, clipRect);
					if (!inside)
					{
						// Leaving the rectangle after having been inside draws the segment with
						// the clipped tension and restarts it at this point.
						if (wasInside)
						{
							StrokeClippedPolyline(context, pen, ToPointArray(segment), clippedTension);
							segment.Clear();
							segment.Add(point);
							wasInside = false;
							wasOutside = false;
						}
					}
					else if (wasOutside)
					{
						// splitIndex marks the last outside point. The loop then absorbs the
						// inside points that follow, and the index-- makes the for loop's
						// increment land on the first outside point.
						splitIndex = segment.Count - 1 - 1;
						index++;
						while (index < points.Count)
						{
							PointF next = (PointF)points[index];
							if (!IsPointInsideRectangle(next, clipRect))
							{
								break;
							}
							segment.Add(next);
							index++;
						}
						index--;
						if (segment.Count == 2 || splitIndex == 0)
						{
							StrokeClippedPolyline(context, pen, ToPointArray(segment), clippedTension);
							segment.Clear();
							segment.Add(points[index]);
							wasInside = false;
							wasOutside = false;
						}
						else if (segment.Count > 2)
						{
							// Draws the outside prefix with tension 0.5 and the part from the
							// crossing onward with 0.3. The two calls share the point at
							// splitIndex.
							context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(segment, 0, splitIndex), tension);
							StrokeClippedPolyline(context, pen, ToPointArray(segment, splitIndex, segment.Count - 1), clippedTension);
							segment.Clear();
							segment.Add(points[index]);
							wasInside = false;
							wasOutside = false;
						}
					}
					// Sets the flags for the next step. After a reset, wasOutside is set again at
					// once if this point is outside.
					if (!inside)
					{
						wasOutside = true;
					}
					else
					{
						wasInside = true;
					}
				}
				// A leftover segment uses the clipped tension only if it has been inside since the
				// last reset.
				if (segment.Count > 1)
				{
					if (!wasInside)
					{
						context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(segment), tension);
					}
					else
					{
						StrokeClippedPolyline(context, pen, ToPointArray(segment), clippedTension);
					}
				}
			}
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}
}
