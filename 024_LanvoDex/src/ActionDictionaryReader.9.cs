/*
 * Converts path data into drawing geometry. BuildCurvedPath turns an arc segment into up to four
 * curve arrays: it finds a circle center and radii, splits the circle's bounding box into four
 * quadrant boxes, keeps the quadrants between the start and end points and trims the end quadrants
 * to those points. Other methods mirror a point, copy indexed hashtable numbers into a
 * PathElement, build a four-value path element from dictionary entries and attach it to a layout
 * node, and emit one path dictionary per character with x advanced by glyph widths.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ActionDictionaryReader
{
	internal ArrayList BuildCurvedPath(PdfDictionary3 dictionary, ref ActionDictionaryReader.PathSegment segment, ActionDictionaryReader.PathSegment previous, SizeF pageSize, bool flag, float startX, float startY)
	{
		// Only startY goes through GetDifference with the page height. The output control-point y
		// values get the same mapping at the end, so the arc math runs in this mapped space.
		startY = this.GetDifference(startY, pageSize.Height);
		ArrayList curves = new ArrayList();
		// Indices 4 and 3 of aakn act as flags; any nonzero value counts as set.
		float sweepFlag = (float)segment.aakn[4];
		float largeArcFlag = (float)segment.aakn[3];
		// The default circle is centered on the chord midpoint with radius half the chord. For
		// start (0,0) and end (6,8), halfWidth is 3, halfHeight is 4, the radius is 5 and the
		// center is (3,4).
		float halfWidth = ((float)segment.aakn[5] - startX) / 2f;
		float halfHeight = ((float)segment.aakn[6] - startY) / 2f;
		float radiusX = (float)Math.Sqrt((double)(halfWidth * halfWidth + halfHeight * halfHeight));
		float radiusY = radiusX;
		float centerX = startX + halfWidth;
		float centerY = startY + halfHeight;
		// These keep the chord midpoint so the flag steps below can mirror the center across it.
		float midX = centerX;
		float midY = centerY;
		// Requested radii (aakn[0], aakn[1]) no larger than the half chord are ignored, and the
		// half-chord circle is kept. A larger radius moves the center onto the chord's
		// perpendicular bisector, at distance sqrt(r² − halfChord²) from the midpoint; for r = 13
		// and halfChord = 5 that distance is 12.
		if (radiusX < (float)segment.aakn[0] || radiusY < (float)segment.aakn[1])
		{
			float requestedX = (float)segment.aakn[0];
			float requestedY = (float)segment.aakn[1];
			float chordX = startX + ((float)segment.aakn[5] - startX) / 2f;
			float chordY = startY + ((float)segment.aakn[6] - startY) / 2f;
			float halfChord = (float)Math.Sqrt(Math.Pow((double)(chordX - (float)segment.aakn[5]), 2.0) + Math.Pow((double)(chordY - (float)segment.aakn[6]), 2.0));
			float centerDistance = (float)Math.Sqrt(Math.Pow((double)requestedX, 2.0) - Math.Pow((double)halfChord, 2.0));
			float endX = (float)segment.aakn[5];
			float endY = (float)segment.aakn[6];
			// The line y = intercept − slope·x has slope −dx/dy and passes through the midpoint,
			// so it is perpendicular to the chord. The quadratic solves for where it meets the
			// circle of radius centerDistance around the midpoint.
			float slope = (endX - chordX) / (endY - chordY);
			float intercept = slope * chordX + chordY;
			float quadA = slope * slope + 1f;
			float quadB = 2f * chordY * slope - 2f * chordX - 2f * slope * intercept;
			float quadC = chordX * chordX - 2f * chordY * intercept + chordY * chordY + intercept * intercept - centerDistance * centerDistance;
			float root;
			// The root is chosen by which side of the midpoint the end point lies on vertically.
			if (endY >= chordY)
			{
				root = (quadB * -1f + (float)Math.Sqrt((double)(quadB * quadB - 4f * quadA * quadC))) / (2f * quadA);
			}
			else
			{
				root = (quadB * -1f - (float)Math.Sqrt((double)(quadB * quadB - 4f * quadA * quadC))) / (2f * quadA);
			}
			float rootY = intercept - slope * root;
			centerX = root;
			centerY = rootY;
			// c + 2(m − c) mirrors the center through the chord midpoint.
			if (sweepFlag != 0f)
			{
				centerX += (midX - centerX) * 2f;
				centerY += (midY - centerY) * 2f;
			}
			radiusX = requestedX;
			radiusY = requestedY;
		}
		// Mirrors again, so both flags together cancel out. When the half-chord circle is kept,
		// the center equals the midpoint and both mirrors do nothing.
		if (largeArcFlag != 0f)
		{
			centerX -= (centerX - midX) * 2f;
			centerY -= (centerY - midY) * 2f;
		}
		// Each curve is sampled at 10000 steps, so a trim position is sampleIndex / 10000.
		int steps = 10000;
		ArrayList quadrantCurves = ArrayUtil.itm(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f);
		// The four boxes surround the center in order: (−x,−y), (+x,−y), (+x,+y), (−x,+y) offsets.
		// Each box is paired by index with the curve returned by itm.
		ArcSegments.ArcSegment2[] quadrants = new ArcSegments.ArcSegment2[4];
		quadrants[0] = new ArcSegments.ArcSegment2(centerX - radiusX, centerY - radiusY, radiusX, radiusY);
		quadrants[1] = new ArcSegments.ArcSegment2(centerX, centerY - radiusY, radiusX, radiusY);
		quadrants[2] = new ArcSegments.ArcSegment2(centerX, centerY, radiusX, radiusY);
		quadrants[3] = new ArcSegments.ArcSegment2(centerX - radiusX, centerY, radiusX, radiusY);
		for (int index = 0; index < 4; index++)
		{
			float[] curve = (float[])quadrantCurves[index];
			quadrants[index].aaly = curve;
			bool containsStart = this.IsWithinBounds(startX, startY, quadrants[index]);
			bool containsEnd = this.IsWithinBounds((float)segment.aakn[5], (float)segment.aakn[6], quadrants[index]);
			// aalw marks a box holding the start point, aalx one holding the end point, and aalv
			// one to emit.
			if (containsStart && containsEnd)
			{
				quadrants[index].aalx = true;
				quadrants[index].aalw = true;
				quadrants[index].aalv = true;
			}
			else if (containsStart)
			{
				quadrants[index].aalw = true;
				quadrants[index].aalv = true;
			}
			else if (containsEnd)
			{
				quadrants[index].aalx = true;
				quadrants[index].aalv = true;
			}
		}
		// Index 0 wraps to neighbor 3 and index 3 to neighbor 0. Flags are updated in place, in
		// index order. With the start in box 0 and the end in box 2, box 1 is added; box 3 is not,
		// because box 2 holds the end.
		for (int index = 0; index < 4; index++)
		{
			int before = 3;
			if (index > 0)
			{
				before = index - 1;
			}
			int after = 0;
			if (index < 3)
			{
				after = index + 1;
			}
			if (quadrants[before].aalv && quadrants[after].aalv && !quadrants[before].aalx && !quadrants[after].aalw)
			{
				quadrants[index].aalv = true;
			}
		}
		// A sample counts as nearer only when both |dx| and |dy| shrink. If no sample beats
		// points[0], the index stays −1 and the quadrant is dropped.
		for (int index = 0; index < 4; index++)
		{
			if (!quadrants[index].aalv)
			{
				continue;
			}
			PointF[] points = this.SampleBezierCurve(quadrants[index].aaly, steps);
			bool fromEnd = false;
			if (quadrants[index].aalw)
			{
				PointF start = new PointF(startX, startY);
				PointF nearest = new PointF(points[0].X, points[0].Y);
				int startIndex = -1;
				for (int point = 1; point < points.Length; point++)
				{
					if (Math.Abs(nearest.X - start.X) > Math.Abs(points[point].X - start.X) && Math.Abs(nearest.Y - start.Y) > Math.Abs(points[point].Y - start.Y))
					{
						nearest.X = points[point].X;
						nearest.Y = points[point].Y;
						startIndex = point;
					}
				}
				if (startIndex == -1)
				{
					continue;
				}
				// The returned array replaces the quadrant's curve and is resampled, so the end
				// search runs on the trimmed curve.
				quadrants[index].aaly = ArrayUtil.itm(quadrants[index].aaly, (float)startIndex / (float)steps, fromEnd);
				points = this.SampleBezierCurve(quadrants[index].aaly, steps);
			}
			fromEnd = true;
			if (quadrants[index].aalx)
			{
				PointF end = new PointF((float)segment.aakn[5], (float)segment.aakn[6]);
				PointF nearest = new PointF(points[0].X, points[0].Y);
				int endIndex = -1;
				for (int point = 1; point < points.Length; point++)
				{
					if (Math.Abs(nearest.X - end.X) > Math.Abs(points[point].X - end.X) && Math.Abs(nearest.Y - end.Y) > Math.Abs(points[point].Y - end.Y))
					{
						nearest.X = points[point].X;
						nearest.Y = points[point].Y;
						endIndex = point;
					}
				}
				if (endIndex == -1)
				{
					continue;
				}
				quadrants[index].aaly = ArrayUtil.itm(quadrants[index].aaly, (float)endIndex / (float)steps, fromEnd);
			}
			// Only the odd entries, the y coordinates of the four points, are mapped back; x
			// values are left as computed.
			quadrants[index].aaly[1] = this.GetDifference(quadrants[index].aaly[1], pageSize.Height);
			quadrants[index].aaly[3] = this.GetDifference(quadrants[index].aaly[3], pageSize.Height);
			quadrants[index].aaly[5] = this.GetDifference(quadrants[index].aaly[5], pageSize.Height);
			quadrants[index].aaly[7] = this.GetDifference(quadrants[index].aaly[7], pageSize.Height);
			curves.Add(quadrants[index].aaly);
		}
		// With the sweep flag set and exactly three curves, the list is rotated left: [a,b,c]
		// becomes [b,c,a].
		if (sweepFlag != 0f && curves.Count == 3)
		{
			float[] first = (float[])curves[0];
			curves[0] = curves[1];
			curves[1] = curves[2];
			curves[2] = first;
		}
		return curves;
	}

	/// <summary>
	/// Returns 2·A_1 − A_0, mirroring A_0 through A_1; (1,2) about (3,3) gives (5,4).
	/// </summary>
	private PointF ReflectPoint(PointF A_0, PointF A_1)
	{
		return new PointF
		{
			X = A_1.X + (A_1.X - A_0.X),
			Y = A_1.Y + (A_1.Y - A_0.Y)
		};
	}

	/// <summary>
	/// Reads integer keys 0..Count−1 in order. Each value must be a boxed float, or the unboxing
	/// cast throws.
	/// </summary>
	private PathElement ToNumberArray(PdfDictionary3 A_0, Hashtable A_1, bool A_2)
	{
		float[] array = new float[A_1.Count];
		int num = 0;
		while (num < A_1.Count)
		{
			array[num] = (float)A_1[num];
			num++;
		}
		return new PathElement(array);
	}

	/// <summary>
	/// Any exception from the lookup or ToString is caught and discarded.
	/// </summary>
	internal void ReadNamedValue(PdfDictionary3 A_0)
	{
		try
		{
			string text = "";
			if (A_0.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				text = A_0.iqz[LanvoDex.Actions.PdfNamedAction.b("", 19)].ToString();
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Slots 0 and 2 hold lengths from ParseLength; slots 1 and 3 also pass through GetDifference
	/// with the height. The node is added to A_1 only as the last step, so any exception earlier
	/// leaves A_1 unchanged.
	/// </summary>
	internal void BuildEntryCollection(PdfDictionary3 A_0, LayoutNode A_1, SizeF A_2)
	{
		try
		{
			ChartPath spr = new ChartPath();
			float[] array = new float[4];
			foreach (DictionaryEntry dictionaryEntry in A_0.iqz)
			{
				string a = dictionaryEntry.Key.ToString();
				if (a == null)
				{
					continue;
				}
				if (a == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					array[0] = this.ParseLength(A_0.iqz[LanvoDex.Actions.PdfNamedAction.b("", 8)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 8), A_0);
				}
				else if (a == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					array[1] = this.GetDifference(this.ParseLength(A_0.iqz[LanvoDex.Actions.PdfNamedAction.b("", 8)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 8), A_0), A_2.Height);
				}
				else if (a == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					array[2] = this.ParseLength(A_0.iqz[LanvoDex.Actions.PdfNamedAction.b("", 8)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 8), A_0);
				}
				else if (a == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					array[3] = this.GetDifference(this.ParseLength(A_0.iqz[LanvoDex.Actions.PdfNamedAction.b("", 8)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 8), A_0), A_2.Height);
				}
			}
			PathElement pathElement = new PathElement(array);
			PathFigure2 spr2 = new PathFigure2();
			spr2.__n454f63ac30c8322997ef025e(pathElement);
			spr.__n454f63ac30c8322997ef025e(spr2);
			if (A_0.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
			{
				this.AppendElement(A_0, spr, A_2);
			}
			// Either of the two keys leads to the same BuildBox call; the first one found wins.
			if (A_0.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
			{
				spr.izx(this.BuildBox(A_2, A_0));
			}
			else if (A_0.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
			{
				spr.izx(this.BuildBox(A_2, A_0));
			}
			this.ApplyStyle(spr, A_0, A_2, A_1);
			A_1.__n454f63ac30c8322997ef025e(spr);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// An empty A_2 emits nothing.
	/// </summary>
	internal void AppendGlyphEntries(PdfDictionary3 A_0, LayoutNode A_1, string A_2, float A_3, float A_4, CharWidthTable A_5, SizeF A_6)
	{
		ComponentBase2 spr = new DefaultComponent2();
		((DefaultComponent2)spr).ymg();
		float num = 0f;
		int num2 = 0;
		while (num2 < A_2.Length)
		{
			char key = A_2[num2];
			// Each character gets a fresh dictionary parented to A_0.
			PdfDictionary3 spr2 = new PdfDictionary3(LanvoDex.Actions.PdfNamedAction.b("", 9), new Hashtable(), A_0);
			// A character absent from lmy still gets a dictionary, just without the mapping entry.
			if (spr.lmy.ContainsKey(key.ToString()))
			{
				spr2.iqz.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), ((CharacterMapping)spr.lmy[key.ToString()]).aamy);
			}
			string value = LanvoDex.Actions.PdfNamedAction.b("", 9) + 0.01f + LanvoDex.Actions.PdfNamedAction.b("", 9);
			value += LanvoDex.Actions.PdfNamedAction.b("", 9);
			// The x position is A_3 plus the widths of all earlier characters, while y stays A_4.
			value = string.Concat(new string[]
			{
				value,
				LanvoDex.Actions.PdfNamedAction.b("", 9),
				(A_3 + num).ToString(),
				LanvoDex.Actions.PdfNamedAction.b("", 9),
				A_4.ToString(),
				LanvoDex.Actions.PdfNamedAction.b("", 9)
			});
			spr2.iqz.Add(LanvoDex.Actions.PdfNamedAction.b("", 9), value);
			this.BuildPathCommands(spr2, A_1, A_6, false);
			// The advance is measured after emitting, so the first character sits exactly at A_3.
			num += this.MeasureGlyphWidth(key, A_5);
			num2++;
		}
	}
}
