/// <summary>
/// Walks outline points contour by contour and reports each piece to the four callbacks of a
/// RecordHeader, passing the caller's user object along. Indices holds each contour's last point
/// index, and the low two bits of each tag decide whether a point stands alone (1), acts as a
/// single control (0), or opens a pair of controls whose second is kind 2. Subdivide returns 0 on
/// success, 20 on a tag order it cannot place, or the first nonzero callback result. PointCount
/// bounds the contour loop, while SegmentCount bounds the point loops of Offset, Transform and
/// ComputeBounds.
/// </summary>
internal class GlyphOutline {
    public short PointCount;
    public short SegmentCount;
    public ItemInfo[] Points;
    public char[] Tags;
    public short[] Indices;
    public int Stride;
    public int Subdivide(RecordHeader funcs, object user) {
        ItemInfo last = new ItemInfo();
        ItemInfo control = new ItemInfo();
        ItemInfo start = new ItemInfo();
        int limit;
        int point;
        int tag;
        int kind;
        int error = 0;
        uint first = 0u;
        // Contour c spans points first through Indices[c]; first then moves just past that end, so
        // contours must lie back to back in Points.
        for (int contour = 0; contour < PointCount; contour++) {
            int end = Indices[contour];
            limit = end;
            start = Points[first];
            last = Points[end];
            control.ᜁ = start.ᜁ;
            control.ᜂ = start.ᜂ;
            point = (int)first;
            tag = (int)first;
            kind = Tags[tag] & 3;
            if (kind == 2) {
                return 20;
            }
            // A kind 0 opening point starts the walk at the last point when that one is kind 1,
            // dropping it via limit--, or else at the midpoint of first and last, e.g. (0,0) and
            // (10,20) give (5,10); stepping point and tag back lets the loop read the first point
            // as a control.
            if (kind == 0) {
                if ((Tags[end] & 3) == 1) {
                    start = last;
                    limit--;
                } else {
                    start.ᜁ = (start.ᜁ + last.ᜁ) / 2L;
                    start.ᜂ = (start.ᜂ + last.ᜂ) / 2L;
                    last = start;
                }
                point--;
                tag--;
            }
            error = funcs.Header(start, user);
            if (error != 0) {
                return error;
            }
            // Set when a control or a pair wraps back to start, so no closing Body call follows.
            bool closed = false;
            while (!closed && point < limit) {
                point++;
                tag++;
                kind = Tags[tag] & 3;
                switch (kind) {
                case 1:
                    ItemInfo target = new ItemInfo();
                    target.ᜁ = Points[point].ᜁ;
                    target.ᜂ = Points[point].ᜂ;
                    error = funcs.Body(target, user);
                    if (error != 0) {
                        return error;
                    }
                    break;
                // Runs of kind 0 points are split at implied midpoints, e.g. controls (0,0) and
                // (10,0) send Footer the end (5,0), and (10,0) becomes the next control.
                case 0:
                    control.ᜁ = Points[point].ᜁ;
                    control.ᜂ = Points[point].ᜂ;
                    while (true) {
                        // A control left at limit curves back to start; this error is checked
                        // after the loop.
                        if (point >= limit) {
                            error = funcs.Footer(control, start, user);
                            closed = true;
                            break;
                        }
                        ItemInfo next = new ItemInfo();
                        ItemInfo middle = new ItemInfo();
                        point++;
                        tag++;
                        kind = Tags[tag] & 3;
                        next.ᜁ = Points[point].ᜁ;
                        next.ᜂ = Points[point].ᜂ;
                        if (kind == 1) {
                            error = funcs.Footer(control, next, user);
                            if (error != 0) {
                                return error;
                            }
                            break;
                        }
                        if (kind != 0) {
                            return 20;
                        }
                        middle.ᜁ = (control.ᜁ + next.ᜁ) / 2L;
                        middle.ᜂ = (control.ᜂ + next.ᜂ) / 2L;
                        error = funcs.Footer(control, middle, user);
                        if (error != 0) {
                            return error;
                        }
                        control = next;
                    }
                    break;
                default:
                    // Any other kind must open a pair whose second point is kind 2, followed by an
                    // end point or, at the contour end, by start.
                    ItemInfo first1 = new ItemInfo();
                    ItemInfo second = new ItemInfo();
                    if (point + 1 > limit || (Tags[tag + 1] & 3) != 2) {
                        return 20;
                    }
                    point += 2;
                    tag += 2;
                    first1.ᜁ = Points[point - 2].ᜁ;
                    first1.ᜂ = Points[point - 2].ᜂ;
                    second.ᜁ = Points[point - 1].ᜁ;
                    second.ᜂ = Points[point - 1].ᜂ;
                    // point passes limit only when the second control was the contour's last
                    // point.
                    if (point > limit) {
                        error = funcs.Anchor(first1, second, start, user);
                        closed = true;
                        break;
                    }
                    ItemInfo endPoint = new ItemInfo();
                    endPoint.ᜁ = Points[point].ᜁ;
                    endPoint.ᜂ = Points[point].ᜂ;
                    error = funcs.Anchor(first1, second, endPoint, user);
                    if (error != 0) {
                        return error;
                    }
                    break;
                }
            }
            if (!closed) {
                error = funcs.Body(start, user);
            }
            if (error != 0) {
                return error;
            }
            first = (uint)(end + 1);
        }
        return 0;
    }
    public void Offset(long dx, long dy) {
        int index = 0;
        ushort count = 0;
        while (count < SegmentCount) {
            Points[index].ᜁ += dx;
            Points[index].ᜂ += dy;
            index++;
            count++;
        }
    }
    /// <summary>
    /// A null matrix leaves points unchanged; otherwise each of the first SegmentCount points gets
    /// its ᜀ call with the matrix.
    /// </summary>
    public void Transform(LongQuad matrix) {
        int count = SegmentCount;
        if (matrix != null) {
            for (int i = 0; i < count; i++) {
                Points[i].ᜀ(matrix);
            }
        }
    }
    /// <summary>
    /// A null bounds returns at once and no points give an all-zero box; otherwise the first point
    /// seeds all four extremes and the rest widen them.
    /// </summary>
    public void ComputeBounds(sprᾶ bounds) {
        long xMin, yMin, xMax, yMax;
        if (bounds == null) {
            return;
        }
        if (SegmentCount == 0) {
            xMin = 0L;
            yMin = 0L;
            xMax = 0L;
            yMax = 0L;
        } else {
            int count = SegmentCount;
            xMin = xMax = Points[0].ᜁ;
            yMin = yMax = Points[0].ᜂ;
            for (int i = 1; i < count; i++) {
                long x = Points[i].ᜁ;
                if (x < xMin) {
                    xMin = x;
                }
                if (x > xMax) {
                    xMax = x;
                }
                long y = Points[i].ᜂ;
                if (y < yMin) {
                    yMin = y;
                }
                if (y > yMax) {
                    yMax = y;
                }
            }
        }
        bounds.XMin = xMin;
        bounds.XMax = xMax;
        bounds.YMin = yMin;
        bounds.YMax = yMax;
    }
}
