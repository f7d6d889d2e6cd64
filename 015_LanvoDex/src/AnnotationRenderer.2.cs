/*
 * Builds drawing elements from annotation dictionaries and adds them to a content stream.
 * WriteCurveAnnotations reads four length entries into one point list, wraps it in a figure and a
 * shape path, optionally styles and transforms it, and only then appends it to the stream.
 * WriteLabels lays out text one character at a time, giving each character its own dictionary and
 * advancing the x position by the measured glyph width. BuildArcCurves splits an ellipse into four
 * quadrant curves, keeps the quadrants between the start point and the end point, trims them by
 * sampling, and returns their point arrays.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationRenderer
{
	internal void WriteCurveAnnotations(PdfDictionary dictionary, ContentStream stream, SizeF size)
	{
		// If anything throws while reading entries or styling, the exception is swallowed, and
		// because stream.Add runs last, the stream gets no partial path.
		try
		{
			ShapePath shapePath = new ShapePath();
			// Slots are filled by key: 0 from D-, 1 from D, 2 from R-, 3 from BC. The odd slots
			// also pass through SpanBetween with the page height. A missing key leaves its slot at
			// 0.
			float[] array = new float[4];
			IDictionaryEnumerator enumerator = dictionary.Entries.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					string text;
					if ((text = dictionaryEntry.Key.ToString()) != null)
					{
						if (text == "D-")
						{
							array[0] = ResolveLengthValue(dictionary.Entries["D-"].ToString(), "D-", dictionary);
						}
						else if (text == "D")
						{
							array[1] = SpanBetween(ResolveLengthValue(dictionary.Entries["D"].ToString(), "D", dictionary), size.Height);
						}
						else if (text == "R-")
						{
							array[2] = ResolveLengthValue(dictionary.Entries["R-"].ToString(), "R-", dictionary);
						}
						else if (text == "BC")
						{
							array[3] = SpanBetween(ResolveLengthValue(dictionary.Entries["BC"].ToString(), "BC", dictionary), size.Height);
						}
					}
				}
			}
			finally
			{
				// This disposes the enumerator when it supports IDisposable, the same cleanup a
				// foreach loop would do.
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			PointList points = new PointList(array);
			PathFigure2 figure = new PathFigure2();
			((FigureBase)figure).Add((ContentElement)points);
			shapePath.Add((ContentElement)figure);
			// Text styling is applied only when an S entry exists, and a transform only when H or
			// T exists. Both happen before graphics styling.
			if (dictionary.Entries.ContainsKey("S"))
			{
				ApplyTextStyle(dictionary, (ContentElement)shapePath, size);
			}
			if (dictionary.Entries.ContainsKey("H") || dictionary.Entries.ContainsKey("T"))
			{
				shapePath.Transform(BuildTextRun(size, dictionary));
			}
			ApplyGraphicsStyle(shapePath, dictionary, size, stream);
			stream.Add((ContentElement)shapePath);
		}
		catch (Exception)
		{
		}
	}

	private PointList CreateFloatVector(PdfDictionary dictionary, Hashtable values, bool flag)
	{
		// Values are read by the integer keys 0 to Count-1. Each one must be a boxed float, or the
		// cast throws.
		float[] array = new float[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			array[i] = (float)values[i];
		}
		return new PointList(array);
	}

	internal void WriteLabels(PdfDictionary dictionary, ContentStream stream, string text, float x, float y, TextStyle style, SizeF size)
	{
		ComponentBase component = new PassthroughComponent();
		((PassthroughComponent)component).Initialize();
		float offset = 0f;
		// The offset grows with each character. For example, widths 5 and 7 put the third
		// character at x + 12.
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			PdfDictionary labelDictionary = new PdfDictionary("df", new Hashtable(), dictionary);
			// Glyph path data is added only for characters that the component has a glyph for.
			if (component.Glyphs.ContainsKey(c.ToString()))
			{
				labelDictionary.Entries.Add("df", ((FontEntry)component.Glyphs[c.ToString()]).PathData);
			}
			string content = string.Concat("q/Wp ", Tolerance, " TwdH///");
			content += "/";
			string prefix = content;
			// The content string carries the character's position, x plus the running offset,
			// together with y.
			content = prefix + "Wg " + (x + offset) + "//" + y + "/c ] $";
			labelDictionary.Entries.Add("df", content);
			ApplyFieldLayout(labelDictionary, stream, size, false);
			offset += MeasureGlyphWidth(c, style);
		}
	}

	internal void ReadNamedValue(PdfDictionary dictionary)
	{
		// Any exception while reading the CA entry is swallowed.
		try
		{
			string value = string.Empty;
			if (dictionary.Entries.ContainsKey("CA"))
			{
				value = dictionary.Entries["CA"].ToString();
			}
		}
		catch (Exception)
		{
		}
	}

	internal ArrayList BuildArcCurves(PdfDictionary dictionary, ref PathSegment2 segment, PathSegment2 previous, SizeF size, bool reverse, float startX, float startY)
	{
		// startY is converted with SpanBetween before the geometry, and the output points are
		// converted back the same way near the end.
		startY = SpanBetween(startY, size.Height);
		ArrayList curves = new ArrayList();
		// Parameters 0 and 1 are compared against radii, 3 and 4 act as flags, and 5 and 6 are the
		// end point.
		float sweepFlag = (float)segment.Parameters[4];
		float largeArcFlag = (float)segment.Parameters[3];
		float halfDeltaX = ((float)segment.Parameters[5] - startX) / 2f;
		float halfDeltaY = ((float)segment.Parameters[6] - startY) / 2f;
		// By default the circle has the chord as its diameter. For example, start (0,0) and end
		// (6,8) give half deltas 3 and 4, radius 5 and centre (3,4).
		float radiusX = (float)Math.Sqrt(halfDeltaX * halfDeltaX + halfDeltaY * halfDeltaY);
		float radiusY = radiusX;
		float centerX = startX + halfDeltaX;
		float centerY = startY + halfDeltaY;
		float midX = centerX;
		float midY = centerY;
		// When a given radius is larger than half the chord, the centre is placed on a line
		// through the chord midpoint, sqrt(r² − halfChord²) away from it. For example, r = 13 and
		// halfChord = 5 give 12.
		if (radiusX < (float)segment.Parameters[0] || radiusY < (float)segment.Parameters[1])
		{
			float arcRadiusX = (float)segment.Parameters[0];
			float arcRadiusY = (float)segment.Parameters[1];
			float chordMidX = startX + ((float)segment.Parameters[5] - startX) / 2f;
			float chordMidY = startY + ((float)segment.Parameters[6] - startY) / 2f;
			float halfChord = (float)Math.Sqrt(Math.Pow(chordMidX - (float)segment.Parameters[5], 2.0) + Math.Pow(chordMidY - (float)segment.Parameters[6], 2.0));
			float centerDistance = (float)Math.Sqrt(Math.Pow(arcRadiusX, 2.0) - Math.Pow(halfChord, 2.0));
			float endX = (float)segment.Parameters[5];
			float endY = (float)segment.Parameters[6];
			float slope = (endX - chordMidX) / (endY - chordMidY);
			float intercept = slope * chordMidX + chordMidY;
			float quadA = slope * slope + 1f;
			float quadB = 2f * chordMidY * slope - 2f * chordMidX - 2f * slope * intercept;
			float quadC = chordMidX * chordMidX - 2f * chordMidY * intercept + chordMidY * chordMidY + intercept * intercept - centerDistance * centerDistance;
			float root;
			// The quadratic root is chosen by whether the end point lies at or beyond the chord
			// midpoint in y.
			if (endY >= chordMidY)
			{
				root = (-quadB + (float)Math.Sqrt(quadB * quadB - 4f * quadA * quadC)) / (2f * quadA);
			}
			else
			{
				root = (-quadB - (float)Math.Sqrt(quadB * quadB - 4f * quadA * quadC)) / (2f * quadA);
			}
			centerX = root;
			centerY = intercept - slope * root;
			// A nonzero sweep flag mirrors the centre through the chord midpoint.
			if (sweepFlag != 0f)
			{
				centerX += (midX - centerX) * 2f;
				centerY += (midY - centerY) * 2f;
			}
			radiusX = arcRadiusX;
			radiusY = arcRadiusY;
		}
		// A nonzero large-arc flag mirrors the centre through the midpoint again. When both flags
		// are set, the two mirrorings cancel.
		if (largeArcFlag != 0f)
		{
			centerX -= (centerX - midX) * 2f;
			centerY -= (centerY - midY) * 2f;
		}
		// Trim positions are sample index / 10000. For example, index 2500 trims at 0.25.
		int sampleCount = 10000;
		ArrayList quadrants = ArrayConverter.SplitEllipse(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f);
		ArcGeometry.ArcSegment2[] segments = new ArcGeometry.ArcSegment2[4];
		// The quadrant boxes are anchored at (cx−r, cy−r), (cx, cy−r), (cx, cy) and (cx−r, cy),
		// matching the order of the SplitEllipse arrays.
		segments[0] = new ArcGeometry.ArcSegment2(centerX - radiusX, centerY - radiusY, radiusX, radiusY);
		segments[1] = new ArcGeometry.ArcSegment2(centerX, centerY - radiusY, radiusX, radiusY);
		segments[2] = new ArcGeometry.ArcSegment2(centerX, centerY, radiusX, radiusY);
		segments[3] = new ArcGeometry.ArcSegment2(centerX - radiusX, centerY, radiusX, radiusY);
		for (int index = 0; index < 4; index++)
		{
			segments[index].Points = (float[])quadrants[index];
			if (IsWithinBounds(startX, startY, segments[index]))
			{
				if (IsWithinBounds((float)segment.Parameters[5], (float)segment.Parameters[6], segments[index]))
				{
					segments[index].HasEnd = true;
					segments[index].HasStart = true;
					segments[index].IsUsed = true;
				}
				else
				{
					segments[index].HasStart = true;
					segments[index].IsUsed = true;
				}
			}
			else if (IsWithinBounds((float)segment.Parameters[5], (float)segment.Parameters[6], segments[index]))
			{
				segments[index].HasEnd = true;
				segments[index].IsUsed = true;
			}
		}
		// A quadrant is marked used when both its neighbours are used, the one before has no end,
		// and the one after has no start. This is a single pass in index order, so a quadrant
		// marked here can count as a neighbour for later indexes.
		for (int index = 0; index < 4; index++)
		{
			int before = (index <= 0) ? 3 : (index - 1);
			int after = (index >= 3) ? 0 : (index + 1);
			if (segments[before].IsUsed && segments[after].IsUsed && !segments[before].HasEnd && !segments[after].HasStart)
			{
				segments[index].IsUsed = true;
			}
		}
		for (int index = 0; index < 4; index++)
		{
			if (!segments[index].IsUsed)
			{
				continue;
			}
			PointF[] samples = SampleCurve(segments[index].Points, sampleCount);
			if (segments[index].HasStart)
			{
				PointF start = new PointF(startX, startY);
				PointF nearest = samples[0];
				int startIndex = -1;
				// A sample replaces the current nearest only if it is strictly closer on both
				// axes. If no sample from index 1 onward beats sample 0, the index stays -1 and
				// the quadrant is dropped.
				for (int k = 1; k < samples.Length; k++)
				{
					if (Math.Abs(nearest.X - start.X) > Math.Abs(samples[k].X - start.X) && Math.Abs(nearest.Y - start.Y) > Math.Abs(samples[k].Y - start.Y))
					{
						nearest.X = samples[k].X;
						nearest.Y = samples[k].Y;
						startIndex = k;
					}
				}
				if (startIndex == -1)
				{
					continue;
				}
				segments[index].Points = ArrayConverter.TrimCurve(segments[index].Points, (float)startIndex / (float)sampleCount, false);
				// The curve is resampled after trimming, so the end search runs on the trimmed
				// curve.
				samples = SampleCurve(segments[index].Points, sampleCount);
			}
			if (segments[index].HasEnd)
			{
				PointF end = new PointF((float)segment.Parameters[5], (float)segment.Parameters[6]);
				PointF nearest = samples[0];
				int endIndex = -1;
				for (int k = 1; k < samples.Length; k++)
				{
					if (Math.Abs(nearest.X - end.X) > Math.Abs(samples[k].X - end.X) && Math.Abs(nearest.Y - end.Y) > Math.Abs(samples[k].Y - end.Y))
					{
						nearest.X = samples[k].X;
						nearest.Y = samples[k].Y;
						endIndex = k;
					}
				}
				if (endIndex == -1)
				{
					continue;
				}
				segments[index].Points = ArrayConverter.TrimCurve(segments[index].Points, (float)endIndex / (float)sampleCount, true);
			}
			// The odd indexes 1, 3, 5 and 7 hold the y coordinates of the 8-float curve, which are
			// converted back with the page height.
			segments[index].Points[1] = SpanBetween(segments[index].Points[1], size.Height);
			segments[index].Points[3] = SpanBetween(segments[index].Points[3], size.Height);
			segments[index].Points[5] = SpanBetween(segments[index].Points[5], size.Height);
			segments[index].Points[7] = SpanBetween(segments[index].Points[7], size.Height);
			curves.Add(segments[index].Points);
		}
		// With the sweep flag set and exactly three curves, the list is rotated to the order 1, 2,
		// 0.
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
	/// Mirrors the point through the centre. For example, (1,2) around (3,3) gives (5,4).
	/// </summary>
	private PointF Reflect(PointF point, PointF center)
	{
		return new PointF
		{
			X = center.X + (center.X - point.X),
			Y = center.Y + (center.Y - point.Y)
		};
	}
}
