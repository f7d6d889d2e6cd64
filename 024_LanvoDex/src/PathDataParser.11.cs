/*
 * Turns arc path segments and shape or text nodes into drawing output for a page whose Y axis is
 * flipped with Difference against pageSize.Height. BuildArcPath finds an arc's centre and radii,
 * splits the whole ellipse into four quadrant curves, keeps and trims those the arc crosses, flips
 * their Y values back and returns them as float arrays. CollectArcSegments parses four lengths
 * from node properties into a styled path added to the stream. WriteSegmentEntry emits one
 * positioned child node per character, advancing x by each glyph's measured width.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class PathDataParser
{
	internal ArrayList BuildArcPath(ContentNode node, ref PathSegment segment, PathSegment previous, SizeF pageSize, bool relative, float startX, float startY)
	{
		// Only the start Y is flipped here; the end point in Parameters[5] and Parameters[6] is
		// used as given.
		startY = Difference(startY, pageSize.Height);
		ArrayList curves = new ArrayList();
		float sweepFlag = (float)segment.Parameters[4];
		float largeArcFlag = (float)segment.Parameters[3];
		float halfWidth = ((float)segment.Parameters[5] - startX) / 2f;
		float halfHeight = ((float)segment.Parameters[6] - startY) / 2f;
		// By default the chord is a diameter. For example, start (0,0) and end (6,8) give half
		// extents 3 and 4, radius 5 and centre (3,4).
		float radiusX = (float)Math.Sqrt((double)(halfWidth * halfWidth + halfHeight * halfHeight));
		float radiusY = radiusX;
		float centerX = startX + halfWidth;
		float centerY = startY + halfHeight;
		float midX = centerX;
		float midY = centerY;

		// A requested radius larger than half the chord moves the centre off the chord. The check
		// compares radiusX with Parameters[0] and radiusY with Parameters[1].
		if (radiusX < (float)segment.Parameters[0] || radiusY < (float)segment.Parameters[1])
		{
			float requestedRadiusX = (float)segment.Parameters[0];
			float requestedRadiusY = (float)segment.Parameters[1];
			float chordMidX = startX + ((float)segment.Parameters[5] - startX) / 2f;
			float chordMidY = startY + ((float)segment.Parameters[6] - startY) / 2f;
			float halfChord = (float)Math.Sqrt(Math.Pow((double)(chordMidX - (float)segment.Parameters[5]), 2d) + Math.Pow((double)(chordMidY - (float)segment.Parameters[6]), 2d));
			// Distance from the chord midpoint to the centre, from Pythagoras with the requested X
			// radius as hypotenuse and the half chord as one side.
			float centerDistance = (float)Math.Sqrt(Math.Pow((double)requestedRadiusX, 2d) - Math.Pow((double)halfChord, 2d));
			float endX = (float)segment.Parameters[5];
			float endY = (float)segment.Parameters[6];
			float slope = (endX - chordMidX) / (endY - chordMidY);
			// The centre lies on y = intercept - slope * x, which passes through the chord
			// midpoint with slope -(dx/dy), which is the chord's perpendicular bisector.
			float intercept = slope * chordMidX + chordMidY;
			float quadA = slope * slope + 1f;
			float quadB = 2f * chordMidY * slope - 2f * chordMidX - 2f * slope * intercept;
			float quadC = chordMidX * chordMidX - 2f * chordMidY * intercept + chordMidY * chordMidY + intercept * intercept - centerDistance * centerDistance;
			float root;
			// The quadratic yields the two points at centerDistance along the bisector; the sign
			// of the root is picked by whether the end lies below or above the midpoint in Y.
			if (endY >= chordMidY)
			{
				root = (-quadB + (float)Math.Sqrt((double)(quadB * quadB - 4f * quadA * quadC))) / (2f * quadA);
			}
			else
			{
				root = (-quadB - (float)Math.Sqrt((double)(quadB * quadB - 4f * quadA * quadC))) / (2f * quadA);
			}
			centerX = root;
			centerY = intercept - slope * root;
			if (sweepFlag != 0f)
			{
				// Reflects the centre through the chord midpoint, so the sweep flag chooses the
				// other side of the chord.
				centerX += (midX - centerX) * 2f;
				centerY += (midY - centerY) * 2f;
			}
			radiusX = requestedRadiusX;
			radiusY = requestedRadiusY;
		}

		if (largeArcFlag != 0f)
		{
			// The same reflection through the midpoint, so when both flags are set the two
			// reflections cancel.
			centerX -= (centerX - midX) * 2f;
			centerY -= (centerY - midY) * 2f;
		}

		// Sampling resolution for the closest-point search below; a trim parameter moves in steps
		// of 1/10000.
		int sampleCount = 10000;
		// Curves for the full ellipse come from its bounding box; list items 0 to 3 are assigned
		// to the quadrant boxes by index. Box 0 starts at the minimum corner, 1 is offset in X, 2
		// starts at the centre and 3 is offset in Y.
		ArrayList quadrantCurves = ArcGeometry.hrx(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f);
		ArcShapes.ArcSegment[] quadrants = new ArcShapes.ArcSegment[4];
		quadrants[0] = new ArcShapes.ArcSegment(centerX - radiusX, centerY - radiusY, radiusX, radiusY);
		quadrants[1] = new ArcShapes.ArcSegment(centerX, centerY - radiusY, radiusX, radiusY);
		quadrants[2] = new ArcShapes.ArcSegment(centerX, centerY, radiusX, radiusY);
		quadrants[3] = new ArcShapes.ArcSegment(centerX - radiusX, centerY, radiusX, radiusY);

		// xkb marks quadrants to emit, xkc the quadrant holding the start and xkd the one holding
		// the end.
		for (int index = 0; index < 4; index++)
		{
			quadrants[index].xke = (float[])quadrantCurves[index];
			bool containsStart = IsPointWithinBounds(startX, startY, quadrants[index]);
			bool containsEnd = IsPointWithinBounds((float)segment.Parameters[5], (float)segment.Parameters[6], quadrants[index]);
			if (containsStart && containsEnd)
			{
				quadrants[index].xkd = true;
				quadrants[index].xkc = true;
				quadrants[index].xkb = true;
			}
			else if (containsStart)
			{
				quadrants[index].xkc = true;
				quadrants[index].xkb = true;
			}
			else if (containsEnd)
			{
				quadrants[index].xkd = true;
				quadrants[index].xkb = true;
			}
		}

		// Fills in quadrants the arc passes through: a quadrant is kept when both neighbours are
		// kept, the previous one is not where the arc ends and the next is not where it starts.
		// Neighbours wrap, so index 0 checks 3 and 1. Updates happen in place, so an earlier index
		// can affect a later one.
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
			if (quadrants[before].xkb && quadrants[after].xkb && !quadrants[before].xkd && !quadrants[after].xkc)
			{
				quadrants[index].xkb = true;
			}
		}

		for (int index = 0; index < 4; index++)
		{
			if (!quadrants[index].xkb)
			{
				continue;
			}
			// The quadrant's curve is sampled into sampleCount points, which are searched for the
			// one nearest the start or end.
			PointF[] points = SampleBezierPoints(quadrants[index].xke, sampleCount);
			bool fromEnd = false;
			if (quadrants[index].xkc)
			{
				PointF target = new PointF(startX, startY);
				PointF closest = new PointF(points[0].X, points[0].Y);
				int closestIndex = -1;
				for (int pointIndex = 1; pointIndex < points.Length; pointIndex++)
				{
					// A sample replaces the current best only when it is strictly closer on both
					// axes at once.
					if (Math.Abs(closest.X - target.X) > Math.Abs(points[pointIndex].X - target.X) && Math.Abs(closest.Y - target.Y) > Math.Abs(points[pointIndex].Y - target.Y))
					{
						closest.X = points[pointIndex].X;
						closest.Y = points[pointIndex].Y;
						closestIndex = pointIndex;
					}
				}
				// If no later sample beats point 0, the whole quadrant is skipped: it is neither
				// flipped nor added.
				if (closestIndex == -1)
				{
					continue;
				}
				// The trim parameter is the sample's index over sampleCount, for example 2500
				// gives 0.25. fromEnd is false for the start and true for the end. The curve is
				// resampled so the end search runs on the trimmed curve.
				quadrants[index].xke = ArcGeometry.hrx(quadrants[index].xke, (float)closestIndex / (float)sampleCount, fromEnd);
				points = SampleBezierPoints(quadrants[index].xke, sampleCount);
			}
			fromEnd = true;
			if (quadrants[index].xkd)
			{
				PointF target = new PointF((float)segment.Parameters[5], (float)segment.Parameters[6]);
				PointF closest = new PointF(points[0].X, points[0].Y);
				int closestIndex = -1;
				for (int pointIndex = 1; pointIndex < points.Length; pointIndex++)
				{
					if (Math.Abs(closest.X - target.X) > Math.Abs(points[pointIndex].X - target.X) && Math.Abs(closest.Y - target.Y) > Math.Abs(points[pointIndex].Y - target.Y))
					{
						closest.X = points[pointIndex].X;
						closest.Y = points[pointIndex].Y;
						closestIndex = pointIndex;
					}
				}
				if (closestIndex == -1)
				{
					continue;
				}
				quadrants[index].xke = ArcGeometry.hrx(quadrants[index].xke, (float)closestIndex / (float)sampleCount, fromEnd);
			}
			// Odd indices hold Y values; each is flipped back to page orientation before output.
			quadrants[index].xke[1] = Difference(quadrants[index].xke[1], pageSize.Height);
			quadrants[index].xke[3] = Difference(quadrants[index].xke[3], pageSize.Height);
			quadrants[index].xke[5] = Difference(quadrants[index].xke[5], pageSize.Height);
			quadrants[index].xke[7] = Difference(quadrants[index].xke[7], pageSize.Height);
			if (quadrants[index].xkb)
			{
				curves.Add(quadrants[index].xke);
			}
		}

		// With the sweep flag and three kept curves, the list is rotated left so [a,b,c] becomes
		// [b,c,a].
		if (sweepFlag != 0f && curves.Count == 3)
		{
			float[] first = (float[])curves[0];
			curves[0] = curves[1];
			curves[1] = curves[2];
			curves[2] = first;
		}
		return curves;
	}

	private PointF MirrorPoint(PointF point, PointF center)
	{
		// Reflects a point through the centre. For example, point (1,2) about (3,3) gives (5,4).
		return new PointF(center.X + (center.X - point.X), center.Y + (center.Y - point.Y));
	}

	private CoordinateArray ConvertToCoordinates(ContentNode node, Hashtable values, bool relative)
	{
		// Expects values keyed by the integers 0 to Count-1, each holding a boxed float.
		float[] coordinates = new float[values.Count];
		for (int index = 0; index < values.Count; index++)
		{
			coordinates[index] = (float)values[index];
		}
		return new CoordinateArray(coordinates);
	}

	internal void ReadActionValue(ContentNode node)
	{
		int num = 15;
		try
		{
			string text = "";
			if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", num)))
			{
				text = node.Properties[LanvoDex.Actions.PdfNamedAction.b("", num)].ToString();
			}
		}
		catch (Exception)
		{
		}
	}

	internal void CollectArcSegments(ContentNode node, ContentStream2 stream, SizeF pageSize)
	{
		int num = 4;
		try
		{
			GraphicsPath2 path = new GraphicsPath2();
			// Slots 1 and 3 receive Y values flipped against the page height; slots 0 and 2 are
			// used as parsed.
			float[] array = new float[4];
			IDictionaryEnumerator enumerator = node.Properties.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
					string key = entry.Key.ToString();
					if (key == null)
					{
						continue;
					}
					if (key == LanvoDex.Actions.PdfNamedAction.b("", num))
					{
						array[0] = ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", num)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", num), node);
					}
					else if (key == LanvoDex.Actions.PdfNamedAction.b("", num))
					{
						array[1] = Difference(ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", num)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", num), node), pageSize.Height);
					}
					else if (key == LanvoDex.Actions.PdfNamedAction.b("", num))
					{
						array[2] = ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", num)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", num), node);
					}
					else if (key == LanvoDex.Actions.PdfNamedAction.b("", num))
					{
						array[3] = Difference(ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", num)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", num), node), pageSize.Height);
					}
				}
			}
			finally
			{
				// Matches the disposal pattern of foreach, since IDictionaryEnumerator may or may
				// not implement IDisposable.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			CoordinateArray coordinates = new CoordinateArray(array);
			CurvePath curve = new CurvePath();
			curve.hxz(coordinates);
			path.hxz(curve);
			// Extra path processing and the resolved style are applied only when their properties
			// exist. ApplyStyle runs in every case before the path is handed to the stream.
			if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", num)))
			{
				ApplyPathEntry(node, path, pageSize);
			}
			if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", num)) || node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", num)))
			{
				path.hyi(ResolveStyle(pageSize, node));
			}
			ApplyStyle(path, node, pageSize, stream);
			stream.hxz(path);
		}
		catch (Exception)
		{
		}
	}

	internal void WriteSegmentEntry(ContentNode node, ContentStream2 stream, string text, float x, float y, ArcOptions options, SizeF pageSize)
	{
		int num = 6;
		AppearanceData fonts = new AppearanceData();
		// Must run before kix is queried below.
		fonts.vup();
		float offset = 0f;
		// Each character becomes its own child node, so glyphs are placed independently rather
		// than as one text run.
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			ContentNode child = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", num), new Hashtable(), node);
			if (fonts.kix.ContainsKey(c.ToString()))
			{
				child.Properties.Add(LanvoDex.Actions.PdfNamedAction.b("", num), ((FontRecord2)fonts.kix[c.ToString()]).xle);
			}
			// The transform embeds a fixed 0.01 factor and the glyph origin at x plus the running
			// offset.
			string transform = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", num), 0.01f, LanvoDex.Actions.PdfNamedAction.b("", num));
			transform += LanvoDex.Actions.PdfNamedAction.b("", num);
			transform = string.Concat(new string[]
			{
				transform,
				LanvoDex.Actions.PdfNamedAction.b("", num),
				(x + offset).ToString(),
				LanvoDex.Actions.PdfNamedAction.b("", num),
				y.ToString(),
				LanvoDex.Actions.PdfNamedAction.b("", num)
			});
			child.Properties.Add(LanvoDex.Actions.PdfNamedAction.b("", num), transform);
			ResolveEntries(child, stream, pageSize, false);
			// Advances the pen. For example, x = 10 and a first glyph width of 5 place the second
			// glyph at 15.
			offset += MeasureGlyphInk(c, options);
		}
	}
}
