/*
 * Converts entries of an ActionDictionary into drawable geometry. BuildArcPath turns an arc
 * described by a segment's attributes into a list of per-quadrant curve arrays.
 * AddAppearanceEntries builds a four-value point path, styles it and adds it to a ShapeGroup2.
 * AddTextEntry lays out one glyph dictionary per character and hands each to AddFieldAppearance.
 * Wherever a Y value enters the output it is passed through Difference with the height of the
 * given SizeF.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
	/// <summary>
	/// Start point is (A_5, A_6) and end point is Attributes[5..6]. Attributes[0..1] are the
	/// requested radii, and Attributes[3] and [4] are flags. Example: start (0,0), end (0,2), radii
	/// 2. The half-chord is 1, so the center lies sqrt(4-1) ≈ 1.732 along the bisector y=1. The
	/// result is center (1.732,1) at distance 2 from both points.
	/// </summary>
	internal ArrayList BuildArcPath(ActionDictionary A_0, ref PathSegment A_1, PathSegment A_2, SizeF A_3, bool A_4, float A_5, float A_6)
	{
		A_6 = Difference(A_6, A_3.Height);
		ArrayList arrayList = new ArrayList();
		float num = (float)A_1.Attributes[4];
		float num2 = (float)A_1.Attributes[3];
		float endX = (float)A_1.Attributes[5];
		float endY = (float)A_1.Attributes[6];
		// At first the center is the chord midpoint and the radius is half the chord, so the
		// circle passes through both points.
		float num3 = (endX - A_5) / 2f;
		float num4 = (endY - A_6) / 2f;
		float radiusX = (float)Math.Sqrt(num3 * num3 + num4 * num4);
		float radiusY = radiusX;
		float centerX = A_5 + num3;
		float centerY = A_6 + num4;
		float midX = centerX;
		float midY = centerY;
		// When the requested radii exceed the half-chord, the center moves off the midpoint along
		// the perpendicular bisector. The bisector is written as y = num12 - num11·x, and the
		// quadratic solves for the x at distance num10 from the midpoint. If endY equals the
		// midpoint Y, num11 divides by zero.
		if (radiusX < (float)A_1.Attributes[0] || radiusY < (float)A_1.Attributes[1])
		{
			float num5 = (float)A_1.Attributes[0];
			float num6 = (float)A_1.Attributes[1];
			float num7 = A_5 + (endX - A_5) / 2f;
			float num8 = A_6 + (endY - A_6) / 2f;
			float num9 = (float)Math.Sqrt(Math.Pow(num7 - endX, 2.0) + Math.Pow(num8 - endY, 2.0));
			float num10 = (float)Math.Sqrt(Math.Pow(num5, 2.0) - Math.Pow(num9, 2.0));
			float num11 = (endX - num7) / (endY - num8);
			float num12 = num11 * num7 + num8;
			float num13 = num11 * num11 + 1f;
			float num14 = 2f * num8 * num11 - 2f * num7 - 2f * num11 * num12;
			float num15 = num7 * num7 - 2f * num8 * num12 + num8 * num8 + num12 * num12 - num10 * num10;
			float num16;
			// The root is chosen by which side of the midpoint the end point lies on vertically.
			if (endY >= num8)
			{
				num16 = (num14 * -1f + (float)Math.Sqrt(num14 * num14 - 4f * num13 * num15)) / (2f * num13);
			}
			else
			{
				num16 = (num14 * -1f - (float)Math.Sqrt(num14 * num14 - 4f * num13 * num15)) / (2f * num13);
			}
			centerX = num16;
			centerY = num12 - num11 * num16;
			// Either flag mirrors the center through the chord midpoint, which chooses the other
			// circle through the same two points. If both flags are set, the two mirrors cancel
			// out. If the radii were not raised, the center is the midpoint and the mirror has no
			// effect.
			if (num != 0f)
			{
				centerX += (midX - centerX) * 2f;
				centerY += (midY - centerY) * 2f;
			}
			radiusX = num5;
			radiusY = num6;
		}
		if (num2 != 0f)
		{
			centerX -= (centerX - midX) * 2f;
			centerY -= (centerY - midY) * 2f;
		}
		// Number of samples used to find split points on each quadrant curve, so split parameters
		// are multiples of 1/10000.
		int num17 = 10000;
		ArrayList quadrants = ArcMath.SplitQuadrants(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f);
		MeasureHelper.ShapeMetrics[] array = new MeasureHelper.ShapeMetrics[4];
		// The quadrant boxes run top-left, top-right, bottom-right, bottom-left around the center.
		// The neighbour pass below relies on this cyclic order.
		array[0] = new MeasureHelper.ShapeMetrics(centerX - radiusX, centerY - radiusY, radiusX, radiusY);
		array[1] = new MeasureHelper.ShapeMetrics(centerX, centerY - radiusY, radiusX, radiusY);
		array[2] = new MeasureHelper.ShapeMetrics(centerX, centerY, radiusX, radiusY);
		array[3] = new MeasureHelper.ShapeMetrics(centerX - radiusX, centerY, radiusX, radiusY);
		for (int i = 0; i < 4; i++)
		{
			array[i].Offsets = (float[])quadrants[i];
			// IsVisible marks the quadrant holding the start point and IsFilled marks the one
			// holding the end point. Either one marks it IsClosed, meaning it is kept.
			if (IsWithinBounds(A_5, A_6, array[i]) && IsWithinBounds(endX, endY, array[i]))
			{
				array[i].IsFilled = true;
				array[i].IsVisible = true;
				array[i].IsClosed = true;
			}
			else if (IsWithinBounds(A_5, A_6, array[i]))
			{
				array[i].IsVisible = true;
				array[i].IsClosed = true;
			}
			else if (IsWithinBounds(endX, endY, array[i]))
			{
				array[i].IsFilled = true;
				array[i].IsClosed = true;
			}
		}
		// A quadrant between two kept neighbours is also kept when the previous one does not hold
		// the end and the next one does not hold the start. Indices wrap, so quadrant 0's previous
		// is 3. Updates apply in place, so earlier results affect later checks.
		for (int j = 0; j < 4; j++)
		{
			int previous = 3;
			if (j > 0)
			{
				previous = j - 1;
			}
			int next = 0;
			if (j < 3)
			{
				next = j + 1;
			}
			if (array[previous].IsClosed && array[next].IsClosed && !array[previous].IsFilled && !array[next].IsVisible)
			{
				array[j].IsClosed = true;
			}
		}
		for (int k = 0; k < 4; k++)
		{
			if (!array[k].IsClosed)
			{
				continue;
			}
			PointF[] points = InterpolateCurve(array[k].Offsets, num17);
			bool flag = false;
			if (array[k].IsVisible)
			{
				PointF origin = new PointF(A_5, A_6);
				PointF nearest = new PointF(points[0].X, points[0].Y);
				int index = -1;
				// A sample replaces the current nearest only if both its X and Y distances are
				// strictly smaller. If no sample beats points[0], index stays -1 and the whole
				// quadrant is left out of the result.
				for (int m = 1; m < points.Length; m++)
				{
					if (Math.Abs(nearest.X - origin.X) > Math.Abs(points[m].X - origin.X) && Math.Abs(nearest.Y - origin.Y) > Math.Abs(points[m].Y - origin.Y))
					{
						nearest.X = points[m].X;
						nearest.Y = points[m].Y;
						index = m;
					}
				}
				if (index == -1)
				{
					continue;
				}
				// The curve is trimmed at the start point. It is then resampled so the end-point
				// search below measures t on the trimmed curve.
				array[k].Offsets = ArcMath.SplitCurve(array[k].Offsets, (float)index / (float)num17, flag);
				points = InterpolateCurve(array[k].Offsets, num17);
			}
			flag = true;
			if (array[k].IsFilled)
			{
				PointF target = new PointF(endX, endY);
				PointF nearest2 = new PointF(points[0].X, points[0].Y);
				int index2 = -1;
				for (int n = 1; n < points.Length; n++)
				{
					if (Math.Abs(nearest2.X - target.X) > Math.Abs(points[n].X - target.X) && Math.Abs(nearest2.Y - target.Y) > Math.Abs(points[n].Y - target.Y))
					{
						nearest2.X = points[n].X;
						nearest2.Y = points[n].Y;
						index2 = n;
					}
				}
				if (index2 == -1)
				{
					continue;
				}
				array[k].Offsets = ArcMath.SplitCurve(array[k].Offsets, (float)index2 / (float)num17, flag);
			}
			// The odd entries of the eight-value curve array get the same height conversion that
			// A_6 received at entry.
			array[k].Offsets[1] = Difference(array[k].Offsets[1], A_3.Height);
			array[k].Offsets[3] = Difference(array[k].Offsets[3], A_3.Height);
			array[k].Offsets[5] = Difference(array[k].Offsets[5], A_3.Height);
			array[k].Offsets[7] = Difference(array[k].Offsets[7], A_3.Height);
			if (array[k].IsClosed)
			{
				arrayList.Add(array[k].Offsets);
			}
		}
		// With three segments and flag Attributes[4] set, the list is rotated left by one so the
		// former second segment comes first.
		if (num != 0f && arrayList.Count == 3)
		{
			float[] first = (float[])arrayList[0];
			arrayList[0] = arrayList[1];
			arrayList[1] = arrayList[2];
			arrayList[2] = first;
		}
		return arrayList;
	}

	/// <summary>
	/// Mirrors A_0 through A_1; for example, (1,2) about (3,3) gives (5,4).
	/// </summary>
	private PointF ReflectPoint(PointF A_0, PointF A_1)
	{
		PointF result = default(PointF);
		result.X = A_1.X + (A_1.X - A_0.X);
		result.Y = A_1.Y + (A_1.Y - A_0.Y);
		return result;
	}

	private PointPath ToFloatArray(ActionDictionary A_0, Hashtable A_1, bool A_2)
	{
		// Keys must be boxed ints 0..Count-1 holding boxed floats. A missing key or a value of
		// another type makes the unboxing cast throw.
		float[] array = new float[A_1.Count];
		for (int i = 0; i < A_1.Count; i++)
		{
			array[i] = (float)A_1[i];
		}
		return new PointPath(array);
	}

	internal void ReadNamedValue(ActionDictionary A_0)
	{
		// Any exception from the lookup or ToString is caught and ignored.
		try
		{
			string text = "";
			if (A_0.Entries.ContainsKey(PdfNamedAction.b("", 14)))
			{
				text = A_0.Entries[PdfNamedAction.b("", 14)].ToString();
			}
		}
		catch (Exception)
		{
		}
	}

	internal void AddAppearanceEntries(ActionDictionary A_0, ShapeGroup2 A_1, SizeF A_2)
	{
		try
		{
			PdfPath2 path = new PdfPath2();
			// Entries that match no key leave their slot at zero. Slots 1 and 3 are
			// height-converted like the Y values elsewhere.
			float[] array = new float[4];
			// Enumeration is written out by hand with a finally block that disposes the enumerator
			// when it is IDisposable.
			IDictionaryEnumerator enumerator = A_0.Entries.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry current = (DictionaryEntry)enumerator.Current;
					string text = current.Key.ToString();
					if (text == null)
					{
						continue;
					}
					if (text == PdfNamedAction.b("", 17))
					{
						array[0] = ConvertToPoints(A_0.Entries[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), A_0);
					}
					else if (text == PdfNamedAction.b("", 17))
					{
						array[1] = Difference(ConvertToPoints(A_0.Entries[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), A_0), A_2.Height);
					}
					else if (text == PdfNamedAction.b("", 17))
					{
						array[2] = ConvertToPoints(A_0.Entries[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), A_0);
					}
					else if (text == PdfNamedAction.b("", 17))
					{
						array[3] = Difference(ConvertToPoints(A_0.Entries[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), A_0), A_2.Height);
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			PointPath pointPath = new PointPath(array);
			PathFigure2 figure = new PathFigure2();
			figure.Add(pointPath);
			path.Add(figure);
			if (A_0.Entries.ContainsKey(PdfNamedAction.b("", 17)))
			{
				AppendPathContent(A_0, path, A_2);
			}
			if (A_0.Entries.ContainsKey(PdfNamedAction.b("", 17)) || A_0.Entries.ContainsKey(PdfNamedAction.b("", 17)))
			{
				path.SetStyle(ParseStyle(A_2, A_0));
			}
			// A_1.Add is the last step, so an exception anywhere above is swallowed and the path
			// is not added.
			ApplyStyle(path, A_0, A_2, A_1);
			A_1.Add(path);
		}
		catch (Exception)
		{
		}
	}

	internal void AddTextEntry(ActionDictionary A_0, ShapeGroup2 A_1, string A_2, float A_3, float A_4, TextStyle3 A_5, SizeF A_6)
	{
		// One registry is built and initialized per call and shared by every character of A_2.
		GlyphRegistry registry = new GlyphRegistry();
		registry.Initialize();
		float num = 0f;
		string text = A_2;
		for (int i = 0; i < text.Length; i++)
		{
			char key = text[i];
			ActionDictionary entry = new ActionDictionary(PdfNamedAction.b("", 12), new Hashtable(), A_0);
			if (registry.ActionTable.ContainsKey(key.ToString()))
			{
				entry.Entries.Add(PdfNamedAction.b("", 12), ((GlyphEntry)registry.ActionTable[key.ToString()]).PathData);
			}
			string text2 = string.Concat(PdfNamedAction.b("", 12), Tolerance, PdfNamedAction.b("", 12));
			text2 += PdfNamedAction.b("", 12);
			string[] obj = new string[6] { text2, PdfNamedAction.b("", 12), null, null, null, null };
			// X is the start A_3 plus the advances measured so far. For example, with A_3=10 and
			// widths 5 and 6, characters sit at 10, 15 and 21. Y stays A_4 for all of them.
			float num2 = A_3 + num;
			obj[2] = num2.ToString();
			obj[3] = PdfNamedAction.b("", 12);
			obj[4] = A_4.ToString();
			obj[5] = PdfNamedAction.b("", 12);
			text2 = string.Concat(obj);
			entry.Entries.Add(PdfNamedAction.b("", 12), text2);
			AddFieldAppearance(entry, A_1, A_6, false);
			// Advance width comes from MeasureCharBounds for the character under style A_5.
			num += MeasureCharBounds(key, A_5);
		}
	}
}
