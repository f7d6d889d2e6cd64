/*
 * Draws a chart series as connected lines clipped to a plot rectangle, either as smoothed path
 * segments or as straight polylines. DrawSeriesLines splits the point list into runs at null
 * points and at points without a format, and skips points whose format is expanded, locked or
 * dirty. In the straight case it also starts a new run wherever the main controller changes. Each
 * straight run goes to DrawPointLine, which drops near-duplicate points and uses GetAngle to break
 * the run at sharp turns. DrawSegment then draws each piece with the format's controller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct BarChartLayout {
	internal static void DrawSeriesLines(Canvas canvas, ChartSeries2 series, ArrayList points, Rectangle bounds) {
		// The state and smoothing mode saved here are put back at the end, with smoothing first,
		// so the caller's canvas is left as it was.
		GraphicsState graphicsState = canvas.Save();
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.HighQuality);
		RectangleF clipBounds = canvas.ClipBounds();
		canvas.SetClip(bounds);
		// This changes the caller's list: any point whose coordinates divided by 10 pass
		// IsPointInRectangleF against the earlier clip bounds becomes null, which later ends a
		// run.
		for (int i = 0; i < points.Count; i++) {
			if (points[i] != null) {
				PointF pointF = (PointF)points[i];
				if (IsPointInRectangleF(new PointF(pointF.X / 10f, pointF.Y / 10f), clipBounds)) {
					points[i] = null;
				}
			}
		}
		if (points.Count > 1) {
			if (series.IsSmooth()) {
				ArrayList segment = new ArrayList();
				for (int i = 0; i < points.Count; i++) {
					LayoutNode pointFormat = series.Points().GetSample(i);
					// On radar charts the last point closes the loop, so it is drawn with the
					// first sample's format.
					if (i == points.Count - 1 && (series.NextToken() == PatternKind2.Radar || series.NextToken() == PatternKind2.RadarMarkers)) {
						pointFormat = series.Points().GetSample(0);
					}
					// Flagged points are skipped without ending the current segment, so their
					// neighbours are joined directly.
					if (pointFormat != null && (pointFormat.GetIsExpanded() || pointFormat.GetIsLocked() || pointFormat.GetIsDirty())) {
						continue;
					}
					if (pointFormat == null || points[i] == null) {
						if (segment.Count > 1) {
							AppendPathSegments(canvas, series, segment, bounds);
						}
						segment.Clear();
						continue;
					}
					PointF pointF = (PointF)points[i];
					segment.Add(pointF);
				}
				if (segment.Count > 1) {
					AppendPathSegments(canvas, series, segment, bounds);
				}
			} else {
				ArrayList line = new ArrayList();
				LayoutNode lineFormat = null;
				// Finds the first unflagged sample to seed the run's format; its point is only
				// added if it is not null.
				for (int first = 0; first < points.Count; first++) {
					LayoutNode firstFormat = series.Points().GetSample(first);
					if (firstFormat != null && (firstFormat.GetIsExpanded() || firstFormat.GetIsLocked() || firstFormat.GetIsDirty())) {
						continue;
					}
					lineFormat = firstFormat;
					if (points[first] != null) {
						line.Add(points[first]);
					}
					break;
				}
				for (int j = 1; j < points.Count; j++) {
					object point = points[j];
					LayoutNode pointFormat = series.Points().GetSample(j);
					if (j == points.Count - 1 && (series.NextToken() == PatternKind2.Radar || series.NextToken() == PatternKind2.RadarMarkers)) {
						pointFormat = series.Points().GetSample(0);
					}
					if (pointFormat != null && (pointFormat.GetIsExpanded() || pointFormat.GetIsLocked() || pointFormat.GetIsDirty())) {
						continue;
					}
					if (pointFormat == null || point == null) {
						if (line.Count > 1) {
							DrawPointLine(canvas, ToPointArray(line), lineFormat);
						}
						line.Clear();
						lineFormat = pointFormat;
						continue;
					}
					// When the controller changes, the current line is drawn, and the new line
					// restarts from its last point so the two lines still meet.
					if (!lineFormat.GetMainController().IsSameAs(pointFormat.GetMainController()) && line.Count > 1) {
						DrawPointLine(canvas, ToPointArray(line), lineFormat);
						lineFormat = pointFormat;
						PointF lastPoint = (PointF)line[line.Count - 1];
						line.Clear();
						line.Add(lastPoint);
						line.Add(point);
						continue;
					}
					line.Add(point);
					lineFormat = pointFormat;
				}
				if (line.Count > 1) {
					DrawPointLine(canvas, ToPointArray(line), lineFormat);
				}
			}
		}
		canvas.SetSmoothingMode(smoothingMode);
		canvas.Restore(graphicsState);
	}

	/// <summary>
	/// Returns the angle at pointF_1, in radians, by the law of cosines. For (0,0),(1,0),(2,0),
	/// a=1, c=1, b=2, so the value is -1 and the angle is pi, a straight line. If pointF_2 returns
	/// to (0,0), b=0 and the angle is 0. A zero a or c gives NaN, and NaN fails the 30-degree test
	/// in DrawPointLine.
	/// </summary>
	private static double GetAngle(PointF pointF_0, PointF pointF_1, PointF pointF_2) {
		double a = Math.Sqrt(Math.Pow(pointF_1.Y - pointF_0.Y, 2.0) + Math.Pow(pointF_1.X - pointF_0.X, 2.0));
		double c = Math.Sqrt(Math.Pow(pointF_2.Y - pointF_1.Y, 2.0) + Math.Pow(pointF_2.X - pointF_1.X, 2.0));
		double b = Math.Sqrt(Math.Pow(pointF_2.Y - pointF_0.Y, 2.0) + Math.Pow(pointF_2.X - pointF_0.X, 2.0));
		double value = (Math.Pow(a, 2.0) + Math.Pow(c, 2.0) - Math.Pow(b, 2.0)) / (2.0 * a * c);
		return Math.Acos(value);
	}

	private static void DrawPointLine(Canvas canvas, PointF[] points, LayoutNode format) {
		// Callers pass at least two points, so this case draws a single line.
		if (points.Length < 3) {
			format.GetMainController().DrawLine(points[0], points[1]);
			return;
		}
		RemoveClosePoints(ref points);
		ArrayList arrayList = new ArrayList();
		PointF pointF = points[0];
		PointF pointF2 = points[1];
		arrayList.Add(pointF);
		arrayList.Add(pointF2);
		for (int i = 2; i < points.Length; i++) {
			PointF pointF3 = points[i];
			double num = GetAngle(pointF, pointF2, pointF3);
			num = num * 180.0 / Math.PI;
			// A turn sharper than 30 degrees ends the current piece, and the sharp edge is drawn
			// as its own line.
			if (num < 30.0) {
				DrawSegment(canvas, arrayList, format);
				format.GetMainController().DrawLine(pointF2, pointF3);
				pointF = pointF2;
				pointF2 = pointF3;
				arrayList.Clear();
				arrayList.Add(pointF);
				arrayList.Add(pointF2);
			} else {
				arrayList.Add(pointF3);
				pointF = pointF2;
				pointF2 = pointF3;
			}
		}
		if (arrayList.Count > 1) {
			DrawSegment(canvas, arrayList, format);
		}
	}

	private static void DrawSegment(Canvas canvas, ArrayList points, LayoutNode format) {
		if (points.Count == 2) {
			format.GetMainController().DrawLine((PointF)points[0], (PointF)points[1]);
			return;
		}
		// Three or more points go into one polyline path, so the joints are drawn as path joins.
		// The pen and path are disposed here.
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] pointArray = ToPointArray(points);
		graphicsPath.AddLines(pointArray);
		Pen pen = format.GetMainController().CreatePenForPath(graphicsPath);
		canvas.DrawPath(pen, graphicsPath);
		pen.Dispose();
		graphicsPath.Dispose();
	}

	private static void RemoveClosePoints(ArrayList points) {
		PointF last = PointF.Empty;
		if (points.Count > 0) {
			last = (PointF)points[0];
		}
		for (int i = 1; i < points.Count; i++) {
			PointF current = (PointF)points[i];
			if (points.Count <= 2) {
				return;
			}
			// Each point is compared with the last kept point, not with its neighbour, and the
			// removal stops once two points would remain.
			if (Math.Abs(last.X - current.X) < 1f && Math.Abs(last.Y - current.Y) < 1f) {
				points.RemoveAt(i);
				i--;
			} else {
				last = (PointF)points[i];
			}
		}
	}

	private static void RemoveClosePoints(ref PointF[] points) {
		PointF empty = PointF.Empty;
		if (points.Length > 0) {
			empty = points[0];
		}
		int num = 0;
		int num2 = 1;
		bool[] dropped = new bool[points.Length];
		while (num2 < points.Length) {
			PointF pointF = points[num2];
			// At least two points always survive. For example, with (0,0),(0.5,0),(0.9,0),(1.5,0),
			// the middle two are dropped, and the loop then stops, so (1.5,0) is kept without
			// being checked.
			if (points.Length - num <= 2) {
				break;
			}
			if (Math.Abs(empty.X - pointF.X) < 1f && Math.Abs(empty.Y - pointF.Y) < 1f) {
				// The removed slot is marked apart from the point, so a real point at (0,0) is
				// kept during compaction.
				dropped[num2] = true;
				num++;
			} else {
				empty = points[num2];
			}
			num2++;
		}
		if (num > 0) {
			PointF[] array = new PointF[points.Length - num];
			int num3 = 0;
			int num4 = 0;
			while (num4 < points.Length) {
				if (!dropped[num4]) {
					array[num3] = points[num4];
					num3++;
				}
				num4++;
			}
			points = array;
		}
	}

	internal static PointF[] ToPointArray(IList list) {
		PointF[] array = new PointF[list.Count];
		for (int i = 0; i < list.Count; i++) {
			// Each element must be a boxed PointF; the callers only pass lists without nulls.
			array[i] = (PointF)list[i];
		}
		return array;
	}
}
