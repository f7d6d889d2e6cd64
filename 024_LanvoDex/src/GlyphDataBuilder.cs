/// <summary>
/// Turns a diagram's outline segments into a glyph outline of points, on/off-curve flags and
/// contour end indices. Build makes two passes over the same segments: the first only counts
/// contours and points, and the second fills arrays sized from those counts. Moves and composite
/// markers end the current contour. The first line or curve after one of them starts a new contour
/// at the current point. Curves add two off-curve control points and an on-curve end point.
/// </summary>
internal class GlyphDataBuilder
{
	private readonly GlyphOutline outline = new GlyphOutline();

	private int pointCount;

	private int contourCount;

	public GlyphOutline Data()
	{
		return outline;
	}

	/// <summary>
	/// The counting pass must run first, because AddPoint and StartContour size their arrays from
	/// pointCount and contourCount on first use.
	/// </summary>
	public void Build(Diagram diagram)
	{
		Process(diagram, true);
		Process(diagram, false);
	}

	private void Process(Diagram diagram, bool countOnly)
	{
		long x = 0L;
		long y = 0L;
		// Tells whether a contour has started since the last move or marker, so that only the
		// first drawing segment emits the start point.
		bool contourOpen = false;
		foreach (Geometry item in diagram.Outline.Segments)
		{
			Vector2 moveTo = item as Vector2;
			if (moveTo != null)
			{
				contourOpen = false;
				if (!countOnly)
				{
					CloseContour();
					x = (long)moveTo.X;
					y = (long)moveTo.Y;
				}
				continue;
			}
			LineSegment line = item as LineSegment;
			if (line != null)
			{
				if (!contourOpen)
				{
					contourOpen = true;
					if (countOnly)
					{
						contourCount++;
						// The count includes the contour's start point, so a move followed by two
						// lines counts one contour and three points.
						pointCount++;
					}
					else
					{
						StartContour();
						AddPoint(x, y, 1);
					}
				}
				if (countOnly)
				{
					pointCount++;
				}
				else
				{
					x = (long)line.EndX;
					y = (long)line.EndY;
					AddPoint(x, y, 1);
				}
				continue;
			}
			ComponentGlyph curve = item as ComponentGlyph;
			if (curve != null)
			{
				if (!contourOpen)
				{
					contourOpen = true;
					if (countOnly)
					{
						contourCount++;
						pointCount++;
					}
					else
					{
						StartContour();
						AddPoint(x, y, 1);
					}
				}
				if (countOnly)
				{
					// A curve counts two control points plus its end point.
					pointCount += 3;
				}
				else
				{
					x = (long)curve.Control1X;
					y = (long)curve.Control1Y;
					AddPoint(x, y, 0);
					x = (long)curve.Control2X;
					y = (long)curve.Control2Y;
					AddPoint(x, y, 0);
					x = (long)curve.EndX;
					y = (long)curve.EndY;
					AddPoint(x, y, 1);
				}
				continue;
			}
			// A marker closes the contour but keeps the current point, so the next segment starts
			// a new contour from the same position.
			if (item is CompositeMarker)
			{
				contourOpen = false;
				if (!countOnly)
				{
					CloseContour();
				}
			}
		}
		// Records the end of the last contour, which no later move or marker closes.
		if (!countOnly)
		{
			CloseContour();
		}
	}

	public void AddPoint(long x, long y, byte onCurve)
	{
		// The arrays are allocated once, at the size found by the counting pass. PointCount then
		// indexes the next free slot.
		if (outline.Points == null)
		{
			outline.Points = new Context2[pointCount];
			outline.Flags = new char[pointCount];
		}
		outline.Points[(int)outline.PointCount] = new Context2();
		outline.Points[(int)outline.PointCount].X = x;
		outline.Points[(int)outline.PointCount].Y = y;
		// Flag 1 marks an on-curve point and flag 2 an off-curve one.
		outline.Flags[(int)outline.PointCount] = (onCurve != 0) ? ((char)1) : ((char)2);
		outline.PointCount++;
	}

	private void StartContour()
	{
		if (outline.EndPoints == null)
		{
			outline.EndPoints = new short[contourCount];
		}
		outline.ContourCount++;
	}

	private void CloseContour()
	{
		if (outline.ContourCount > 0)
		{
			// Stores the index of the contour's last point. For example, after points 0 to 2,
			// EndPoints[0] becomes 2. A repeated close rewrites the same value, because no points
			// are added between contours.
			outline.EndPoints[outline.ContourCount - 1] = (short)(outline.PointCount - 1);
		}
	}
}
