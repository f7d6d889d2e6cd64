/*
 * Trims or extends the ends of polylines and of chains of three-point curve segments so they meet.
 * ClipPolygons snaps two polylines' touching end edges to one shared point. BuildCurveSegments
 * walks a segment chain from one end, cuts the first segment the polyline's end edge crosses and
 * moves the polyline end onto that hit; when nothing is crossed, it moves the polyline end using
 * the chain's end tangent instead. BuildSplitResult does the same between two segment chains and
 * packs the kept pieces into a SplitResult. Hits are found algebraically from CurveCoefficients
 * terms with PolynomialSolver, keeping only parameters in [0,1]. Line2 point lists are changed in
 * place, while the input segment arrays are never written.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Holds no fields: every method is static, and state passes only through arguments, the Line2
/// point lists and the result lists.
/// </summary>
internal class CurveClipper {
    /// <summary>
    /// Makes preceding's last edge and following's first edge end at one common point, writing that
    /// point into both Line2 point lists.
    /// </summary>
    internal static void ClipPolygons(Line2 following, Line2 preceding) {
        Edge precedingEdge;
        Edge followingEdge;
        System.Drawing.PointF[] intersection;
        // Both lists need at least two points, because the edges below read indexes Count - 2 and
        // 1.
        if (preceding.__n5ef6fdf32513aa7cd11f72be().Count <= 1)
            return;
        if (following.__n5ef6fdf32513aa7cd11f72be().Count <= 1)
            return;
        // When __n5feceb66ffc86f38d952786c reports the joining points as matching, nothing is
        // changed.
        if (!Collinearity.__n5feceb66ffc86f38d952786c((System.Drawing.PointF)preceding.__n5ef6fdf32513aa7cd11f72be()[preceding.__n5ef6fdf32513aa7cd11f72be().Count - 1], (System.Drawing.PointF)following.__n5ef6fdf32513aa7cd11f72be()[0])) {
            precedingEdge = new Edge((System.Drawing.PointF)preceding.__n5ef6fdf32513aa7cd11f72be()[preceding.__n5ef6fdf32513aa7cd11f72be().Count - 2], (System.Drawing.PointF)preceding.__n5ef6fdf32513aa7cd11f72be()[preceding.__n5ef6fdf32513aa7cd11f72be().Count - 1]);
            followingEdge = new Edge((System.Drawing.PointF)following.__n5ef6fdf32513aa7cd11f72be()[0], (System.Drawing.PointF)following.__n5ef6fdf32513aa7cd11f72be()[1]);
            intersection = new System.Drawing.PointF[1];
            intersection[0] = System.Drawing.PointF.Empty;
            // Only when Edge.jzk returns true is the point it wrote into intersection[0] used.
            // Otherwise both lines stay as they were.
            if (Edge.jzk(precedingEdge, followingEdge, intersection, true)) {
                // The same point is written into both lists, so afterwards preceding's last point
                // equals following's first point.
                preceding.__n5ef6fdf32513aa7cd11f72be()[preceding.__n5ef6fdf32513aa7cd11f72be().Count - 1] = intersection[0];
                following.__n5ef6fdf32513aa7cd11f72be()[0] = intersection[0];
            }
        }
    }

    /// <summary>
    /// Cuts a segment chain where one end edge of line crosses it and moves that line end onto the
    /// crossing. With atStart the line's first edge is tested and the chain is walked from
    /// segments[0]. Otherwise the last edge is tested and the chain is walked from its end. If no
    /// segment is crossed, the line end is moved by ExtendLineToCurve, and every walked segment is
    /// returned uncut.
    /// </summary>
    internal static Segment[] BuildCurveSegments(Line2 line, Segment[] segments, bool atStart) {
        System.Collections.ArrayList result;
        System.Drawing.PointF first;
        System.Drawing.PointF second;
        System.Drawing.PointF[] linePoints;
        bool found;
        // With fewer than two points there is no edge, so the input array itself is returned
        // unchanged.
        if (line.__n5ef6fdf32513aa7cd11f72be().Count < 2) {
            return segments;
        }

        result = new System.Collections.ArrayList();
        // linePoints holds the tested edge in line order, so linePoints[0] is the moved end when
        // atStart and linePoints[1] is the moved end otherwise.
        if (atStart) {
            first = (System.Drawing.PointF)line.__n5ef6fdf32513aa7cd11f72be()[0];
            second = (System.Drawing.PointF)line.__n5ef6fdf32513aa7cd11f72be()[1];
        } else {
            first = (System.Drawing.PointF)line.__n5ef6fdf32513aa7cd11f72be()[line.__n5ef6fdf32513aa7cd11f72be().Count - 2];
            second = (System.Drawing.PointF)line.__n5ef6fdf32513aa7cd11f72be()[line.__n5ef6fdf32513aa7cd11f72be().Count - 1];
        }

        System.Drawing.PointF[] points = new System.Drawing.PointF[2];
        points[0] = first;
        points[1] = second;
        linePoints = points;
        // CollectSegmentsUntilLine both fills result and may rewrite an end of line. The ArrayList
        // is shared so that the kept pieces come back through it.
        found = CollectSegmentsUntilLine(line, segments, atStart, linePoints, result);
        // This runs only when no segment was cut, so a line end is moved by exactly one of the two
        // paths.
        if (!found) {
            ExtendLineToCurve(line, segments, atStart, linePoints);
        }

        // The array follows walk order, so when atStart is false it lists the segments from last
        // to first.
        return (Segment[])result.ToArray(typeof(Segment));
    }

    /// <summary>
    /// Moves the line's end toward the curve when the end edge crosses no segment. It needs a
    /// non-empty segments array. The start of the line is tied to the end of the last segment, and
    /// the end of the line to the start of segments[0].
    /// </summary>
    private static void ExtendLineToCurve(Line2 line, Segment[] segments, bool atStart, System.Drawing.PointF[] linePoints) {
        Segment segment;
        Edge lineEdge;
        Edge tangent;
        System.Drawing.PointF[] intersection;
        System.Drawing.PointF[] points;
        if (atStart) {
            segment = segments[segments.Length - 1];
        } else {
            segment = segments[0];
        }

        lineEdge = new Edge(linePoints[0], linePoints[1]);
        if (atStart) {
            // This tangent runs from the segment's middle point __ne7f6c011776e8db7cd330b54 to its
            // outer end point, so it follows the curve's direction where the curve ends.
            tangent = new Edge(segment.__ne7f6c011776e8db7cd330b54(), segment.__n4b227777d4dd1fc61c6f884f());
        } else {
            tangent = new Edge(segment.__ne7f6c011776e8db7cd330b54(), segment.__nef2d127de37b942baad06145());
        }

        points = new System.Drawing.PointF[1];
        points[0] = System.Drawing.PointF.Empty;
        intersection = points;
        // Edge.jzi receives the line edge and the tangent and writes its point into
        // intersection[0], which starts as PointF.Empty.
        Edge.jzi(lineEdge, tangent, intersection);
        // FindRootParameter keeps that point only if it is close enough to the curve end, and
        // otherwise replaces it. The final value overwrites the line's first or last point.
        intersection[0] = FindRootParameter(segments, atStart, linePoints, intersection[0]);
        if (atStart) {
            line.__n5ef6fdf32513aa7cd11f72be()[0] = intersection[0];
        } else {
            line.__n5ef6fdf32513aa7cd11f72be()[line.__n5ef6fdf32513aa7cd11f72be().Count - 1] = intersection[0];
        }
    }

    /// <summary>
    /// Picks the point that ExtendLineToCurve places at the line's end. The candidate point is
    /// accepted when its distance to the curve's outer end is within the limit that
    /// Collinearity.__n5feceb66ffc86f38d952786c derives from the segments. Otherwise a replacement
    /// comes from lineEdge.jzk, anchored at the line's own end with an offset of that limit.
    /// </summary>
    internal static System.Drawing.PointF FindRootParameter(Segment[] segments, bool atStart, System.Drawing.PointF[] linePoints, System.Drawing.PointF point) {
        float limit;
        System.Drawing.PointF curveEnd;
        float distance;
        float offset;
        Edge lineEdge;
        System.Drawing.PointF[] result;
        limit = Collinearity.__n5feceb66ffc86f38d952786c(segments);
        if (atStart) {
            // When atStart, the curve end is the last point of the last segment. Otherwise it is
            // the first point of segments[0], matching the tangent choice in ExtendLineToCurve.
            curveEnd = segments[segments.Length - 1].__n4b227777d4dd1fc61c6f884f();
        } else {
            curveEnd = segments[0].__nef2d127de37b942baad06145();
        }

        distance = Collinearity.__n6b86b273ff34fce19d6b804e(point, curveEnd);
        offset = limit;
        // The comparison is inclusive, so a distance exactly equal to the limit still keeps the
        // candidate point.
        if (distance <= offset) {
            return point;
        }

        lineEdge = new Edge(linePoints[0], linePoints[1]);
        // The offset sign depends only on X. For example, with a limit of 5, a distance of 12 and
        // a candidate at X = 2 left of an anchor at X = 10, the offset becomes -5.
        bool before = point.X < (atStart ? linePoints[0].X : linePoints[1].X);

        if (before) {
            offset *= -1f;
        }

        result = new System.Drawing.PointF[1];
        result[0] = System.Drawing.PointF.Empty;
        // The anchor is the same line end that the caller overwrites, so the replacement is
        // computed from the line's current end.
        lineEdge.jzk(atStart ? linePoints[0] : linePoints[1], offset, result);
        return result[0];
    }

    /// <summary>
    /// Adds segments to result in walk order until one is reported as crossed by the line edge.
    /// That crossed segment is trimmed and added last, and later segments are dropped. It returns
    /// whether a crossing was found.
    /// </summary>
    private static bool CollectSegmentsUntilLine(Line2 line, Segment[] segments, bool atStart, System.Drawing.PointF[] linePoints, System.Collections.ArrayList result) {
        bool found;
        int index;
        Segment segment;
        LineIntersection intersection;
        found = false;
        // Starting from the line's start, the chain is walked forward from segments[0]. Starting
        // from the end, it is walked backward from the last segment.
        if (atStart) {
            for (index = 0; index < segments.Length; index++) {
                segment = segments[index];
                intersection = IntersectLine(linePoints[0], linePoints[1], segment);
                // Only agor() decides a hit. How many roots the intersection holds, and whether
                // they fall inside the line's span, does not matter here.
                if (intersection.agor()) {
                    segment = TrimSegmentAtIntersection(atStart, segment, intersection, line);
                    found = true;
                }

                // The add comes before the break, so the trimmed segment is included as the final
                // entry.
                result.Add(segment);
                if (found) {
                    break;
                }
            }

        } else {
            for (index = segments.Length - 1; index > -1; index--) {
                segment = segments[index];
                intersection = IntersectLine(linePoints[0], linePoints[1], segment);
                if (intersection.agor()) {
                    segment = TrimSegmentAtIntersection(atStart, segment, intersection, line);
                    found = true;
                }

                result.Add(segment);
                if (found) {
                    break;
                }
            }

        }


        return found;
    }

    /// <summary>
    /// Moves the line end to the hit point agow()[0] and cuts segment at parameter agou()[0]. Only
    /// the first recorded hit is used even when two were found. It returns the piece that stays
    /// attached to the rest of the walk.
    /// </summary>
    private static Segment TrimSegmentAtIntersection(bool atStart, Segment segment, LineIntersection intersection, Line2 line) {
        Segment[] parts;
        if (atStart) {
            line.__n5ef6fdf32513aa7cd11f72be()[0] = intersection.agow()[0];
        } else {
            line.__n5ef6fdf32513aa7cd11f72be()[line.__n5ef6fdf32513aa7cd11f72be().Count - 1] = intersection.agow()[0];
        }

        // SplitSegment returns one element when the parameter is exactly 0 or 1, and that is why
        // the Length check below is needed.
        parts = SplitSegment(segment, intersection.agou()[0]);
        if (atStart) {
            // At the start the piece before the cut is kept, since the forward walk keeps the
            // curve from its beginning up to the line.
            segment = parts[0];
        } else {
            if (parts.Length > 1) {
                segment = parts[1];
            } else {
                segment = parts[0];
            }
        }


        return segment;
    }

    /// <summary>
    /// Cuts two segment chains where they first cross and returns the kept pieces of each in a
    /// SplitResult. The reverse flag and its negation are stored before the pieces are set. When no
    /// crossing is found, JoinCurveEnds may add a joint point.
    /// </summary>
    internal static SplitResult BuildSplitResult(Segment[] first, Segment[] second, bool reverse) {
        SplitResult result;
        System.Collections.ArrayList firstParts;
        System.Collections.ArrayList secondParts;
        bool intersected;
        result = new SplitResult();
        result.jyz(reverse);
        result.jyx(!reverse);
        firstParts = new System.Collections.ArrayList();
        secondParts = new System.Collections.ArrayList();
        // firstParts receives the walked pieces of first. secondParts holds only the pieces from
        // the final pass over second, because that list is cleared on every pass.
        intersected = CollectCurveIntersections(first, second, firstParts, secondParts, reverse);
        result.jyx((Segment[])firstParts.ToArray(typeof(Segment)));
        result.jyz((Segment[])secondParts.ToArray(typeof(Segment)));
        if (!intersected) {
            JoinCurveEnds(first, second, reverse, result);
        }

        return result;
    }

    /// <summary>
    /// Looks for a point where the two chains' end tangents meet when their facing ends are apart.
    /// It records that point in result only when one was written.
    /// </summary>
    private static void JoinCurveEnds(Segment[] first, Segment[] second, bool reverse, SplitResult result) {
        float gap;
        System.Drawing.PointF firstEnd;
        System.Drawing.PointF secondEnd;
        System.Drawing.PointF[] joint = new System.Drawing.PointF[1];
        joint[0] = System.Drawing.PointF.Empty;
        // With reverse, the start of first faces the end of second. Otherwise the end of first
        // faces the start of second.
        if (reverse) {
            firstEnd = first[0].__nef2d127de37b942baad06145();
            secondEnd = second[second.Length - 1].__n4b227777d4dd1fc61c6f884f();
        } else {
            firstEnd = first[first.Length - 1].__n4b227777d4dd1fc61c6f884f();
            secondEnd = second[0].__nef2d127de37b942baad06145();
        }

        gap = Collinearity.__n6b86b273ff34fce19d6b804e(firstEnd, secondEnd);
        // When __n5feceb66ffc86f38d952786c reports the gap as zero, joint stays Empty and result
        // is left untouched.
        if (!Collinearity.__n5feceb66ffc86f38d952786c(gap, 0f)) {
            Edge firstTangent = GetEndTangent(first, reverse);
            Edge secondTangent = GetEndTangent(second, !reverse);
            Edge.jzi(firstTangent, secondTangent, joint);
        }

        // PointF.Empty serves as the "no point" marker, so a joint that falls exactly at (0,0) is
        // not recorded.
        if (joint[0] != System.Drawing.PointF.Empty) {
            result.jzc(true);
            result.jyx(joint[0]);
        }
    }

    /// <summary>
    /// Returns an edge along the chain's end direction. At the start it runs from segments[0]'s
    /// middle point to its first point. At the end it runs from the last segment's last point to
    /// its middle point.
    /// </summary>
    private static Edge GetEndTangent(Segment[] segments, bool atStart) {
        if (!atStart) {
            return new Edge(segments[segments.Length - 1].__n4b227777d4dd1fc61c6f884f(), segments[segments.Length - 1].__ne7f6c011776e8db7cd330b54());
        }

        return new Edge(segments[0].__ne7f6c011776e8db7cd330b54(), segments[0].__nef2d127de37b942baad06145());
    }

    /// <summary>
    /// Walks first (backward when reverse, forward otherwise), clips each segment against all of
    /// second, and stops at the first segment that hits. Each walked segment, cut or not, is
    /// appended to firstParts. It returns whether any hit occurred.
    /// </summary>
    private static bool CollectCurveIntersections(Segment[] first, Segment[] second, System.Collections.ArrayList firstParts, System.Collections.ArrayList secondParts, bool reverse) {
        bool found = false;
        int index;
        Segment segment;
        PathData state;
        if (reverse) {
            for (index = first.Length - 1; index > -1; index--) {
                segment = first[index];
                // Clearing on every pass means that secondParts ends up describing only the pass
                // that hit, or the last pass if none hit.
                secondParts.Clear();
                state = PathData.CreateEmpty();
                segment = ClipSegmentAgainst(segment, second, secondParts, reverse, state);
                // A fresh PathData from CreateEmpty is passed in, and ClipSegmentAgainst sets it
                // through IsClosed(true) on a hit. Here it serves only as that flag.
                found = state.IsClosed();
                firstParts.Add(segment);
                if (found) {
                    break;
                }
            }

        } else {
            for (index = 0; index < first.Length; index++) {
                segment = first[index];
                secondParts.Clear();
                state = PathData.CreateEmpty();
                segment = ClipSegmentAgainst(segment, second, secondParts, reverse, state);
                found = state.IsClosed();
                firstParts.Add(segment);
                if (found) {
                    break;
                }
            }

        }


        return found;
    }

    /// <summary>
    /// Walks others in the opposite direction from the caller's walk over first. Each segment of
    /// others that is not hit is added to result. On the first hit, both curves are cut, the kept
    /// piece of the other curve is added, and state is flagged. It returns segment, cut or uncut.
    /// </summary>
    private static Segment ClipSegmentAgainst(Segment segment, Segment[] others, System.Collections.ArrayList result, bool reverse, PathData state) {
        int index;
        Segment other;
        PathData intersection;
        // With reverse, others is walked forward from index 0. Otherwise it is walked backward, so
        // the pieces in result follow walk order.
        if (reverse) {
            for (index = 0; index < others.Length; index++) {
                other = others[index];
                intersection = IntersectCurves(segment, other);
                if (intersection.IsClosed()) {
                    segment = SplitAtIntersection(segment, other, result, reverse, intersection);
                    state.IsClosed(true);
                    break;
                }

                result.Add(other);
            }

        } else {
            for (index = others.Length - 1; index > -1; index--) {
                other = others[index];
                intersection = IntersectCurves(segment, other);
                if (intersection.IsClosed()) {
                    segment = SplitAtIntersection(segment, other, result, reverse, intersection);
                    state.IsClosed(true);
                    break;
                }

                result.Add(other);
            }

        }

        return segment;
    }

    /// <summary>
    /// Picks one of the crossings and cuts both curves there. Values from Weights() are parameters
    /// on segment, and the same index in Tangents() gives the parameter on other. It adds the kept
    /// piece of other to result and returns the kept piece of segment.
    /// </summary>
    private static Segment SplitAtIntersection(Segment segment, Segment other, System.Collections.ArrayList result, bool reverse, PathData intersection) {
        Segment[] firstParts;
        // With reverse the largest value is wanted. Otherwise the smallest is wanted, so best
        // starts at the opposite extreme.
        float best = reverse ? float.MinValue : float.MaxValue;
        int bestIndex = 0;
        int index;
        Segment[] secondParts;
        float firstParameter;
        float secondParameter;
        for (index = 0; index < intersection.Weights().Length; index++) {
            if (reverse) {
                if (intersection.Weights()[index] > best) {
                    best = intersection.Weights()[index];
                    bestIndex = index;
                }
            } else if (intersection.Weights()[index] <= best) {
                best = intersection.Weights()[index];
                bestIndex = index;
            }
        }

        firstParameter = intersection.Weights()[bestIndex];
        secondParameter = intersection.Tangents()[bestIndex];
        firstParts = SplitSegment(segment, firstParameter);
        secondParts = SplitSegment(other, secondParameter);
        // With reverse, the later piece of segment and the earlier piece of other are kept. A
        // forward cut keeps the opposite pair. Length checks cover cuts at 0 or 1, where only one
        // piece exists.
        if (reverse) {
            if (firstParts.Length > 1) {
                segment = firstParts[1];
            } else {
                segment = firstParts[0];
            }

            other = secondParts[0];
        } else {
            segment = firstParts[0];
            if (secondParts.Length > 1) {
                other = secondParts[1];
            } else {
                other = secondParts[0];
            }
        }

        result.Add(other);
        return segment;
    }

    /// <summary>
    /// Finds where two quadratic segments cross. Second-curve parameters and points come from
    /// SolveIntersectionQuartic, and the matching first-curve parameters come from
    /// CollectFirstParameters. It returns an empty PathData when no parameter was found.
    /// </summary>
    private static PathData IntersectCurves(Segment first, Segment second) {

        System.Collections.ArrayList points = new System.Collections.ArrayList();
        RootCollector secondParameters = new RootCollector();
        RootCollector firstParameters = new RootCollector();
        CurveCoefficients firstCurve = new CurveCoefficients(first);
        CurveCoefficients secondCurve = new CurveCoefficients(second);
        SolveIntersectionQuartic(firstCurve, secondCurve, points, secondParameters);
        CollectFirstParameters(firstCurve, secondCurve, secondParameters, firstParameters);
        if (secondParameters.__n4523540f1504cd17100c4835() == 0) {
            return PathData.CreateEmpty();
        }

        // The count passed is that of the second-curve parameters. firstParameters can hold fewer
        // values when a parameter has no first-curve root in [0,1].
        return new PathData(true, secondParameters.__n4523540f1504cd17100c4835(), firstParameters.__n7902699be42c8a8e46fbbb45(), secondParameters.__n7902699be42c8a8e46fbbb45(), (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF)));
    }

    /// <summary>
    /// For each parameter u stored for the second curve, this solves first.x(t) = second.x(u) for
    /// t. It uses only the X coordinate and keeps the first root in [0,1], so a u with no such root
    /// adds nothing.
    /// </summary>
    private static void CollectFirstParameters(CurveCoefficients first, CurveCoefficients second, RootCollector secondParameters, RootCollector firstParameters) {
        System.Drawing.PointF firstQuadratic = first.rtc();
        System.Drawing.PointF firstLinear = first.rta();
        System.Drawing.PointF firstConstant = first.rsz();
        System.Drawing.PointF secondQuadratic = second.rtc();
        System.Drawing.PointF secondLinear = second.rta();
        System.Drawing.PointF secondConstant = second.rsz();
        double[] roots;
        int index;
        float root;
        for (int k = 0; k < secondParameters.__n4523540f1504cd17100c4835(); k++) {
            float parameter = secondParameters.__n19581e27de7ced00ff1ce50b(k);
            // The coefficients are the negated first-curve terms, with the constant shifted by
            // second.x(u) = rtc.X·u² + rta.X·u + rsz.X.
            roots = new PolynomialSolver((double)(-firstQuadratic.X), (double)(-firstLinear.X), (double)(-firstConstant.X + secondConstant.X + secondLinear.X * parameter + secondQuadratic.X * parameter * parameter)).Solve();
            index = 0;
            while (index < roots.Length) {
                root = (float)roots[index];
                if (root < 0f || root > 1f) {
                    index++;
                    continue;
                }

                firstParameters.__n2c624232cdd221771294dfbb(root);
                break;
            }
        }

    }

    /// <summary>
    /// Reduces the two coordinate equations of first(t) = second(u) to one quartic in u. With a, b,
    /// c as first's t², t and constant terms and d, e, f as second's, the x and y equations are
    /// combined through the 2D cross products m through s to eliminate t.
    /// </summary>
    private static void SolveIntersectionQuartic(CurveCoefficients first, CurveCoefficients second, System.Collections.ArrayList points, RootCollector secondParameters) {
        System.Drawing.PointF a = first.rtc();
        System.Drawing.PointF b = first.rta();
        System.Drawing.PointF c = first.rsz();
        System.Drawing.PointF d = second.rtc();
        System.Drawing.PointF e = second.rta();
        System.Drawing.PointF f = second.rsz();
        double m = a.X * b.Y - b.X * a.Y;
        double n = d.X * b.Y - b.X * d.Y;
        double o = e.X * b.Y - b.X * e.Y;
        double p = b.X * (c.Y - f.Y) + b.Y * (-c.X + f.X);
        double q = d.X * a.Y - a.X * d.Y;
        double r = e.X * a.Y - a.X * e.Y;
        double s = a.X * (c.Y - f.Y) + a.Y * (-c.X + f.X);
        // The five coefficients are the expansion of m·(n·u² + o·u + p) − (q·u² + r·u + s)²,
        // listed from u⁴ down to the constant.
        PolynomialSolver solver = new PolynomialSolver(-q * q, -2d * q * r, m * n - r * r - 2d * q * s, m * o - 2d * r * s, m * p - s * s);
        double[] roots = solver.Solve();
        MatchIntersectionRoots(first, second, roots, points, secondParameters);
    }

    /// <summary>
    /// Checks each quartic root u in [0,1] by solving first(t) = second(u) separately in x and y. A
    /// root is accepted only when some x solution t also appears among the y solutions, at most
    /// once per u.
    /// </summary>
    private static void MatchIntersectionRoots(CurveCoefficients first, CurveCoefficients second, double[] roots, System.Collections.ArrayList points, RootCollector parameters) {
        double root;
        double[] xRoots;
        double[] yRoots;
        int index;
        bool added;
        System.Drawing.PointF a = first.rtc();
        System.Drawing.PointF b = first.rta();
        System.Drawing.PointF c = first.rsz();
        System.Drawing.PointF d = second.rtc();
        System.Drawing.PointF e = second.rta();
        System.Drawing.PointF f = second.rsz();
        for (int rootIndex = 0; rootIndex < roots.Length; rootIndex++) {
            root = roots[rootIndex];
            if (root < 0d || root > 1d) {
                continue;
            }

            xRoots = new PolynomialSolver((double)(-a.X), (double)(-b.X), -c.X + f.X + root * e.X + root * root * d.X).Solve();
            yRoots = new PolynomialSolver((double)(-a.Y), (double)(-b.Y), -c.Y + f.Y + root * e.Y + root * root * d.Y).Solve();
            // Without a solution in either coordinate, u cannot be a true crossing, so it is
            // skipped.
            if (xRoots.Length <= 0) {
                continue;
            }

            if (yRoots.Length <= 0) {
                continue;
            }

            // The loop stops at the first matching x root, so each u adds at most one point.
            for (index = 0; index < xRoots.Length; index++) {
                added = TryAddIntersection(second, xRoots[index], yRoots, points, parameters, root);
                if (added) {
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Accepts a first-curve parameter that lies in [0,1] and is within 0.0001 of one of the
    /// candidate roots. It then records the point on curve at curveParameter along with that
    /// parameter. For example, x root 0.3 and y roots [0.30005, -0.2] differ by 0.00005, so the
    /// point is added.
    /// </summary>
    private static bool TryAddIntersection(CurveCoefficients curve, double parameter, double[] candidates, System.Collections.ArrayList points, RootCollector parameters, double curveParameter) {
        System.Drawing.PointF quadratic;
        System.Drawing.PointF linear;
        System.Drawing.PointF constant;
        bool added = false;
        if (0d > parameter) {
            return false;
        }

        if (parameter > 1d) {
            return false;
        }

        quadratic = curve.rtc();
        linear = curve.rta();
        constant = curve.rsz();
        for (int index = 0; index < candidates.Length; index++) {
            if (Math.Abs(parameter - candidates[index]) < 0.0001) {
                // The point is evaluated on curve, which is the second curve, at u rather than at
                // the matched first-curve t.
                float x = (float)(quadratic.X * curveParameter * curveParameter + linear.X * curveParameter + constant.X), y = (float)(quadratic.Y * curveParameter * curveParameter + linear.Y * curveParameter + constant.Y);
                points.Add(new System.Drawing.PointF(x, y));
                parameters.__n2c624232cdd221771294dfbb((float)curveParameter);
                added = true;
                break;
            }
        }

        return added;
    }

    /// <summary>
    /// Intersects the infinite line through start and end with segment. BuildLineIntersection then
    /// marks which hits lie strictly between start and end.
    /// </summary>
    private static LineIntersection IntersectLine(System.Drawing.PointF start, System.Drawing.PointF end, Segment segment) {
        CurveCoefficients curve = new CurveCoefficients(segment);
        // This flag picks the equation form in SolveLineRoots and the coordinate used by
        // GetLineParameter.
        bool horizontal = Collinearity.__n5feceb66ffc86f38d952786c(end.Y, start.Y);
        double[] roots = SolveLineRoots(start, end, curve, horizontal);
        return BuildLineIntersection(start, end, curve, roots, horizontal);
    }

    private static double[] SolveLineRoots(System.Drawing.PointF start, System.Drawing.PointF end, CurveCoefficients curve, bool horizontal) {
        double[] roots;
        float slope;
        // For a horizontal line, the code solves y(t) = start.Y.
        if (horizontal) {
            PolynomialSolver solver = new PolynomialSolver(curve.rtc().Y, curve.rta().Y, curve.rsz().Y - start.Y);
            roots = solver.Solve();
            return roots;
        }

        // This is dx/dy, the inverse slope, so the line reads x = start.X + slope·(y − start.Y). A
        // vertical line gives slope 0. For example, start (0,0) and end (2,4) give slope 0.5.
        slope = (end.X - start.X) / (end.Y - start.Y);
        // Substituting x(t) and y(t) into that line equation gives slope·y(t) − x(t) −
        // slope·start.Y + start.X = 0, a quadratic in t.
        PolynomialSolver slopeSolver = new PolynomialSolver(slope * curve.rtc().Y - curve.rtc().X, slope * curve.rta().Y - curve.rta().X, slope * curve.rsz().Y - slope * start.Y + start.X - curve.rsz().X);
        roots = slopeSolver.Solve();
        return roots;
    }

    /// <summary>
    /// Keeps curve roots in [0,1], at most two, and for each stores the parameter, the curve point
    /// and whether it lies strictly inside the line's span. It returns agoq() when no root
    /// qualifies.
    /// </summary>
    private static LineIntersection BuildLineIntersection(System.Drawing.PointF start, System.Drawing.PointF end, CurveCoefficients curve, double[] roots, bool horizontal) {
        bool firstInside;
        bool secondInside;
        int count;
        System.Drawing.PointF[] points;
        float[] parameters;
        float parameter;
        float position;
        bool inside;
        if (roots.Length == 0) {
            return LineIntersection.agoq();
        }

        firstInside = false;
        secondInside = false;
        count = 0;
        System.Drawing.PointF[] emptyPoints = new System.Drawing.PointF[2] { System.Drawing.PointF.Empty, System.Drawing.PointF.Empty };
        points = emptyPoints;
        // Unused slots keep 0 for the parameter and PointF.Empty for the point, so count tells how
        // many entries are valid.
        parameters = new float[2];
        for (int index = 0; index < roots.Length; index++) {
            parameter = (float)roots[index];
            if (parameter < 0f || parameter > 1f) {
                continue;
            }

            count++;
            parameters[count - 1] = parameter;
            position = GetLineParameter(parameter, start, end, curve, horizontal);
            // The bounds are exclusive, so a hit exactly at start or end does not count as inside.
            inside = position > 0f && position < 1f;

            if (count == 1) {
                firstInside = inside;
            } else {
                secondInside = inside;
            }

            points[count - 1] = curve.rsz(parameter);
        }

        if (count == 0) {
            return LineIntersection.agoq();
        }

        LineIntersection intersection = new LineIntersection(true, firstInside, secondInside, count, points, parameters);

        return intersection;
    }

    /// <summary>
    /// Gives the fraction of the way from start to end at the curve point for parameter, measured
    /// on X for horizontal lines and on Y otherwise. For example, start (0,0), end (2,4) and point
    /// (1,2) give (2 − 0)/(4 − 0) = 0.5.
    /// </summary>
    private static float GetLineParameter(float parameter, System.Drawing.PointF start, System.Drawing.PointF end, CurveCoefficients curve, bool horizontal) {
        float endValue;
        float startValue;
        System.Drawing.PointF point;
        if (horizontal) {
            endValue = end.X;
            startValue = start.X;
        } else {
            endValue = end.Y;
            startValue = start.Y;
        }


        point = curve.rsz(parameter);
        if (horizontal) {
            return (point.X - startValue) / (endValue - startValue);
        }

        return (point.Y - startValue) / (endValue - startValue);
    }

    /// <summary>
    /// Cuts a three-point segment at parameter into two segments that meet at the curve point. It
    /// returns null outside [0,1] and the segment alone at exactly 0 or 1.
    /// </summary>
    private static Segment[] SplitSegment(Segment segment, float parameter) {
        Edge startEdge;
        Edge endEdge;
        float startLength;
        float endLength;
        System.Drawing.PointF firstControl;
        System.Drawing.PointF secondControl;
        CurveCoefficients coefficients;
        Segment firstPart;
        Segment secondPart;
        System.Drawing.PointF middle;
        Segment[] parts;
        Segment[] single;
        if (parameter < 0f || parameter > 1f) {
            return null;
        }

        if (parameter == 0f || parameter == 1f) {
            single = new Segment[1];
            single[0] = segment;
            return single;
        }

        startEdge = new Edge(segment.__nef2d127de37b942baad06145(), segment.__ne7f6c011776e8db7cd330b54());
        endEdge = new Edge(segment.__ne7f6c011776e8db7cd330b54(), segment.__n4b227777d4dd1fc61c6f884f());
        startLength = Collinearity.__n6b86b273ff34fce19d6b804e(segment.__nef2d127de37b942baad06145(), segment.__ne7f6c011776e8db7cd330b54());
        endLength = Collinearity.__n6b86b273ff34fce19d6b804e(segment.__ne7f6c011776e8db7cd330b54(), segment.__n4b227777d4dd1fc61c6f884f());
        // The new control points lie a fraction parameter of the way along each control edge. For
        // t = 0.25 and a first edge of length 4, the offset is 1, the same distance that de
        // Casteljau subdivision uses.
        firstControl = GetControlPoint(startEdge, segment, parameter, startLength, true);
        secondControl = GetControlPoint(endEdge, segment, parameter, endLength, false);
        coefficients = new CurveCoefficients(segment);
        // The middle point is evaluated on the original curve, and both halves share it, so the
        // pieces join there.
        middle = coefficients.rsz(parameter);
        firstPart = CreateSegment(segment.__nef2d127de37b942baad06145(), firstControl, middle);
        secondPart = CreateSegment(middle, secondControl, segment.__n4b227777d4dd1fc61c6f884f());
        parts = new Segment[2];
        parts[0] = firstPart;
        parts[1] = secondPart;
        return parts;
    }

    /// <summary>
    /// Fills a default Segment by passing start, control and end to its three setters in that
    /// argument order.
    /// </summary>
    private static Segment CreateSegment(System.Drawing.PointF start, System.Drawing.PointF control, System.Drawing.PointF end) {
        Segment segment = default(Segment);
        segment.__n4e07408562bedb8b60ce05c1(start);
        segment.__n4b227777d4dd1fc61c6f884f(control);
        segment.__nef2d127de37b942baad06145(end);
        return segment;
    }

    /// <summary>
    /// Returns the point reached from the edge's first point after moving parameter·length along
    /// edge. The sign is chosen from which way the two points run.
    /// </summary>
    private static System.Drawing.PointF GetControlPoint(Edge edge, Segment segment, float parameter, float length, bool atStart) {
        bool increasing;
        System.Drawing.PointF[] result;
        float direction;
        // When jzg() is nonzero or jzh() holds, direction is decided by Y order. Otherwise it is
        // decided by X order. The sign is +1 only when the later point's coordinate is strictly
        // greater.
        if (edge.jzg() != 0f || edge.jzh()) {
            if (atStart) {
                increasing = segment.__ne7f6c011776e8db7cd330b54().Y > segment.__nef2d127de37b942baad06145().Y;
            } else {
                increasing = segment.__n4b227777d4dd1fc61c6f884f().Y > segment.__ne7f6c011776e8db7cd330b54().Y;
            }
        } else {
            if (atStart) {
                increasing = segment.__ne7f6c011776e8db7cd330b54().X > segment.__nef2d127de37b942baad06145().X;
            } else {
                increasing = segment.__n4b227777d4dd1fc61c6f884f().X > segment.__ne7f6c011776e8db7cd330b54().X;
            }
        }

        result = new System.Drawing.PointF[1];
        result[0] = System.Drawing.PointF.Empty;
        if (increasing) {
            direction = 1f;
        } else {
            direction = -1f;
        }


        // The anchor is the segment's first point for the start edge and its middle point for the
        // end edge, which are the first points of startEdge and endEdge.
        edge.jzk(atStart ? segment.__nef2d127de37b942baad06145() : segment.__ne7f6c011776e8db7cd330b54(), direction * parameter * length, result);
        return result[0];
    }
}
