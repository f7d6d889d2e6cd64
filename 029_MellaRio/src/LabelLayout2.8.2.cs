/*
 * Draws a gauge-like shape from an outer and an inner elliptical outline, the inner one shifted
 * vertically by x, each sampled once per degree into a Hashtable keyed 0 to 360. DrawGaugeArcs
 * builds both point sets by mirroring a 0–90° quarter into four quadrants. It then asks
 * GetExtremePoints for each set's largest-Y and smallest-Y points and, when x is nonzero, fills a
 * band of shaded quadrilaterals between the outlines. It ends by filling or outlining according to
 * ScrollStep and the sign of x, and joins the outlines at their extreme points.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout2
{
	/// <summary>
	/// The outer outline has horizontal radius angleDist * weight and vertical radius angle *
	/// weight / 2 around the midline borderDistance - angle / 2; the inner outline uses
	/// slavePointInterval in place of weight.
	/// </summary>
	private static void DrawGaugeArcs(Canvas worksheet, DrawingElement page, SheetPreview drawTool, float borderDistance, float angle, float angleDist, float ray, float x, float slavePointInterval, float weight)
	{
		CanvasRenderer renderer = page.GetCanvas();
		float top = ray;
		float center = drawTool.GetHeaderStyles().GetCenterY();
		Hashtable outerPoints = new Hashtable();
		Hashtable innerPoints = new Hashtable();
		float middle = borderDistance - angle / 2f;
		// Each degree d in 0..90 yields the keys d, 180 - d, 180 + d and 360 - d, so the loop
		// fills every key from 0 to 360.
		for (int degree = 0; degree <= 90; degree++)
		{
			double radians = degree * Math.PI / 180d;
			float offsetX = (float)(angleDist * weight * Math.Cos(radians));
			float upperY = (float)(middle - angle * weight / 2f * Math.Sin(radians));
			float lowerY = (float)(middle + angle * weight / 2f * Math.Sin(radians));
			float height;
			// GetArcPoint modes 0 and 3 are used when the outline top lies at or above the header
			// centre, and modes 1 and 2 otherwise; the height passed is twice their distance.
			if (top <= center)
			{
				height = 2f * (center - top);
				// At d = 0 both 180 - d and 180 + d give 180, and at d = 90 the keys 90 and 270
				// each come up twice; Hashtable.Add throws on a duplicate, hence the ContainsKey
				// guards.
				if (!outerPoints.ContainsKey(180 - degree))
				{
					outerPoints.Add(180 - degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, offsetX, 0));
				}
				if (!outerPoints.ContainsKey(180 + degree))
				{
					outerPoints.Add(180 + degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, offsetX, 0));
				}
				if (!outerPoints.ContainsKey(degree))
				{
					outerPoints.Add(degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, offsetX, 3));
				}
				if (!outerPoints.ContainsKey(360 - degree))
				{
					outerPoints.Add(360 - degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, offsetX, 3));
				}
			}
			else
			{
				height = 2f * (top - center);
				if (!outerPoints.ContainsKey(180 - degree))
				{
					outerPoints.Add(180 - degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, offsetX, 1));
				}
				if (!outerPoints.ContainsKey(180 + degree))
				{
					outerPoints.Add(180 + degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, offsetX, 1));
				}
				if (!outerPoints.ContainsKey(degree))
				{
					outerPoints.Add(degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, offsetX, 2));
				}
				if (!outerPoints.ContainsKey(360 - degree))
				{
					outerPoints.Add(360 - degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, offsetX, 2));
				}
			}
			// The inner outline repeats the same construction, with its top moved by x.
			float innerTop = top + x;
			float innerOffsetX = (float)(angleDist * slavePointInterval * Math.Cos(radians));
			upperY = (float)(middle - angle * slavePointInterval / 2f * Math.Sin(radians));
			lowerY = (float)(middle + angle * slavePointInterval / 2f * Math.Sin(radians));
			if (innerTop <= center)
			{
				height = 2f * (center - innerTop);
				if (!innerPoints.ContainsKey(180 - degree))
				{
					innerPoints.Add(180 - degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, innerOffsetX, 0));
				}
				if (!innerPoints.ContainsKey(180 + degree))
				{
					innerPoints.Add(180 + degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, innerOffsetX, 0));
				}
				if (!innerPoints.ContainsKey(degree))
				{
					innerPoints.Add(degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, innerOffsetX, 3));
				}
				if (!innerPoints.ContainsKey(360 - degree))
				{
					innerPoints.Add(360 - degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, innerOffsetX, 3));
				}
			}
			else
			{
				height = 2f * (innerTop - center);
				if (!innerPoints.ContainsKey(180 - degree))
				{
					innerPoints.Add(180 - degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, innerOffsetX, 1));
				}
				if (!innerPoints.ContainsKey(180 + degree))
				{
					innerPoints.Add(180 + degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, innerOffsetX, 1));
				}
				if (!innerPoints.ContainsKey(degree))
				{
					innerPoints.Add(degree, GeometryHelper.GetArcPoint(drawTool, upperY, height, innerOffsetX, 2));
				}
				if (!innerPoints.ContainsKey(360 - degree))
				{
					innerPoints.Add(360 - degree, GeometryHelper.GetArcPoint(drawTool, lowerY, height, innerOffsetX, 2));
				}
			}
		}
		PointF outerSlave;
		PointF outerMaster;
		int outerSlaveAngle;
		int outerMasterAngle;
		PointF innerSlave;
		PointF innerMaster;
		int innerSlaveAngle;
		int innerMasterAngle;
		GetExtremePoints(outerPoints, out outerSlave, out outerMaster, out outerSlaveAngle, out outerMasterAngle);
		GetExtremePoints(innerPoints, out innerSlave, out innerMaster, out innerSlaveAngle, out innerMasterAngle);
		if (x != 0f)
		{
			int firstAngle = 90;
			int lastAngle = 270;
			int spacing = drawTool.GridSpacing();
			float step = 7.5f;
			// Segments run from 90 - spacing to 270 - spacing in 7.5-degree steps, truncated to
			// integer keys. For example, spacing 20 gives a first segment from 70 to 75 (span 20 %
			// 7.5 = 5), then 75 to 82.5, which is read through keys 75 and 82.
			float current = firstAngle - spacing;
			while (current <= lastAngle - spacing)
			{
				int startKey = (int)(current % 360f);
				PointF outerStart = (PointF)outerPoints[startKey];
				PointF innerStart = (PointF)innerPoints[startKey];
				// The first segment starts at the smallest-Y extreme points instead of at the
				// sampled key.
				if (current == firstAngle - spacing)
				{
					outerStart = outerMaster;
					innerStart = innerMaster;
				}
				float span = step;
				float offset = current - firstAngle;
				// At these offsets from 90 degrees, a single segment covers two steps.
				if ((offset == 30f && spacing <= 30) || offset == 75f || (offset == 120f && spacing > 30))
				{
					span = 2f * step;
				}
				if (current == firstAngle - spacing && spacing % step != 0f)
				{
					span = spacing % step;
				}
				// The end angle is clamped to 270 - spacing, and a segment that reaches it ends at
				// the largest-Y extreme points.
				int endKey = (current + span > lastAngle - spacing) ? (lastAngle - spacing) % 360 : (int)((current + span) % 360f);
				PointF outerEnd = (PointF)outerPoints[endKey];
				PointF innerEnd = (PointF)innerPoints[endKey];
				if (current + span >= lastAngle - spacing)
				{
					outerEnd = outerSlave;
					innerEnd = innerSlave;
				}
				GraphicsPath segment = new GraphicsPath();
				segment.AddLine(outerStart, outerEnd);
				segment.AddLine(outerEnd, innerEnd);
				segment.AddLine(innerEnd, innerStart);
				segment.AddLine(innerStart, outerStart);
				float shade;
				// Shade changes linearly by 0.5/180 per degree of offset. It peaks at 1 at offset
				// 120 when spacing is outside 0..30, and at offset 30 otherwise.
				if (spacing < 0 || spacing > 30)
				{
					shade = (offset <= 120f) ? (0.6666667f + 0.5f * (offset / 180f)) : (1.3333334f - 0.5f * (offset / 180f));
				}
				else
				{
					shade = (offset <= 30f) ? (0.9166667f + 0.5f * (offset / 180f)) : (1.0833334f - 0.5f * (offset / 180f));
				}
				// A shade of exactly 1 is lowered by 1/90 before filling.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				renderer.FillPath(segment, shade);
				segment.Dispose();
				// Together these two additions advance current by exactly span.
				current += span - step;
				current += step;
			}
		}
		PathBuilder builder = page.GetStyleSet();
		PointF[] outerCurve = new PointF[outerPoints.Count];
		PointF[] innerCurve = new PointF[innerPoints.Count];
		// Both tables hold exactly the keys 0 to 360 (361 entries), so the arrays sized by Count
		// are filled in angle order for AddCurve.
		for (int index = 0; index <= 360; index++)
		{
			outerCurve[index] = (PointF)outerPoints[index];
			innerCurve[index] = (PointF)innerPoints[index];
		}
		GraphicsPath outerPath = new GraphicsPath();
		outerPath.AddCurve(outerCurve);
		GraphicsPath innerPath = new GraphicsPath();
		innerPath.AddCurve(innerCurve);
		// With ScrollStep 0, only the chords between each outline's extreme points are drawn.
		// Otherwise, the sign of x chooses which curve is filled and outlined, and for negative x
		// DrawEdge receives the inner points with the outer extreme angles.
		if (drawTool.ScrollStep() == 0)
		{
			builder.DrawLine(outerMaster.X, outerMaster.Y, outerSlave.X, outerSlave.Y);
			builder.DrawLine(innerMaster.X, innerMaster.Y, innerSlave.X, innerSlave.Y);
		}
		else if (x > 0f)
		{
			renderer.FillPath(innerPath, 0.7f);
			builder.DrawPath(innerPath);
			GeometryHelper.DrawEdge(worksheet, page, outerSlaveAngle, outerMasterAngle, outerPoints);
		}
		else if (x < 0f)
		{
			renderer.FillPath(outerPath, 0f);
			builder.DrawPath(outerPath);
			GeometryHelper.DrawEdge(worksheet, page, outerSlaveAngle, outerMasterAngle, innerPoints);
		}
		else
		{
			renderer.FillPath(outerPath, 0.7f);
			builder.DrawPath(outerPath);
		}
		// Offset outlines are joined by lines at both pairs of matching extreme points.
		if (x != 0f)
		{
			builder.DrawLine(outerMaster.X, outerMaster.Y, innerMaster.X, innerMaster.Y);
			builder.DrawLine(outerSlave.X, outerSlave.Y, innerSlave.X, innerSlave.Y);
		}
		outerPath.Dispose();
		innerPath.Dispose();
	}

	/// <summary>
	/// Scans every entry once and returns the point with the largest Y as slave and the smallest Y
	/// as master, together with their degree keys. On a tie, the entry the enumeration reaches
	/// first is kept. A point equal to PointF.Empty is treated as unset, so the next entry replaces
	/// it, and an empty table yields Empty points with angles 0.
	/// </summary>
	private static void GetExtremePoints(Hashtable hashtable, out PointF slavePoint, out PointF masterPoint, out int slaveAngle, out int masterAngle)
	{
		slavePoint = PointF.Empty;
		masterPoint = PointF.Empty;
		slaveAngle = 0;
		masterAngle = 0;
		IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PointF pointF = (PointF)enumerator.Value;
			if (slavePoint == PointF.Empty || pointF.Y > slavePoint.Y)
			{
				slavePoint = pointF;
				slaveAngle = (int)enumerator.Key;
			}
			if (masterPoint == PointF.Empty || pointF.Y < masterPoint.Y)
			{
				masterPoint = pointF;
				masterAngle = (int)enumerator.Key;
			}
		}
	}
}
