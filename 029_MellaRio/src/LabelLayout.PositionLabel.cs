/*
 * Places and paints a data label for one chart point, and draws a series' connecting line as
 * curved segments. PositionLabel measures the label, picks a vertical spot from its anchor, clamps
 * it for stacked bars, then lays out and paints the label's document. DrawSmoothedPath splits the
 * point list wherever a point is missing or its shape is flagged. It hands each segment to
 * DrawPathSegment, or to DrawSmoothedCurve when the series has no gaps. DrawPathSegment further
 * splits a segment where it crosses the clip rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout
{
	private static void PositionLabel(Canvas canvas, ChartLayout layout, int seriesIndex, int pointIndex, RectangleF bounds, bool isNegative, int measureWidth)
	{
		ElementList elements = layout.Model().GetDataSeries();
		PageOverlay overlay = elements.ElementAt(seriesIndex).Points().PointAt(pointIndex).ChildShapes();
		SizeF size = CellRenderer2.MeasureCell(canvas, layout, elements, seriesIndex, pointIndex, measureWidth);
		// The label is centred horizontally on the bar: with X=100, Width=40 and a label 20 wide,
		// x = 100 + 20 - 10 = 110.
		float x = bounds.X + bounds.Width / 2f - size.Width / 2f;
		float y = 0f;
		LabelPosition position = overlay.GetAnchor();
		// An Automatic anchor is replaced by the group that the series' type maps to, so the
		// switch below never sees Automatic from this path.
		if (position == LabelPosition.Automatic)
		{
			position = CellRenderer2.GetValueGroup(elements.ElementAt(seriesIndex).NextToken());
		}
		switch (position)
		{
		case LabelPosition.Center:
			y = bounds.Y + bounds.Height / 2f - size.Height / 2f;
			break;
		// The inside anchors are mirrored for negative values: InsideEnd on a negative bar uses
		// the bottom edge, the same spot InsideBase uses for a positive bar.
		case LabelPosition.InsideEnd:
			if (isNegative)
			{
				y = bounds.Y + bounds.Height - size.Height;
				y += -1f;
			}
			else
			{
				y = bounds.Y;
				y += 5f;
			}
			break;
		case LabelPosition.InsideBase:
			if (isNegative)
			{
				y = bounds.Y;
				y += 5f;
			}
			else
			{
				y = bounds.Y + bounds.Height - size.Height;
				y += -1f;
			}
			break;
		// Any other anchor puts the label outside the rectangle: 1 above its top when negative, 5
		// past its bottom otherwise.
		default:
			if (isNegative)
			{
				y = bounds.Y - size.Height;
				y += -1f;
			}
			else
			{
				y = bounds.Y + bounds.Height;
				y += 5f;
			}
			break;
		}
		// For stacked bars the label is pulled back inside the bar. A negative label whose bottom
		// plus CellMargin passes bounds.Bottom ends at bounds.Bottom - CellMargin - size.Height. A
		// positive label above bounds.Y is moved down to bounds.Y.
		if (elements.ElementAt(seriesIndex).IsAnyBaseType(new PatternKind2[] { PatternKind2.StackedBar }))
		{
			if (isNegative)
			{
				if (y + CellRenderer2.CellMargin + size.Height > bounds.Bottom)
				{
					y -= y + CellRenderer2.CellMargin + size.Height - bounds.Bottom;
				}
			}
			else if (y < bounds.Y)
			{
				y += bounds.Y - y;
			}
		}
		// Position rounds half up while size rounds up, so the box is never smaller than the
		// measured text. initialBounds must be set before Layout, and painting uses currentBounds,
		// the result of that layout.
		overlay.GetDocument().initialBounds = new Rectangle(DrawingUtils.RoundHalfUp(x), DrawingUtils.RoundHalfUp(y), DrawingUtils.RoundUp(size.Width), DrawingUtils.RoundUp(size.Height));
		overlay.GetDocument().Layout();
		CellRenderer2.PaintCellBounds(canvas, layout, elements, seriesIndex, pointIndex, overlay.GetDocument().currentBounds);
	}

	internal static void DrawSmoothedPath(Canvas canvas, ChartSeriesGroup series, IList points, Pen pen, Rectangle clip)
	{
		// Graphics state is saved before the clip changes and restored at the end, so the caller's
		// clip is unchanged after drawing.
		GraphicsState state = canvas.Save();
		RectangleF clipBounds = canvas.ClipBounds();
		canvas.SetClip(clip);
		// Smooth line and scatter types keep points whose shapes are pinned, have content or are
		// dirty; other types drop such points from the line.
		bool smooth = false;
		switch (series.NextToken())
		{
		case PatternKind2.LineSmooth:
		case PatternKind2.LineSmoothMarkers:
		case PatternKind2.ScatterSmooth:
		case PatternKind2.ScatterSmoothMarkers:
			smooth = true;
			break;
		}
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] != null)
			{
				PointF point = (PointF)points[i];
				if (LineStyleRenderer.IsPointInsideRect(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
				{
					points[i] = null;
				}
			}
		}
		if (series.HasGaps())
		{
			if (points.Count > 1)
			{
				ArrayList segment = new ArrayList();
				int startIndex = 0;
				ArrayList skipped = new ArrayList();
				for (int index = 0; index < points.Count; index++)
				{
					ShapeElement shape = series.Points().PointAt(index);
					// On radar types the last point takes its flags from the first point's shape.
					if (index == points.Count - 1 && (series.NextToken() == PatternKind2.Radar || series.NextToken() == PatternKind2.RadarMarkers))
					{
						shape = series.Points().PointAt(0);
					}
					// Dropped points do not break the segment; their indices are collected in
					// skipped so DrawPathSegment can step over them when it counts indices.
					if (shape != null && !smooth && (shape.GetIsPinned() || shape.HasContent() || shape.GetIsDirty()))
					{
						skipped.Add(index);
						continue;
					}
					// A missing shape or null point ends the current segment, which is drawn only
					// if it has at least two points.
					if (shape == null || points[index] == null)
					{
						if (segment.Count > 1)
						{
							DrawPathSegment(canvas, pen, segment, clip, startIndex, index, skipped, series);
						}
						segment.Clear();
						skipped.Clear();
						continue;
					}
					PointF point = (PointF)points[index];
					segment.Add(point);
					if (segment.Count == 1)
					{
						startIndex = index;
					}
				}
				if (segment.Count > 1)
				{
					DrawPathSegment(canvas, pen, segment, clip, startIndex, points.Count - 1, skipped, series);
				}
			}
		}
		else if (points.Count > 1)
		{
			ArrayList segment = new ArrayList();
			ShapeElement currentShape = null;
			for (int index = 0; index < points.Count; index++)
			{
				ShapeElement shape = series.Points().PointAt(index);
				// The first usable point starts the segment. The loop below then begins at index 1
				// whatever index that was.
				if (shape == null || smooth || !(shape.GetIsPinned() || shape.HasContent() || shape.GetIsDirty()))
				{
					object first = points[index];
					currentShape = shape;
					if (first != null)
					{
						segment.Add(first);
					}
					break;
				}
			}
			for (int index = 1; index < points.Count; index++)
			{
				object point = points[index];
				ShapeElement shape = series.Points().PointAt(index);
				if (index == points.Count - 1 && (series.NextToken() == PatternKind2.Radar || series.NextToken() == PatternKind2.RadarMarkers))
				{
					shape = series.Points().PointAt(0);
				}
				if (shape != null && !smooth && (shape.GetIsPinned() || shape.HasContent() || shape.GetIsDirty()))
				{
					continue;
				}
				if (shape == null || point == null)
				{
					if (segment.Count > 1)
					{
						DrawSmoothedCurve(canvas, ToPointArray(segment), currentShape);
					}
					segment.Clear();
					currentShape = shape;
					continue;
				}
				// When the next point's command queue differs, the current segment is drawn and a
				// new one starts from its last point. With points A,B,C where C differs, A-B is
				// drawn and B-C starts the next segment, so the two curves join.
				if (!currentShape.CommandQueue().IsSameAs(shape.CommandQueue()) && segment.Count > 1)
				{
					DrawSmoothedCurve(canvas, ToPointArray(segment), currentShape);
					currentShape = shape;
					PointF last = (PointF)segment[segment.Count - 1];
					segment.Clear();
					segment.Add(last);
					segment.Add(point);
					continue;
				}
				segment.Add(point);
				currentShape = shape;
			}
			if (segment.Count > 1)
			{
				DrawSmoothedCurve(canvas, ToPointArray(segment), currentShape);
			}
		}
		canvas.Restore(state);
	}

	private static void DrawPathSegment(Canvas canvas, Pen pen, IList points, Rectangle clip, int startIndex, int endIndex, ArrayList skipped, ChartSeriesGroup series)
	{
		float markerTension = 0.3f;
		float tension = 0.5f;
		int minPoints = 3;
		// Segments of fewer than three points are drawn whole at tension 0.5, or as spaced markers
		// when the inverted flag is set.
		if (points.Count < minPoints)
		{
			PointF[] allPoints = ToPointArray(points);
			if (series.IsInvertedFlag())
			{
				DrawSpacedMarkers(canvas, series.Points(), allPoints, tension, startIndex, endIndex, skipped);
				return;
			}
			canvas.DrawCurve(pen, allPoints, tension);
			return;
		}
		ArrayList run = new ArrayList();
		bool wasInside = false;
		bool wasOutside = false;
		// startIndex and endIndex are recounted here as indices into the series, skipping entries
		// in skipped; the endIndex passed in is not used past this point.
		endIndex = startIndex;
		int index = 0;
		while (index < points.Count)
		{
			PointF point = (PointF)points[index];
			run.Add(point);
			if (run.Count == 1)
			{
				startIndex = endIndex;
			}
			else
			{
				endIndex++;
				while (skipped.Contains(endIndex))
				{
					endIndex++;
				}
			}
			if (run.Count >= 3)
			{
				PointF first = (PointF)run[run.Count - 3];
				PointF middle = (PointF)run[run.Count - 2];
				float slope = (point.Y - middle.Y) / (point.X - middle.X);
				float previousRise = middle.Y - first.Y;
				float rise = point.Y - middle.Y;
				// A point is only tested against the clip when the line turns steep: slope at
				// least 2 in magnitude and a rise at least 8 times the previous one. Otherwise the
				// point just joins the run and the inside/outside state is left unchanged.
				if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
				{
					index++;
					continue;
				}
			}
			bool inside = LineStyleRenderer.IsPointInsideRect(point, clip);
			if (!inside)
			{
				// Leaving the clip after being inside flushes the run at the lower 0.3 tension and
				// restarts it from this point.
				if (wasInside)
				{
					StrokeSpacedMarkers(canvas, pen, ToPointArray(run), markerTension, startIndex, endIndex, skipped, series);
					run.Clear();
					run.Add(point);
					startIndex = endIndex;
					wasInside = false;
					wasOutside = false;
				}
			}
			else if (wasOutside)
			{
				// On re-entry the following points inside the clip are taken in. The run is split
				// two points before the re-entry point: the head is drawn at 0.5, the rest stroked
				// at 0.3.
				int split = run.Count - 2;
				index++;
				while (index < points.Count)
				{
					PointF next = (PointF)points[index];
					if (!LineStyleRenderer.IsPointInsideRect(next, clip))
					{
						break;
					}
					run.Add(next);
					index++;
				}
				// This step back offsets the index++ at the end of the loop, so the first point
				// found outside is examined next.
				index--;
				if (run.Count == 2 || split == 0)
				{
					StrokeSpacedMarkers(canvas, pen, ToPointArray(run), markerTension, startIndex, endIndex, skipped, series);
					run.Clear();
					run.Add(point);
					startIndex = endIndex;
					wasInside = false;
					wasOutside = false;
				}
				else if (run.Count > 2)
				{
					PointF[] head = ToPointArrayRange(run, 0, split);
					if (series.IsInvertedFlag())
					{
						DrawSpacedMarkers(canvas, series.Points(), head, tension, startIndex, startIndex + split, skipped);
					}
					else
					{
						canvas.DrawCurve(pen, head, tension);
					}
					StrokeSpacedMarkers(canvas, pen, ToPointArrayRange(run, split, run.Count - 1), markerTension, startIndex + split, endIndex, skipped, series);
					run.Clear();
					run.Add(point);
					startIndex = endIndex;
					wasInside = false;
					wasOutside = false;
				}
			}
			if (!inside)
			{
				wasOutside = true;
			}
			else
			{
				wasInside = true;
			}
			index++;
		}
		// A leftover run is stroked at 0.3 if it was last inside the clip, otherwise drawn at 0.5
		// or as markers.
		if (run.Count > 1)
		{
			if (wasInside)
			{
				StrokeSpacedMarkers(canvas, pen, ToPointArray(run), markerTension, startIndex, endIndex, skipped, series);
				return;
			}
			PointF[] remaining = ToPointArray(run);
			if (series.IsInvertedFlag())
			{
				DrawSpacedMarkers(canvas, series.Points(), remaining, tension, startIndex, endIndex, skipped);
				return;
			}
			canvas.DrawCurve(pen, remaining, tension);
		}
	}
}
