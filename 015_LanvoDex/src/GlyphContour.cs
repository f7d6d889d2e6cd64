/// <summary>
/// Holds one glyph outline as points, per-point flags and contour end indices, and walks it through
/// an OutlineHandler. WalkOutline reads the low two flag bits of each point: 1 is on-curve, 0 is a
/// quadratic control point and 2 is a cubic control point. It calls Filter to start each contour,
/// Accumulator for lines, Comparison for quadratic curves and TripleCompare for cubic ones. The
/// first nonzero handler result ends the walk and is returned, and malformed flag sequences return
/// 20. Translate, VisitPoints and ComputeBounds act on the first pointCount points.
/// </summary>
internal class GlyphContour {
	public short contourCount;
	public short pointCount;
	public Accumulator2D[] points;
	public char[] flags;
	public short[] contourEnds;
	public int segmentCount;
	public int WalkOutline(
	OutlineHandler handler, 
	object state) {
		int result = 0;
		int flag;
		int end;
		bool closed;
		Accumulator2D next;
		Accumulator2D middle;
		Accumulator2D first;
		Accumulator2D second;
		Accumulator2D point;
		Accumulator2D lineTarget;
		Accumulator2D last = 
		new Accumulator2D();
		Accumulator2D current = 
		new Accumulator2D();
		Accumulator2D start = 
		new Accumulator2D();
		int lastIndex = 0;
		int index = 0;
		int flagIndex = 0;
		uint contourStart = 0u;
		int contour = 0;
		while (contour < contourCount) {
			end = contourEnds[contour];
			lastIndex = end;
			start = points[contourStart];
			last = points[end];
			current.X = start.X;
			current.Y = start.Y;
			index = (int)contourStart;
			flagIndex = (int)contourStart;
			flag = flags[flagIndex] & 3;
			// A contour may not begin with a cubic control point.
			if (flag == 2) {
				return 20;
			}
			// If the first point is off-curve and the last is on-curve, the contour starts at the
			// last point, and that point is not visited again. Otherwise it starts midway between
			// the first and last points. Stepping index back makes the loop revisit the first
			// point as a control point.
			if (flag == 0) {
				if ((flags[end] & 3) != 1) {
					start.X = (start.X + last.X) / 2L;
					start.Y = (start.Y + last.Y) / 2L;
					last = start;
				} else {
					start = last;
					lastIndex--;
				}
				index--;
				flagIndex--;
			}
			result = handler.Filter(start, state);
			if (result != 0) {
				return result;
			}
			closed = false;
			while (!closed && index < lastIndex) {
				index++;
				flagIndex++;
				flag = flags[flagIndex] & 3;
				if (flag == 0) {
					current.X = points[index].X;
					current.Y = points[index].Y;
					// Consecutive quadratic control points imply an on-curve point midway between
					// them, e.g. controls (0,0) and (10,20) emit a curve to (5,10).
					while (true) {
						// When the points run out, the contour closes with a curve back to start.
						if (index >= lastIndex) {
							result = handler.Comparison(current, start, state);
							closed = true;
							break;
						}
						next = 
						new Accumulator2D();
						middle = 
						new Accumulator2D();
						index++;
						flagIndex++;
						flag = flags[flagIndex] & 3;
						next.X = points[index].X;
						next.Y = points[index].Y;
						if (flag == 1) {
							result = handler.Comparison(current, next, state);
							if (result != 0) {
								return result;
							}
							break;
						}
						if (flag != 0) {
							return 20;
						}
						middle.X = (current.X + next.X) / 2L;
						middle.Y = (current.Y + next.Y) / 2L;
						result = handler.Comparison(current, middle, state);
						if (result != 0) {
							return result;
						}
						current = next;
					}
				} else if (flag == 1) {
					lineTarget = 
					new Accumulator2D();
					lineTarget.X = points[index].X;
					lineTarget.Y = points[index].Y;
					result = handler.Accumulator(lineTarget, state);
					if (result != 0) {
						return result;
					}
				} else {
					first = 
					new Accumulator2D();
					second = 
					new Accumulator2D();
					if (index + 1 > lastIndex) {
						return 20;
					}
					// A cubic needs two control points. Its endpoint is the point after them, or
					// start if the contour ends there.
					if ((flags[flagIndex + 1] & 3) != 2) {
						return 20;
					}
					index += 2;
					flagIndex += 2;
					first.X = points[index - 2].X;
					first.Y = points[index - 2].Y;
					second.X = points[index - 1].X;
					second.Y = points[index - 1].Y;
					if (index > lastIndex) {
						result = handler.TripleCompare(first, second, start, state);
						closed = true;
					} else {
						point = 
						new Accumulator2D();
						point.X = points[index].X;
						point.Y = points[index].Y;
						result = handler.TripleCompare(first, second, point, state);
						if (result != 0) {
							return result;
						}
					}
				}
			}
			// A contour that no curve has closed gets a closing line back to start.
			if (!closed) {
				result = handler.Accumulator(start, state);
			}
			if (result != 0) {
				return result;
			}
			contourStart = 
			(uint)(end + 1);
			contour++;
		}
		return 0;
	}
	public void Translate(
	long dx, 
	long dy) {
		int index = 0;
		for (ushort count = 0; count < pointCount; count++) {
			points[index].X += dx;
			points[index].Y += dy;
			index++;
		}
	}
	public void VisitPoints(
	BoundingBox box) {
		int index = 0;
		int count = pointCount;
		if (box == null) {
			return;
		}
		while (index < count) {
			points[index].Accumulate(box);
			index++;
		}
	}
	public void ComputeBounds(
	BoundingBox2 box) {
		long minX;
		long maxX;
		long minY;
		long maxY;
		long x;
		long y;
		int index = 0;
		int count = 0;
		if (box == null) {
			return;
		}
		// An outline with no points yields an all-zero box.
		if (pointCount != 0) {
			index = 0;
			count = pointCount;
			minX = maxX = points[index].X;
			minY = maxY = points[index].Y;
			index++;
			while (index < count) {
				x = points[index].X;
				if (x < minX) {
					minX = x;
				}
				if (x > maxX) {
					maxX = x;
				}
				y = points[index].Y;
				if (y < minY) {
					minY = y;
				}
				if (y > maxY) {
					maxY = y;
				}
				index++;
			}
		} else {
			minX = 0L;
			minY = 0L;
			maxX = 0L;
			maxY = 0L;
		}
		box.MinX = minX;
		box.MaxX = maxX;
		box.MinY = minY;
		box.MaxY = maxY;
	}
}
