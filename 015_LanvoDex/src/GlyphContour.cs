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
			current.anua = start.anua;
			current.anub = start.anub;
			index = (int)contourStart;
			flagIndex = (int)contourStart;
			flag = flags[flagIndex] & 3;
			if (flag == 2) {
				return 20;
			}
			if (flag == 0) {
				if ((flags[end] & 3) != 1) {
					start.anua = (start.anua + last.anua) / 2L;
					start.anub = (start.anub + last.anub) / 2L;
					last = start;
				} else {
					start = last;
					lastIndex--;
				}
				index--;
				flagIndex--;
			}
			result = handler.xnt(start, state);
			if (result != 0) {
				return result;
			}
			closed = false;
			while (!closed && index < lastIndex) {
				index++;
				flagIndex++;
				flag = flags[flagIndex] & 3;
				if (flag == 0) {
					current.anua = points[index].anua;
					current.anub = points[index].anub;
					while (true) {
						if (index >= lastIndex) {
							result = handler.xnv(current, start, state);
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
						next.anua = points[index].anua;
						next.anub = points[index].anub;
						if (flag == 1) {
							result = handler.xnv(current, next, state);
							if (result != 0) {
								return result;
							}
							break;
						}
						if (flag != 0) {
							return 20;
						}
						middle.anua = (current.anua + next.anua) / 2L;
						middle.anub = (current.anub + next.anub) / 2L;
						result = handler.xnv(current, middle, state);
						if (result != 0) {
							return result;
						}
						current = next;
					}
				} else if (flag == 1) {
					lineTarget = 
					new Accumulator2D();
					lineTarget.anua = points[index].anua;
					lineTarget.anub = points[index].anub;
					result = handler.xnu(lineTarget, state);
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
					if ((flags[flagIndex + 1] & 3) != 2) {
						return 20;
					}
					index += 2;
					flagIndex += 2;
					first.anua = points[index - 2].anua;
					first.anub = points[index - 2].anub;
					second.anua = points[index - 1].anua;
					second.anub = points[index - 1].anub;
					if (index > lastIndex) {
						result = handler.xnw(first, second, start, state);
						closed = true;
					} else {
						point = 
						new Accumulator2D();
						point.anua = points[index].anua;
						point.anub = points[index].anub;
						result = handler.xnw(first, second, point, state);
						if (result != 0) {
							return result;
						}
					}
				}
			}
			if (!closed) {
				result = handler.xnu(start, state);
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
			points[index].anua += dx;
			points[index].anub += dy;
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
		if (pointCount != 0) {
			index = 0;
			count = pointCount;
			minX = maxX = points[index].anua;
			minY = maxY = points[index].anub;
			index++;
			while (index < count) {
				x = points[index].anua;
				if (x < minX) {
					minX = x;
				}
				if (x > maxX) {
					maxX = x;
				}
				y = points[index].anub;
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
		box.aili = minY;
		box.ailk = maxY;
	}
}
