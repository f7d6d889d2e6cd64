/*
 * Draws one three-dimensional segment running from startValue to startValue + valueDelta, either
 * as a flat-sided block or as an elliptical tube, onto the node's brush and line objects. Both
 * drawing methods measure each end's distance from the preview header band's centre X, and scale
 * each end's size by startScale or endScale. DrawArcOutline samples each end ellipse into a
 * Hashtable keyed by whole degrees 0 to 360, filled through AddEllipsePoints. FindEdgePoints then
 * picks each ellipse's top and bottom points, which bound the shaded faces and the joining lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayoutHelper
{
	private static void DrawArcSegments(Canvas canvas, LayoutNode node, PagePreview preview, float center, float height, float width, float startValue, float valueDelta, float endScale, float startScale)
	{
		BrushFactory brushes = node.GetChildLayoutField();
		LineFormat line = node.GetMainController();
		// Indices 0 to 3 form the base quad: 0 and 3 are the start end, and 1 and 2 are the end
		// end. Index n + 4 is the point above corner n.
		PointF[] corners = new PointF[8];
		float baseValue = preview.HeaderBandHost().CenterX();
		float value = startValue;
		int offset = 3;
		float depth = width * startScale;
		float rise = height * startScale;
		// For example, center 200, height 100 and startScale 0.6 gives level 200 - 100 * 0.4 / 2 =
		// 180, so smaller scales move the end upward.
		float level = center - height * (1f - startScale) / 2f;
		int row = 0;
		while (row < 2)
		{
			float span;
			int firstCorner;
			int secondCorner;
			// The span is twice the distance from baseValue. For example, baseValue 100 and value
			// 80 gives span 40, built with corner kinds 0 and 3. A value of 110 gives span 20,
			// with kinds 1 and 2.
			if (value <= baseValue)
			{
				span = 2f * (baseValue - value);
				firstCorner = 0;
				secondCorner = 3;
			}
			else
			{
				span = 2f * (value - baseValue);
				firstCorner = 1;
				secondCorner = 2;
			}
			corners[row] = BarChartLayout.GetCornerPoint(preview, level, span, depth, firstCorner);
			corners[row + 4].X = corners[row].X;
			corners[row + 4].Y = corners[row].Y - rise;
			corners[row + offset] = BarChartLayout.GetCornerPoint(preview, level, span, depth, secondCorner);
			corners[row + offset + 4].X = corners[row + offset].X;
			corners[row + offset + 4].Y = corners[row + offset].Y - rise;
			// The first pass writes slots 0 and 3 for the start end. From here on, slots 1 and 2
			// receive the end end, with values, level and sizes based on endScale.
			offset = 1;
			value += valueDelta;
			level = center - height * (1f - endScale) / 2f;
			depth = width * endScale;
			rise = height * endScale;
			row++;
		}
		// A zero-length segment skips the front and top faces and draws only the start face, at
		// shade 0.5.
		if (valueDelta != 0f)
		{
			GraphicsPath front = new GraphicsPath();
			front.AddPolygon(new PointF[4]
			{
				corners[0],
				corners[1],
				corners[5],
				corners[4]
			});
			brushes.FillArea(front);
			GraphicsPath cap = new GraphicsPath();
			cap.AddPolygon(new PointF[4]
			{
				corners[4],
				corners[5],
				corners[6],
				corners[7]
			});
			brushes.FillArea(cap, 0.6666667f);
			line.DrawPath(front);
			line.DrawPath(cap);
		}
		// Only the end face that faces forward is drawn: the end face (1, 2, 6, 5) when the
		// segment grows, and the start face when it shrinks.
		if (valueDelta > 0f)
		{
			GraphicsPath side = new GraphicsPath();
			side.AddPolygon(new PointF[4]
			{
				corners[1],
				corners[2],
				corners[6],
				corners[5]
			});
			brushes.FillArea(side, 0.5f);
			line.DrawPath(side);
			return;
		}
		if (valueDelta < 0f)
		{
			GraphicsPath side = new GraphicsPath();
			side.AddPolygon(new PointF[4]
			{
				corners[0],
				corners[3],
				corners[7],
				corners[4]
			});
			brushes.FillArea(side, 0f);
			line.DrawPath(side);
			return;
		}
		GraphicsPath flat = new GraphicsPath();
		flat.AddPolygon(new PointF[4]
		{
			corners[0],
			corners[3],
			corners[7],
			corners[4]
		});
		brushes.FillArea(flat, 0.5f);
		line.DrawPath(flat);
	}

	private static void DrawArcOutline(Canvas canvas, LayoutNode node, PagePreview preview, float center, float height, float width, float startValue, float valueDelta, float endScale, float startScale)
	{
		BrushFactory brushes = node.GetChildLayoutField();
		float baseValue = preview.HeaderBandHost().CenterX();
		Hashtable startPoints = new Hashtable();
		Hashtable endPoints = new Hashtable();
		float middle = center - height / 2f;
		// Each angle from 0 to 90 fills four symmetric keys. Together they cover every key from 0
		// to 360, 361 entries, which the curve copy below relies on.
		for (int angle = 0; angle <= 90; angle++)
		{
			double radians = angle * 3.141592653589793 / 180.0;
			float startRadius = (float)(width * startScale * Math.Cos(radians));
			float upper = (float)(middle - height * startScale / 2f * Math.Sin(radians));
			float lower = (float)(middle + height * startScale / 2f * Math.Sin(radians));
			if (startValue <= baseValue)
			{
				AddEllipsePoints(startPoints, preview, angle, upper, lower, 2f * (baseValue - startValue), startRadius, 0, 3);
			}
			else
			{
				AddEllipsePoints(startPoints, preview, angle, upper, lower, 2f * (startValue - baseValue), startRadius, 1, 2);
			}
			float endValue = startValue + valueDelta;
			float endRadius = (float)(width * endScale * Math.Cos(radians));
			upper = (float)(middle - height * endScale / 2f * Math.Sin(radians));
			lower = (float)(middle + height * endScale / 2f * Math.Sin(radians));
			if (endValue <= baseValue)
			{
				AddEllipsePoints(endPoints, preview, angle, upper, lower, 2f * (baseValue - endValue), endRadius, 0, 3);
			}
			else
			{
				AddEllipsePoints(endPoints, preview, angle, upper, lower, 2f * (endValue - baseValue), endRadius, 1, 2);
			}
		}
		PointF lowestStart;
		PointF highestStart;
		PointF lowestEnd;
		PointF highestEnd;
		int lowestKey;
		int highestKey;
		int lowestEndKey;
		int highestEndKey;
		FindEdgePoints(startPoints, out lowestStart, out highestStart, out lowestKey, out highestKey);
		FindEdgePoints(endPoints, out lowestEnd, out highestEnd, out lowestEndKey, out highestEndKey);
		if (valueDelta != 0f)
		{
			int startAngle = 90;
			int endAngle = 270;
			int border = preview.BorderSize();
			float segment = 7.5f;
			// Faces are cut from the start ellipse to the end ellipse across the half from 90 -
			// border to 270 - border degrees, normally in 7.5-degree steps.
			float position = startAngle - border;
			while (position <= endAngle - border)
			{
				int index = (int)(position % 360f);
				PointF startFirst = (PointF)startPoints[index];
				PointF endFirst = (PointF)endPoints[index];
				// The first face starts exactly at the top points rather than at the sampled key.
				if (position == startAngle - border)
				{
					startFirst = highestStart;
					endFirst = highestEnd;
				}
				float step = segment;
				float offset = position - startAngle;
				// The step doubles at these offsets, so fewer, wider faces surround the brightest
				// part of the shading.
				if ((offset == 30f && border <= 30) || offset == 75f || (offset == 120f && border > 30))
				{
					step = 2f * segment;
				}
				// When border is not a multiple of 7.5, the first face is shortened so that later
				// faces fall on the 7.5 grid. For example, border 20 starts at 70 with step 5,
				// then continues 75, 82.5 and so on.
				if (position == startAngle - border && border % segment != 0f)
				{
					step = border % segment;
				}
				int lastIndex = (position + step > endAngle - border) ? ((endAngle - border) % 360) : ((int)((position + step) % 360f));
				PointF startLast = (PointF)startPoints[lastIndex];
				PointF endLast = (PointF)endPoints[lastIndex];
				// The last face is clamped to the end angle and closed on the bottom points.
				if (position + step >= endAngle - border)
				{
					startLast = lowestStart;
					endLast = lowestEnd;
				}
				GraphicsPath face = new GraphicsPath();
				face.AddLine(startFirst, startLast);
				face.AddLine(startLast, endLast);
				face.AddLine(endLast, endFirst);
				face.AddLine(endFirst, startFirst);
				float shade;
				// The shade rises linearly to about 1 and then falls. The peak is at offset 120
				// when border is outside 0 to 30, where 0.6666667 + 0.5 * 120 / 180 = 1. Otherwise
				// it is at offset 30, where 0.9166667 + 0.5 * 30 / 180 = 1.
				if (border < 0 || border > 30)
				{
					if (offset <= 120f)
					{
						shade = 0.6666667f + 0.5f * (offset / 180f);
					}
					else
					{
						shade = 1.3333334f - 0.5f * (offset / 180f);
					}
				}
				else if (offset <= 30f)
				{
					shade = 0.9166667f + 0.5f * (offset / 180f);
				}
				else
				{
					shade = 1.0833334f - 0.5f * (offset / 180f);
				}
				// An exact shade of 1 is nudged down to about 0.9889 before filling.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				brushes.FillArea(face, shade);
				face.Dispose();
				// The two additions advance the position by step.
				position += step - segment;
				position += segment;
			}
		}
		LineFormat line = node.GetMainController();
		PointF[] startCurve = new PointF[startPoints.Count];
		PointF[] endCurve = new PointF[endPoints.Count];
		for (int key = 0; key <= 360; key++)
		{
			// Keys 0 and 360 come from angle 0, where sin is zero and upper equals lower, so the
			// open curve still starts and ends on the same point.
			startCurve[key] = (PointF)startPoints[key];
			endCurve[key] = (PointF)endPoints[key];
		}
		GraphicsPath startPath = new GraphicsPath();
		startPath.AddCurve(startCurve);
		GraphicsPath endPath = new GraphicsPath();
		endPath.AddCurve(endCurve);
		// With no shadow, each ellipse is reduced to a single top-to-bottom line. Otherwise the
		// forward-facing ellipse is filled, at 0.7 for the end and 0 for the start, and the other
		// ellipse's points are passed to BarChartLayout.DrawArc.
		if (preview.ShadowSize() == 0)
		{
			line.DrawLine(highestStart.X, highestStart.Y, lowestStart.X, lowestStart.Y);
			line.DrawLine(highestEnd.X, highestEnd.Y, lowestEnd.X, lowestEnd.Y);
		}
		else if (valueDelta > 0f)
		{
			brushes.FillArea(endPath, 0.7f);
			line.DrawPath(endPath);
			BarChartLayout.DrawArc(canvas, node, lowestKey, highestKey, startPoints);
		}
		else if (valueDelta < 0f)
		{
			brushes.FillArea(startPath, 0f);
			line.DrawPath(startPath);
			BarChartLayout.DrawArc(canvas, node, lowestKey, highestKey, endPoints);
		}
		else
		{
			brushes.FillArea(startPath, 0.7f);
			line.DrawPath(startPath);
		}
		// The top and bottom points of both ellipses are joined to outline the tube's silhouette.
		if (valueDelta != 0f)
		{
			line.DrawLine(highestStart.X, highestStart.Y, highestEnd.X, highestEnd.Y);
			line.DrawLine(lowestStart.X, lowestStart.Y, lowestEnd.X, lowestEnd.Y);
		}
		startPath.Dispose();
		endPath.Dispose();
	}

	private static void AddEllipsePoints(Hashtable points, PagePreview preview, int angle, float upper, float lower, float span, float radius, int nearCorner, int farCorner)
	{
		// Keys 180 - angle and 180 + angle use nearCorner. Keys angle and 360 - angle use
		// farCorner. When keys coincide, at angle 0 (180) and angle 90 (90 and 270), the first
		// point added is kept.
		if (!points.ContainsKey(180 - angle))
		{
			points.Add(180 - angle, BarChartLayout.GetCornerPoint(preview, upper, span, radius, nearCorner));
		}
		if (!points.ContainsKey(180 + angle))
		{
			points.Add(180 + angle, BarChartLayout.GetCornerPoint(preview, lower, span, radius, nearCorner));
		}
		if (!points.ContainsKey(angle))
		{
			points.Add(angle, BarChartLayout.GetCornerPoint(preview, upper, span, radius, farCorner));
		}
		if (!points.ContainsKey(360 - angle))
		{
			points.Add(360 - angle, BarChartLayout.GetCornerPoint(preview, lower, span, radius, farCorner));
		}
	}

	private static void FindEdgePoints(Hashtable points, out PointF lowest, out PointF highest, out int lowestKey, out int highestKey)
	{
		lowest = PointF.Empty;
		highest = PointF.Empty;
		lowestKey = 0;
		highestKey = 0;
		IDictionaryEnumerator enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PointF point = (PointF)enumerator.Value;
			// Lowest means the largest Y and highest means the smallest Y. On ties, the first
			// point enumerated wins, and Hashtable enumeration order is not defined.
			if (lowest == PointF.Empty || point.Y > lowest.Y)
			{
				lowest = point;
				lowestKey = (int)enumerator.Key;
			}
			if (highest == PointF.Empty || point.Y < highest.Y)
			{
				highest = point;
				highestKey = (int)enumerator.Key;
			}
		}
	}
}
