/*
 * Trims and joins chains of quadratic Bézier segments, each with one control point, against
 * straight polyline ends and against each other. SplitPath cuts a chain where a path's first or
 * last edge crosses it and moves that path endpoint onto the crossing; when nothing crosses,
 * ExtendToCurve pulls the endpoint toward the curve's end tangent instead. ConnectEndpoints meets
 * two polylines where their facing edges cross. ClipCurves walks one chain against another and
 * trims both at the first crossing it finds; otherwise it records where the facing end tangents
 * meet. Crossings come from root finding on the quadratic, linear and constant terms each
 * BezierCurve exposes, and Split subdivides a segment at a parameter. Path points are edited in
 * place through Points(), so callers see the moved endpoints.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathClipper
{
    /// <summary>
    /// Both paths need at least two points. Nothing changes when previous's last point already
    /// matches next's first point, or when TryIntersect finds no crossing of the two end edges;
    /// otherwise both endpoints are set to the same point. For example, if previous ends
    /// (0,0)→(10,0), next starts (12,2)→(12,10) and the lines are found to meet at (12,0), both
    /// endpoints become (12,0).
    /// </summary>
    internal static void ConnectEndpoints(PointPath next, PointPath previous)
    {
        int previousCount = previous.Points().Count;
        int nextCount = next.Points().Count;
        if (nextCount > 1 && previousCount > 1)
        {
            if (!GeometryHelper2.ApproxEquals((PointF)previous.Points()[previousCount - 1], (PointF)next.Points()[0]))
            {
                Line2 previousLine = new Line2((PointF)previous.Points()[previousCount - 2], (PointF)previous.Points()[previousCount - 1]);
                Line2 nextLine = new Line2((PointF)next.Points()[0], (PointF)next.Points()[1]);
                PointF[] crossing = new PointF[] { PointF.Empty };
                if (Line2.TryIntersect(previousLine, nextLine, crossing, true))
                {
                    previous.Points()[previousCount - 1] = crossing[0];
                    next.Points()[0] = crossing[0];
                }
            }
        }
    }
    /// <summary>
    /// With fewer than two points the input array is returned unchanged. Otherwise the result lists
    /// segments in walk order: front to back for fromStart, back to front otherwise. If a crossing
    /// is found, the result ends with the trimmed segment. If none is found, every segment is
    /// returned and ExtendToCurve moves the path endpoint instead.
    /// </summary>
    internal static BezierSegment[] SplitPath(PointPath path, BezierSegment[] segments, bool fromStart)
    {
        if (path.Points().Count < 2)
        {
            return segments;
        }
        ArrayList result = new ArrayList();
        PointF first;
        PointF second;
        if (fromStart)
        {
            first = (PointF)path.Points()[0];
            second = (PointF)path.Points()[1];
        }
        else
        {
            first = (PointF)path.Points()[path.Points().Count - 2];
            second = (PointF)path.Points()[path.Points().Count - 1];
        }
        // The edge keeps path order, so the path's outer end is line[0] for fromStart and line[1]
        // otherwise.
        PointF[] line = new PointF[] { first, second };
        bool clipped = ClipSegments(path, segments, fromStart, line, result);
        if (!clipped)
        {
            ExtendToCurve(path, segments, fromStart, line);
        }
        return (BezierSegment[])result.ToArray(typeof(BezierSegment));
    }
    
    /// <summary>
    /// Works on the far end of the chain: the last segment's control-to-end line for fromStart,
    /// otherwise the first segment's control-to-start line. The crossing of that tangent with the
    /// edge's line is limited by NearestPointOnCurve, then written to path point 0 (fromStart) or
    /// to the last point.
    /// </summary>
    private static void ExtendToCurve(PointPath path, BezierSegment[] segments, bool fromStart, PointF[] line)
    {
        BezierSegment segment;
        if (fromStart)
        {
            segment = segments[segments.Length - 1];
        }
        else
        {
            segment = segments[0];
        }
        Line2 pathLine = new Line2(line[0], line[1]);
        Line2 tangent;
        if (fromStart)
        {
            tangent = new Line2(segment.Control(), segment.End());
        }
        else
        {
            tangent = new Line2(segment.Control(), segment.Start());
        }
        PointF[] crossing = new PointF[] { PointF.Empty };
        Line2.IntersectInto(pathLine, tangent, crossing);
        crossing[0] = NearestPointOnCurve(segments, fromStart, line, crossing[0]);
        if (!fromStart)
        {
            path.Points()[path.Points().Count - 1] = crossing[0];
        }
        else
        {
            path.Points()[0] = crossing[0];
        }
    }
    /// <summary>
    /// The limit is the chain's total length from MeasureLength, and distance is measured to the
    /// chain's far end. A point within that distance is returned unchanged. Otherwise the result is
    /// a point on the path line at exactly that length from its outer end. With length 10 and a
    /// point 25 units away, the result is 10 units from the outer end, on the negative side when
    /// the point's X is below that end's X.
    /// </summary>
    internal static PointF NearestPointOnCurve(BezierSegment[] segments, bool fromStart, PointF[] line, PointF point)
    {
        float limit = GeometryHelper2.MeasureLength(segments);

        PointF curveEnd;
        if (fromStart)
        {
            curveEnd = segments[segments.Length - 1].End();
        }
        else
        {
            curveEnd = segments[0].Start();
        }
        float distance = GeometryHelper2.Distance(point, curveEnd);
        float offset = limit;
        if (distance <= offset)
        {
            return point;
        }
        Line2 pathLine = new Line2(line[0], line[1]);
        bool before = point.X < (fromStart ? line[0].X : line[1].X);
        if (before)
        {
            offset *= -1f;
        }
        PointF[] result = new PointF[] { PointF.Empty };
        pathLine.PointAtDistance(fromStart ? line[0] : line[1], offset, result);
        return result[0];
    }
    
    /// <summary>
    /// Each segment is tested against the whole line through the edge, and the inside flags are not
    /// checked here, so crossings beyond the edge's two points also count. Every visited segment is
    /// appended to result. The walk stops right after the first segment whose hit reports IsClosed;
    /// that segment is appended already trimmed.
    /// </summary>
    private static bool ClipSegments(PointPath path, BezierSegment[] segments, bool fromStart, PointF[] line, ArrayList result)
    {
        bool found = false;
        for (int i = (fromStart ? 0 : (segments.Length - 1)); (fromStart ? (i < segments.Length) : (i > -1)); i = (fromStart ? (i + 1) : (i - 1)))
        {
            BezierSegment segment = segments[i];
            CurveOptions hit = IntersectLine(line[0], line[1], segment);
            if (hit.IsClosed())
            {
                segment = TrimSegment(fromStart, segment, hit, path);
                found = true;
            }
            result.Add(segment);
            if (found)
            {
                break;
            }
        }
        return found;
    }
    /// <summary>
    /// Moves the path endpoint onto the first crossing point, then splits the segment at that
    /// crossing's curve parameter. For fromStart the head (Start to crossing) is kept; otherwise
    /// the tail is kept. A parameter of exactly 0 or 1 makes Split return the whole segment, which
    /// is then kept.
    /// </summary>
    private static BezierSegment TrimSegment(bool fromStart, BezierSegment segment, CurveOptions hit, PointPath path)
    {
        if (!fromStart)
        {
            path.Points()[path.Points().Count - 1] = hit.Anchors()[0];
        }
        else
        {
            path.Points()[0] = hit.Anchors()[0];
        }
        BezierSegment[] parts = Split(segment, hit.Weights()[0]);
        if (fromStart)
        {
            return parts[0];
        }
        if (parts.Length > 1)
        {
            return parts[1];
        }
        return parts[0];
    }
    /// <summary>
    /// The direction flags are set first, so the result records the walk direction even when
    /// nothing crosses. First segments land in SetFirstSegments, with the last one trimmed on a
    /// hit. SetSecondSegments receives only the second segments gathered on the final pass. With no
    /// crossing, JoinEnds may add a join point.
    /// </summary>
    internal static ClipResult ClipCurves(BezierSegment[] first, BezierSegment[] second, bool reverse)
    {
        ClipResult result = new ClipResult();
        result.SetReversed(reverse);
        result.SetForward(!reverse);
        ArrayList clipped = new ArrayList();
        ArrayList kept = new ArrayList();
        bool found = CollectClipped(first, second, clipped, kept, reverse);
        result.SetFirstSegments((BezierSegment[])clipped.ToArray(typeof(BezierSegment)));
        result.SetSecondSegments((BezierSegment[])kept.ToArray(typeof(BezierSegment)));
        if (found)
        {
            return result;
        }
        JoinEnds(first, second, reverse, result);
        return result;
    }
    /// <summary>
    /// Compares the facing ends: the start of first[0] with the end of second's last segment when
    /// reverse, otherwise the end of first's last segment with the start of second[0]. With a gap
    /// of about zero no intersection is tried, so crossing stays PointF.Empty and no join is
    /// recorded.
    /// </summary>
    private static void JoinEnds(BezierSegment[] first, BezierSegment[] second, bool reverse, ClipResult result)
    {
        PointF[] crossing = new PointF[] { PointF.Empty };
        PointF firstEnd;
        if (reverse)
        {
            firstEnd = first[0].Start();
        }
        else
        {
            firstEnd = first[first.Length - 1].End();
        }
        PointF secondEnd;
        if (reverse)
        {
            secondEnd = second[second.Length - 1].End();
        }
        else
        {
            secondEnd = second[0].Start();
        }
        float gap = GeometryHelper2.Distance(firstEnd, secondEnd);
        if (!GeometryHelper2.ApproxEquals(gap, 0f))
        {
            Line2 firstLine = TangentLine(first, reverse);
            Line2 secondLine = TangentLine(second, !reverse);
            Line2.IntersectInto(firstLine, secondLine, crossing);
        }
        if (crossing[0] != PointF.Empty)
        {
            result.SetJoined(true);
            result.SetJoinPoint(crossing[0]);
        }
    }
    /// <summary>
    /// The line runs through the first segment's control point and Start (atStart), or through the
    /// last segment's End and control point.
    /// </summary>
    private static Line2 TangentLine(BezierSegment[] segments, bool atStart)
    {
        if (atStart)
        {
            return new Line2(segments[0].Control(), segments[0].Start());
        }
        return new Line2(segments[segments.Length - 1].End(), segments[segments.Length - 1].Control());
    }
    /// <summary>
    /// first is walked from its end when reverse, otherwise from its start, and clipped receives
    /// every segment visited. kept is cleared before each segment, so afterwards it holds only the
    /// last pass: the trimmed part of second on a hit, or every second segment when nothing
    /// crossed.
    /// </summary>
    private static bool CollectClipped(BezierSegment[] first, BezierSegment[] second, ArrayList clipped, ArrayList kept, bool reverse)
    {
        bool found = false;
        for (int i = (reverse ? (first.Length - 1) : (0)); (reverse ? (i > -1) : (i < first.Length)); i = (reverse ? (i - 1) : (i + 1)))
        {
            BezierSegment segment = first[i];
            kept.Clear();
            CurveIntersection state = CurveIntersection.CreateEmpty();
            segment = ClipAgainst(segment, second, kept, reverse, state);
            found = state.Intersects();
            clipped.Add(segment);
            if (found)
            {
                break;
            }
        }
        return found;
    }
    /// <summary>
    /// others is walked in the opposite order to the outer walk: from index 0 when reverse, from
    /// the end otherwise. Segments that don't cross go into kept unchanged. The first crossing
    /// segment is split by SplitAtIntersection, which appends its kept part, and the walk stops
    /// with state marked as intersecting.
    /// </summary>
    private static BezierSegment ClipAgainst(BezierSegment segment, BezierSegment[] others, ArrayList kept, bool reverse, CurveIntersection state)
    {
        for (int i = (reverse ? (0) : (others.Length - 1)); (reverse ? (i < others.Length) : (i > -1)); i = (reverse ? (i + 1) : (i - 1)))
        {
            BezierSegment other = others[i];
            CurveIntersection hit = IntersectSegments(segment, other);
            if (!hit.Intersects())
            {
                kept.Add(other);
                continue;
            }
            segment = SplitAtIntersection(segment, other, kept, reverse, hit);
            state.SetIntersects(true);
            break;
        }
        return segment;
    }
    // when called, the segments must overlap.
    private static BezierSegment SplitAtIntersection(BezierSegment segment, BezierSegment other, ArrayList kept, bool reverse, CurveIntersection hit)
    {
        // Forward walks pick the smallest first-curve parameter and reverse walks the largest, so
        // the cut is the crossing nearest the segment's start or end respectively. On ties,
        // forward keeps the later index and reverse the earlier one. Example: parameters 0.7 and
        // 0.3 going forward pick 0.3, and segment keeps its part from 0 to 0.3.
        float best = reverse ? float.MinValue : float.MaxValue;
        int bestIndex = 0;

        for (int i = 0; i < hit.FirstParameters().Length; i++)
        {
            float value = hit.FirstParameters()[i];
            if (reverse ? !(value > best) : !(value <= best))
            {
                continue;
            }

            best = value;
            bestIndex = i;
        }

        float firstRatio = hit.FirstParameters()[bestIndex];
        float secondRatio = hit.SecondParameters()[bestIndex];
        // Split returns a single part for parameters 0 and 1, hence the Length checks. The two
        // curves keep opposite sides of the crossing: reverse keeps segment's tail and other's
        // head, forward keeps segment's head and other's tail.
        BezierSegment[] firstParts = Split(segment, firstRatio);
        BezierSegment[] secondParts = Split(other, secondRatio);
        if (reverse)
        {
            segment = firstParts.Length > 1 ? firstParts[1] : firstParts[0];
            other = secondParts[0];
        }
        else
        {
            segment = firstParts[0];
            other = secondParts.Length > 1 ? secondParts[1] : secondParts[0];
        }
        kept.Add(other);
        return segment;
    }
    // get the intersection of beziers
    private static CurveIntersection IntersectSegments(BezierSegment first, BezierSegment second)
    {
        // secondRatios gets parameters on second, and points gets the matching points on second.
        // firstRatios then gets one first-curve parameter per entry, so both arrays line up by
        // index. With no crossing in 0..1, an empty result is returned.
        ArrayList points = new ArrayList();
        ParameterList secondRatios = new ParameterList();
        ParameterList firstRatios = new ParameterList();
        BezierCurve firstCurve = new BezierCurve(first);
        BezierCurve secondCurve = new BezierCurve(second);
        FindIntersectionRatios(firstCurve, secondCurve, points, secondRatios);
        FindMatchingRatios(firstCurve, secondCurve, secondRatios, firstRatios);
        if (secondRatios.Count() == 0)
        {
            return CurveIntersection.CreateEmpty();
        }
        return new CurveIntersection(true, secondRatios.Count(), firstRatios.ToArray(), secondRatios.ToArray(), (PointF[])points.ToArray(typeof(PointF)));
    }
    private static void FindMatchingRatios(BezierCurve first, BezierCurve second, ParameterList known, ParameterList matches)
    {
        PointF firstQuad = first.QuadraticTerm();
        PointF firstLinear = first.LinearTerm();
        PointF firstConstant = first.ConstantTerm();
        PointF secondQuad = second.QuadraticTerm();
        PointF secondLinear = second.LinearTerm();
        PointF secondConstant = second.ConstantTerm();
        for (int i = 0; i < known.Count(); i++)
        {
            float t = known.Get(i);
            // Solves firstQuad.X*s^2 + firstLinear.X*s + firstConstant.X = second.X(t) for s, and
            // likewise for y, with every term negated; the candidate closest to the second curve's
            // point at t is kept, so each t adds exactly one entry.
            double[] roots = new Polynomial(-firstQuad.X, -firstLinear.X, (-firstConstant.X + secondConstant.X + secondLinear.X * t + secondQuad.X * t * t)).Roots();
            double[] yRoots = new Polynomial(-firstQuad.Y, -firstLinear.Y, (-firstConstant.Y + secondConstant.Y + secondLinear.Y * t + secondQuad.Y * t * t)).Roots();
            // If neither equation has a real root, the loop never runs and 0 is recorded for this
            // t.
            float best = 0f;
            double bestError = double.MaxValue;
            for (int j = 0; j < roots.Length + yRoots.Length; j++)
            {
                float root = (float)(j < roots.Length ? roots[j] : yRoots[j - roots.Length]);
                // Roots outside 0..1 lie on the extended parabola, not on the segment, so they are
                // limited to it.
                root = Math.Min(1f, Math.Max(0f, root));
                double dx = firstQuad.X * root * root + firstLinear.X * root + firstConstant.X - (secondQuad.X * t * t + secondLinear.X * t + secondConstant.X);
                double dy = firstQuad.Y * root * root + firstLinear.Y * root + firstConstant.Y - (secondQuad.Y * t * t + secondLinear.Y * t + secondConstant.Y);
                double error = dx * dx + dy * dy;
                if (error < bestError)
                {
                    bestError = error;
                    best = root;
                }
            }
            matches.Add(best);
        }
    }
    private static void FindIntersectionRatios(BezierCurve first, BezierCurve second, ArrayList points, ParameterList ratios)
    {
        PointF firstQuad = first.QuadraticTerm();
        PointF firstLinear = first.LinearTerm();
        PointF firstConstant = first.ConstantTerm();
        PointF secondQuad = second.QuadraticTerm();
        PointF secondLinear = second.LinearTerm();
        PointF secondConstant = second.ConstantTerm();
        // Each curve is A·s²+B·s+C. Setting first(s) = second(t) and taking 2D cross products with
        // first's linear term removes s, leaving an equation in s². Crossing with first's
        // quadratic term instead removes s², leaving one in s. Eliminating s between the two gives
        // a quartic in t, the second curve's parameter.
        double quadCrossLinear = firstQuad.X * firstLinear.Y - firstLinear.X * firstQuad.Y;
        double secondQuadCrossLinear = secondQuad.X * firstLinear.Y - firstLinear.X * secondQuad.Y;
        double secondLinearCrossLinear = secondLinear.X * firstLinear.Y - firstLinear.X * secondLinear.Y;
        double offsetCrossLinear = firstLinear.X * (firstConstant.Y - secondConstant.Y) + firstLinear.Y * (-firstConstant.X + secondConstant.X);
        double secondQuadCrossQuad = secondQuad.X * firstQuad.Y - firstQuad.X * secondQuad.Y;
        double secondLinearCrossQuad = secondLinear.X * firstQuad.Y - firstQuad.X * secondLinear.Y;
        double offsetCrossQuad = firstQuad.X * (firstConstant.Y - secondConstant.Y) + firstQuad.Y * (-firstConstant.X + secondConstant.X);
        // Coefficients run from t⁴ down to the constant. Its real roots are only candidates, and
        // MatchRoots checks each one against both coordinates.
        Polynomial quartic = new Polynomial(-secondQuadCrossQuad * secondQuadCrossQuad, -2d * secondQuadCrossQuad * secondLinearCrossQuad, (quadCrossLinear * secondQuadCrossLinear - secondLinearCrossQuad * secondLinearCrossQuad - 2d * secondQuadCrossQuad * offsetCrossQuad), (quadCrossLinear * secondLinearCrossLinear - 2d * secondLinearCrossQuad * offsetCrossQuad), (quadCrossLinear * offsetCrossLinear - offsetCrossQuad * offsetCrossQuad));
        double[] roots = quartic.Roots();
        MatchRoots(first, second, roots, points, ratios);
    }
    /// <summary>
    /// Candidates t outside 0..1 are dropped. For the rest, first.X(s) = second.X(t) and first.Y(s)
    /// = second.Y(t) are solved separately. t is accepted as soon as an x-solution agrees with a
    /// y-solution, so each root adds at most one point and one ratio.
    /// </summary>
    private static void MatchRoots(BezierCurve first, BezierCurve second, double[] roots, ArrayList points, ParameterList ratios)
    {
        PointF firstQuad = first.QuadraticTerm();
        PointF firstLinear = first.LinearTerm();
        PointF firstConstant = first.ConstantTerm();
        PointF secondQuad = second.QuadraticTerm();
        PointF secondLinear = second.LinearTerm();
        PointF secondConstant = second.ConstantTerm();
        for (int i = 0; i < roots.Length; i++)
        {
            double t = roots[i];
            if (t < 0)
            {
                continue;
            }

            if (t > 1)
            {
                continue;
            }

            double[] xRoots = new Polynomial(-firstQuad.X, -firstLinear.X, (-firstConstant.X + secondConstant.X + t * secondLinear.X + t * t * secondQuad.X)).Roots();
            double[] yRoots = new Polynomial(-firstQuad.Y, -firstLinear.Y, (-firstConstant.Y + secondConstant.Y + t * secondLinear.Y + t * t * secondQuad.Y)).Roots();
            for (int j = 0; j < xRoots.Length; j++)
            {
                if (TryAddPoint(second, xRoots[j], yRoots, points, ratios, t))
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// candidate must lie in 0..1 and be within 0.0001 of some entry in others. Example: 0.5
    /// against {0.50005} is accepted, against {0.51} rejected. The recorded point is the second
    /// curve's point at t, not the first curve's at s.
    /// </summary>
    private static bool TryAddPoint(BezierCurve curve, double candidate, double[] others, ArrayList points, ParameterList ratios, double t)
    {
        if (0 > candidate)
        {
            return false;
        }

        if (candidate > 1)
        {
            return false;
        }

        PointF quad = curve.QuadraticTerm();
        PointF linear = curve.LinearTerm();
        PointF constant = curve.ConstantTerm();
        for (int i = 0; i < others.Length; i++)
        {
            if (Math.Abs(candidate - others[i]) >= 0.0001)
            {
                continue;
            }

            float x = (float)(quad.X * t * t + linear.X * t + constant.X);
            float y = (float)(quad.Y * t * t + linear.Y * t + constant.Y);
            points.Add(new PointF(x, y));
            ratios.Add((float)t);
            return true;
        }
        return false;
    }
    /// <summary>
    /// A line whose Y values are approximately equal is treated as horizontal, which keeps the
    /// other branch from dividing by a near-zero Y difference. The curve is intersected with the
    /// whole line, not only the part between the two points.
    /// </summary>
    private static CurveOptions IntersectLine(PointF lineStart, PointF lineEnd, BezierSegment segment)
    {
        BezierCurve curve = new BezierCurve(segment);
        bool horizontal = GeometryHelper2.ApproxEquals(lineEnd.Y, lineStart.Y);
        double[] roots = LineRoots(lineStart, lineEnd, curve, horizontal);
        return BuildHit(lineStart, lineEnd, curve, roots, horizontal);
    }
    private static double[] LineRoots(PointF lineStart, PointF lineEnd, BezierCurve curve, bool horizontal)
    {
        double[] roots;
        if (horizontal)
        {
            PointF quad = curve.QuadraticTerm();
            PointF linear = curve.LinearTerm();
            PointF constant = curve.ConstantTerm();
            // Solves curve.Y(t) = lineStart.Y directly.
            roots = new Polynomial(quad.Y, linear.Y, (constant.Y - lineStart.Y)).Roots();
        }
        else
        {
            // Writes the line as x = lineStart.X + inverseSlope·(y − lineStart.Y) and substitutes
            // the curve, giving inverseSlope·y(t) − x(t) + lineStart.X − inverseSlope·lineStart.Y
            // = 0. Example: a vertical line at x = 5 has inverseSlope 0, so this reduces to x(t) =
            // 5.
            float inverseSlope = (lineEnd.X - lineStart.X) / (lineEnd.Y - lineStart.Y);
            roots = new Polynomial((inverseSlope * curve.QuadraticTerm().Y - curve.QuadraticTerm().X), (inverseSlope * curve.LinearTerm().Y - curve.LinearTerm().X), (inverseSlope * curve.ConstantTerm().Y - inverseSlope * lineStart.Y + lineStart.X - curve.ConstantTerm().X)).Roots();
        }
        return roots;
    }
    /// <summary>
    /// Roots with parameter in 0..1 are stored in order, up to two parameters and curve points. For
    /// each, the code records whether the crossing lies strictly between the line's two points.
    /// With no root in range the default CurveOptions is returned, and unused slots stay
    /// PointF.Empty and 0.
    /// </summary>
    private static CurveOptions BuildHit(PointF lineStart, PointF lineEnd, BezierCurve curve, double[] roots, bool horizontal)
    {
        int count = roots.Length;
        if (count == 0)
        {
            return CurveOptions.CreateDefault();
        }
        bool firstInside = false;
        bool secondInside = false;
        int found = 0;
        PointF[] points = new PointF[] { PointF.Empty, PointF.Empty };
        float[] ratios = new float[2];
        for (int i = 0; i < count; i++)
        {
            float t = (float)roots[i];
            if (t < 0)
            {
                continue;
            }

            if (t > 1)
            {
                continue;
            }

            found++;
            ratios[found - 1] = t;
            float ratio = LineRatio(t, lineStart, lineEnd, curve, horizontal);
            bool inside = ratio > 0f && ratio < 1f;
            if (found == 1)
            {
                firstInside = inside;
            }
            else
            {
                secondInside = inside;
            }
            points[found - 1] = curve.PointAt(t);
        }
        if (found == 0)
        {
            return CurveOptions.CreateDefault();
        }

        CurveOptions hit = new CurveOptions(true, firstInside, secondInside, found, points, ratios);
        return hit;
    }
    /// <summary>
    /// Measures along one axis only: X for horizontal lines, Y otherwise. The result is 0 at
    /// lineStart and 1 at lineEnd. For example, a line from y 0 to y 10 with a crossing at y 4
    /// gives 0.4, which counts as inside.
    /// </summary>
    private static float LineRatio(float t, PointF lineStart, PointF lineEnd, BezierCurve curve, bool horizontal)
    {
        float end;
        float start;
        if (horizontal)
        {
            end = lineEnd.X;
            start = lineStart.X;
        }
        else
        {
            end = lineEnd.Y;
            start = lineStart.Y;
        }
        PointF point = curve.PointAt(t);
        float offset;
        if (horizontal)
        {
            offset = point.X - start;
        }
        else
        {
            offset = point.Y - start;
        }
        return offset / (end - start);
    }
    /// <summary>
    /// divide the BezierSegment into two BezierSegments by the provided ratio
    /// </summary>
    private static BezierSegment[] Split(BezierSegment segment, float ratio)
    {
        // Parameters 0 and 1 return the original segment alone, and parameters outside 0..1 return
        // null. The parameters passed in this file come from roots already limited to 0..1.
        if (ratio == 1f)
        {
            return new BezierSegment[1] { segment };
        }

        if (ratio == 0)
        {
            return new BezierSegment[1] { segment };
        }

        if (ratio > 1f)
        {
            return null;
        }

        if (ratio < 0f)
        {
            return null;
        }

        // Each new control point sits ratio × leg length along one leg of the control polygon:
        // from Start on the first leg, from Control on the second. Both halves share the curve
        // point at ratio. Example: Start (0,0), Control (10,0), End (10,10) and ratio 0.5 give
        // head control (5,0), tail control (10,5) and shared point (7.5,2.5).
        Line2 startLine = new Line2(segment.Start(), segment.Control());
        Line2 endLine = new Line2(segment.Control(), segment.End());
        float startLength = GeometryHelper2.Distance(segment.Start(), segment.Control());
        float endLength = GeometryHelper2.Distance(segment.Control(), segment.End());
        PointF startControl = PointOnTangent(startLine, segment, ratio, startLength, true);
        PointF endControl = PointOnTangent(endLine, segment, ratio, endLength, false);
        BezierCurve curve = new BezierCurve(segment);
        PointF splitPoint = curve.PointAt(ratio);
        BezierSegment head = MakeSegment(segment.Start(), startControl, splitPoint);
        BezierSegment tail = MakeSegment(splitPoint, endControl, segment.End());
        BezierSegment[] parts = new BezierSegment[2];
        parts[0] = head;
        parts[1] = tail;
        return parts;
    }
    private static BezierSegment MakeSegment(PointF start, PointF control, PointF end)
    {
        BezierSegment segment = new BezierSegment();
        segment.SetStart(start);
        segment.SetControl(control);
        segment.SetEnd(end);
        return segment;
    }
    /// <summary>
    /// The distance passed to PointAtDistance is positive when the leg runs toward larger Y, or
    /// toward larger X when the leg has zero slope and isn't vertical; otherwise it is negative.
    /// The walk starts at Start for the first leg and at Control for the second.
    /// </summary>
    private static PointF PointOnTangent(Line2 line, BezierSegment segment, float ratio, float length, bool fromStart)
    {
        bool increasing;
        if (line.Slope != 0f || line.IsVertical)
        {
            if (fromStart)
            {
                increasing = segment.Control().Y > segment.Start().Y;
            }
            else
            {
                increasing = segment.End().Y > segment.Control().Y;
            }
        }
        else
        {
            if (fromStart)
            {
                increasing = segment.Control().X > segment.Start().X;
            }
            else
            {
                increasing = segment.End().X > segment.Control().X;
            }
        }
        PointF[] result = new PointF[] { PointF.Empty };
        float sign = -1f;
        if (increasing)
        {
            sign = 1f;
        }
        line.PointAtDistance(fromStart ? segment.Start() : segment.Control(), sign * ratio * length, result);
        return result[0];
    }
}
