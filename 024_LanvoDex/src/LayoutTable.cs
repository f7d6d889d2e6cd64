/// <summary>
/// Holds a glyph outline as points, per-point flags and contour end indices, and walks it through
/// outline callbacks. The low two bits of each flag give the point type: 1 means on-curve, 0 means
/// a conic control point, and 2 means a cubic control point. Any nonzero callback result, or an
/// error code of 20 for a malformed outline, stops the walk and is returned.
/// </summary>
internal class LayoutTable
{
	public short contourCount;

	public short pointCount;

	public Accumulator[] points;

	public char[] pointFlags;

	/// <summary>
	/// Index of each contour's last point. Each contour starts right after the previous one ends.
	/// </summary>
	public short[] contourEnds;

	public int pointTotal;

	public int WalkPath(OutlineCallbacks callbacks, object state)
	{
		Accumulator last = new Accumulator();
		Accumulator control = new Accumulator();
		Accumulator start = new Accumulator();
		int limit = 0;
		int index = 0;
		int flagIndex = 0;
		uint first = 0u;
		int contour = 0;
		while (contour < contourCount)
		{
			int lastIndex = contourEnds[contour];
			limit = lastIndex;
			start = points[first];
			last = points[lastIndex];
			control.FirstValue = start.FirstValue;
			control.SecondValue = start.SecondValue;
			index = (int)first;
			flagIndex = (int)first;
			// A contour may not begin with a cubic control point.
			int tag = pointFlags[flagIndex] & 3;
			if (tag == 2)
			{
				return 20;
			}
			if (tag == 0)
			{
				// If the first point is a conic control point, the walk starts from the last point
				// when that one is on-curve, and `limit` shrinks so the last point is not visited
				// again. Otherwise it starts at the midpoint of the first and last points, so off
				// points at (0,0) and (10,20) give a start of (5,10).
				if ((pointFlags[lastIndex] & 3) == 1)
				{
					start = last;
					limit--;
				}
				else
				{
					start.FirstValue = (start.FirstValue + last.FirstValue) / 2L;
					start.SecondValue = (start.SecondValue + last.SecondValue) / 2L;
					last = start;
				}
				// Stepping back one lets the loop below visit the first point again as a control
				// point.
				index--;
				flagIndex--;
			}
			int result = callbacks.MoveTo(start, state);
			if (result != 0)
			{
				return result;
			}
			bool closed = false;
			while (!closed && index < limit)
			{
				index++;
				flagIndex++;
				tag = pointFlags[flagIndex] & 3;
				if (tag == 1)
				{
					Accumulator point = new Accumulator();
					point.FirstValue = points[index].FirstValue;
					point.SecondValue = points[index].SecondValue;
					result = callbacks.LineTo(point, state);
				}
				else if (tag == 0)
				{
					control.FirstValue = points[index].FirstValue;
					control.SecondValue = points[index].SecondValue;
					// Two conic control points in a row imply an on-curve point at their midpoint.
					// For example, controls (0,0) and (4,8) produce a ConicTo to (2,4).
					while (true)
					{
						// When the contour ends on a control point, the curve closes back to the
						// start.
						if (index >= limit)
						{
							result = callbacks.ConicTo(control, start, state);
							closed = true;
							break;
						}
						Accumulator point = new Accumulator();
						Accumulator middle = new Accumulator();
						index++;
						flagIndex++;
						tag = pointFlags[flagIndex] & 3;
						point.FirstValue = points[index].FirstValue;
						point.SecondValue = points[index].SecondValue;
						if (tag == 1)
						{
							result = callbacks.ConicTo(control, point, state);
							break;
						}
						if (tag != 0)
						{
							return 20;
						}
						middle.FirstValue = (control.FirstValue + point.FirstValue) / 2L;
						middle.SecondValue = (control.SecondValue + point.SecondValue) / 2L;
						result = callbacks.ConicTo(control, middle, state);
						if (result != 0)
						{
							return result;
						}
						control = point;
					}
				}
				else
				{
					Accumulator firstControl = new Accumulator();
					Accumulator secondControl = new Accumulator();
					// A cubic needs two consecutive type-2 control points. After them comes the
					// end point, or the start point when the contour ends.
					if (index + 1 > limit)
					{
						return 20;
					}
					if ((pointFlags[flagIndex + 1] & 3) != 2)
					{
						return 20;
					}
					index += 2;
					flagIndex += 2;
					firstControl.FirstValue = points[index - 2].FirstValue;
					firstControl.SecondValue = points[index - 2].SecondValue;
					secondControl.FirstValue = points[index - 1].FirstValue;
					secondControl.SecondValue = points[index - 1].SecondValue;
					if (index > limit)
					{
						result = callbacks.CubicTo(firstControl, secondControl, start, state);
						closed = true;
					}
					else
					{
						Accumulator point = new Accumulator();
						point.FirstValue = points[index].FirstValue;
						point.SecondValue = points[index].SecondValue;
						result = callbacks.CubicTo(firstControl, secondControl, point, state);
					}
				}
				if (result != 0)
				{
					return result;
				}
			}
			// Contours that end on an on-curve point are closed with a straight line back to the
			// start.
			if (!closed)
			{
				result = callbacks.LineTo(start, state);
				if (result != 0)
				{
					return result;
				}
			}
			first = (uint)(lastIndex + 1);
			contour++;
		}
		return 0;
	}

	/// <summary>
	/// Moves every point by the same offset.
	/// </summary>
	public void Translate(long deltaX, long deltaY)
	{
		for (int i = 0; i < pointCount; i++)
		{
			points[i].FirstValue += deltaX;
			points[i].SecondValue += deltaY;
		}
	}

	/// <summary>
	/// A null transform leaves the points unchanged.
	/// </summary>
	public void Transform(Measurements transform)
	{
		if (transform == null)
		{
			return;
		}
		int count = pointCount;
		for (int i = 0; i < count; i++)
		{
			points[i].Combine(transform);
		}
	}

	public void GetBounds(BoundsBox2 box)
	{
		if (box == null)
		{
			return;
		}
		long minX;
		long minY;
		long maxX;
		long maxY;
		// An outline with no points gets an all-zero box.
		if (pointCount == 0)
		{
			minX = 0L;
			minY = 0L;
			maxX = 0L;
			maxY = 0L;
		}
		else
		{
			minX = maxX = points[0].FirstValue;
			minY = maxY = points[0].SecondValue;
			for (int i = 1; i < pointCount; i++)
			{
				long x = points[i].FirstValue;
				if (x < minX)
				{
					minX = x;
				}
				if (x > maxX)
				{
					maxX = x;
				}
				long y = points[i].SecondValue;
				if (y < minY)
				{
					minY = y;
				}
				if (y > maxY)
				{
					maxY = y;
				}
			}
		}
		box.XMin = minX;
		box.XMax = maxX;
		box.YMin = minY;
		box.YMax = maxY;
	}
}
