/*
 * Fits polylines and chains of quadratic Bézier segments to one another: it makes consecutive
 * polylines meet at the crossing of their end segments, trims or extends a polyline end against a
 * curve chain, and cuts two curve chains where they cross. Crossings are found algebraically from
 * each curve's power form (Quadratic·t² + Linear·t + Constant) through BezierPolynomial and
 * QuadraticSolver, and a hit curve is cut at that parameter by SplitCurve. PointPath point lists
 * are changed in place, while trimmed curves come back as new arrays. When no crossing exists,
 * both entry points fall back to intersecting tangent lines, either to extend the path or to set
 * an anchor point.
 */
using System;
using System.Collections;
using System.Drawing;

internal class CurveIntersector
{
    /// <summary>
    /// Moves the last point of previous and the first point of next onto the crossing of previous's
    /// final segment and next's first segment, so the two polylines meet at a corner.
    /// </summary>
    internal static void TrimPolylineEnds(PointPath next, PointPath previous)
    {
        int previousCount = previous.Points.Count;
        int nextCount = next.Points.Count;
        // A line needs two points, so a path with zero or one point leaves both paths untouched.
        if (nextCount <= 1 || previousCount <= 1)
        {
            return;
        }
        // Ends that already coincide need no adjustment.
        if (GeometryHelper2.AreEqual((PointF)previous.Points[previousCount - 1], (PointF)next.Points[0]))
        {
            return;
        }
        LineEquation previousLine = new LineEquation((PointF)previous.Points[previousCount - 2], (PointF)previous.Points[previousCount - 1]);
        LineEquation nextLine = new LineEquation((PointF)next.Points[0], (PointF)next.Points[1]);
        PointF[] intersection = new PointF[] { PointF.Empty };
        // If the lines do not intersect, both paths keep their original points.
        if (!LineEquation.TryIntersect(previousLine, nextLine, intersection, true))
        {
            return;
        }
        // The same crossing point is written into both lists, which closes the gap from both
        // sides.
        previous.Points[previousCount - 1] = intersection[0];
        next.Points[0] = intersection[0];
    }

    /// <summary>
    /// Uses the path's first segment (atStart) or its last segment and walks the curve chain from
    /// the matching end until a curve crosses that segment. On a hit, the path end is moved to the
    /// crossing and the result holds the curves visited, with the hit curve trimmed. On no hit, the
    /// path end is extended toward the tangent of the nearest curve instead. A path with fewer than
    /// two points returns the input array unchanged.
    /// </summary>
    internal static BezierSegment[] SubdivideCurves(PointPath path, BezierSegment[] curves, bool atStart)
    {
        if (path.Points.Count < 2)
        {
            return curves;
        }
        ArrayList result = new ArrayList();
        PointF first;
        PointF second;
        if (atStart)
        {
            first = (PointF)path.Points[0];
            second = (PointF)path.Points[1];
        }
        else
        {
            first = (PointF)path.Points[path.Points.Count - 2];
            second = (PointF)path.Points[path.Points.Count - 1];
        }
        PointF[] segment = new PointF[] { first, second };
        // result is filled by IntersectPathWithCurves even when nothing is found, so the extension
        // branch still returns every visited curve.
        if (!IntersectPathWithCurves(path, curves, atStart, segment, result))
        {
            ExtendPathToCurve(path, curves, atStart, segment);
        }
        // Curves appear in visiting order, which runs from the last curve backwards when atStart
        // is false.
        return (BezierSegment[])result.ToArray(typeof(BezierSegment));
    }

    /// <summary>
    /// Extends the path's end segment to where it crosses the tangent line at the open end of the
    /// curve chain, then limits how far that point may lie from the chain.
    /// </summary>
    private static void ExtendPathToCurve(PointPath path, BezierSegment[] curves, bool atStart, PointF[] segment)
    {
        // At the path start, the chain's last curve is the adjacent one, and its end tangent runs
        // Control→End. At the path end, the first curve is adjacent, and its start tangent runs
        // Control→Start.
        BezierSegment curve = atStart ? curves[curves.Length - 1] : curves[0];
        LineEquation pathLine = new LineEquation(segment[0], segment[1]);
        LineEquation tangent = atStart
            ? new LineEquation(curve.Control, curve.End)
            : new LineEquation(curve.Control, curve.Start);
        PointF[] intersection = new PointF[] { PointF.Empty };
        LineEquation.Intersect(pathLine, tangent, intersection);
        // A nearly parallel tangent can place the crossing far away, so the point is pulled back
        // to within the chain's total length.
        intersection[0] = ComputeNearestPoint(curves, atStart, segment, intersection[0]);
        if (atStart)
        {
            path.Points[0] = intersection[0];
        }
        else
        {
            path.Points[path.Points.Count - 1] = intersection[0];
        }
    }

    /// <summary>
    /// Returns point unchanged when its distance to the chain's open end is no more than the
    /// chain's total length. Otherwise it returns the point at that length along the segment's
    /// line, measured from the path end being moved. For example, with a length of 10 and a point
    /// 25 away, the result lies 10 units from origin, on the side where point lies in X.
    /// </summary>
    internal static PointF ComputeNearestPoint(BezierSegment[] curves, bool atStart, PointF[] segment, PointF point)
    {
        float length = GeometryHelper2.GetTotalLength(curves);
        PointF curveEnd = atStart ? curves[curves.Length - 1].End : curves[0].Start;
        float distance = GeometryHelper2.Distance(point, curveEnd);
        float offset = length;
        if (distance <= offset)
        {
            return point;
        }
        LineEquation line = new LineEquation(segment[0], segment[1]);
        PointF origin = atStart ? segment[0] : segment[1];
        // The sign of the offset only compares X, so it picks the side of origin that point lies
        // on in X.
        if (point.X < origin.X)
        {
            offset *= -1f;
        }
        PointF[] result = new PointF[] { PointF.Empty };
        line.GetPointAt(origin, offset, result);
        return result[0];
    }

    /// <summary>
    /// Visits curves forward from index 0 when atStart, otherwise backward from the last one. Each
    /// visited curve is appended to result. The loop stops after the first curve the segment's line
    /// hits, and that curve is appended in its trimmed form.
    /// </summary>
    private static bool IntersectPathWithCurves(PointPath path, BezierSegment[] curves, bool atStart, PointF[] segment, ArrayList result)
    {
        bool found = false;
        int index = atStart ? 0 : curves.Length - 1;
        while (atStart ? index < curves.Length : index > -1)
        {
            BezierSegment curve = curves[index];
            IntersectionResult intersection = IntersectLine(segment[0], segment[1], curve);
            if (intersection.Found)
            {
                curve = TrimCurveAtIntersection(atStart, curve, intersection, path);
                found = true;
            }
            result.Add(curve);
            if (found)
            {
                break;
            }
            if (atStart)
            {
                index++;
            }
            else
            {
                index--;
            }
        }
        return found;
    }

    /// <summary>
    /// Moves the path end to the first crossing point and keeps the piece of the curve on the
    /// chain's side of it: the part before the hit parameter at the start, the part after it at the
    /// end.
    /// </summary>
    private static BezierSegment TrimCurveAtIntersection(bool atStart, BezierSegment curve, IntersectionResult intersection, PointPath path)
    {
        if (atStart)
        {
            path.Points[0] = intersection.Points[0];
        }
        else
        {
            path.Points[path.Points.Count - 1] = intersection.Points[0];
        }
        // The parameter lies in [0,1] because BuildIntersectionResult drops roots outside that
        // range, so SplitCurve returns one or two segments here and never null.
        BezierSegment[] parts = SplitCurve(curve, intersection.Parameters[0]);
        if (atStart)
        {
            return parts[0];
        }
        // At t of exactly 0 or 1, SplitCurve returns only the whole curve, so the single element
        // is used.
        return parts.Length > 1 ? parts[1] : parts[0];
    }

    /// <summary>
    /// Cuts two curve chains where they first cross and packs the surviving edges into a layout.
    /// reverse sets IsLocked and clears IsHidden, or the other way round. An anchor point is
    /// computed only when no crossing was found.
    /// </summary>
    internal static ShapeLayout2 ComputeSplitResult(BezierSegment[] first, BezierSegment[] second, bool reverse)
    {
        ShapeLayout2 layout = new ShapeLayout2();
        layout.IsLocked = reverse;
        layout.IsHidden = !reverse;
        ArrayList primary = new ArrayList();
        ArrayList secondary = new ArrayList();
        bool intersected = SplitCurveSets(first, second, primary, secondary, reverse);
        layout.PrimaryEdges = (BezierSegment[])primary.ToArray(typeof(BezierSegment));
        layout.SecondaryEdges = (BezierSegment[])secondary.ToArray(typeof(BezierSegment));
        if (!intersected)
        {
            ApplyAnchorPoint(first, second, reverse, layout);
        }
        return layout;
    }

    /// <summary>
    /// When the chains do not cross, computes the crossing of their end tangents at the facing
    /// ends. That is the start of first and the end of second when reverse is set, and the opposite
    /// ends otherwise. The anchor is set only when that crossing was produced.
    /// </summary>
    private static void ApplyAnchorPoint(BezierSegment[] first, BezierSegment[] second, bool reverse, ShapeLayout2 layout)
    {
        PointF[] anchor = new PointF[] { PointF.Empty };
        PointF firstEnd = reverse ? first[0].Start : first[first.Length - 1].End;
        PointF secondEnd = reverse ? second[second.Length - 1].End : second[0].Start;
        float gap = GeometryHelper2.Distance(firstEnd, secondEnd);
        // Ends that already touch get no tangent intersection, so anchor stays empty and the
        // layout is left unchanged.
        if (!GeometryHelper2.AreEqual(gap, 0f))
        {
            LineEquation firstTangent = GetEndTangent(first, reverse);
            LineEquation secondTangent = GetEndTangent(second, !reverse);
            LineEquation.Intersect(firstTangent, secondTangent, anchor);
        }
        if (anchor[0] != PointF.Empty)
        {
            layout.IsBehindText = true;
            layout.AnchorPoint = anchor[0];
        }
    }

    /// <summary>
    /// Gives the tangent line at the chain's first point (through Control and Start of the first
    /// curve) or at its last point (through End and Control of the last curve).
    /// </summary>
    private static LineEquation GetEndTangent(BezierSegment[] curves, bool atStart)
    {
        if (!atStart)
        {
            return new LineEquation(curves[curves.Length - 1].End, curves[curves.Length - 1].Control);
        }
        return new LineEquation(curves[0].Control, curves[0].Start);
    }

    /// <summary>
    /// Walks first (backward when reverse) and splits each curve against second until one crossing
    /// is found. primary receives every visited curve, with the crossing one trimmed. secondary is
    /// cleared on each pass, so it ends holding only what the last curve collected. Returns whether
    /// a crossing was found.
    /// </summary>
    private static bool SplitCurveSets(BezierSegment[] first, BezierSegment[] second, ArrayList primary, ArrayList secondary, bool reverse)
    {
        bool closed = false;
        int index = reverse ? first.Length - 1 : 0;
        while (reverse ? index > -1 : index < first.Length)
        {
            BezierSegment curve = first[index];
            secondary.Clear();
            ShapeData data = ShapeData.CreateEmpty();
            curve = SplitAgainstCurves(curve, second, secondary, reverse, data);
            closed = data.IsClosed;
            primary.Add(curve);
            if (closed)
            {
                break;
            }
            if (reverse)
            {
                index--;
            }
            else
            {
                index++;
            }
        }
        return closed;
    }

    /// <summary>
    /// Walks others in the direction opposite to how first is walked in SplitCurveSets. Each curve
    /// that is not hit goes into collected. On the first hit, both curves are cut, the cut piece of
    /// other is added, state.IsClosed is set, and the trimmed curve is returned.
    /// </summary>
    private static BezierSegment SplitAgainstCurves(BezierSegment curve, BezierSegment[] others, ArrayList collected, bool reverse, ShapeData state)
    {
        int index = reverse ? 0 : others.Length - 1;
        while (reverse ? index < others.Length : index > -1)
        {
            BezierSegment other = others[index];
            ShapeData data = FindIntersections(curve, other);
            if (data.IsClosed)
            {
                curve = SplitAtBestIntersection(curve, other, collected, reverse, data);
                state.IsClosed = true;
                return curve;
            }
            collected.Add(other);
            if (reverse)
            {
                index++;
            }
            else
            {
                index--;
            }
        }
        return curve;
    }

    /// <summary>
    /// Picks one crossing from data: the largest Weights entry when reverse, otherwise the
    /// smallest. Weights[i] cuts curve and Angles[i] cuts other. With weights {0.3, 0.7}, the
    /// forward case picks index 0 and reverse picks index 1.
    /// </summary>
    private static BezierSegment SplitAtBestIntersection(BezierSegment curve, BezierSegment other, ArrayList collected, bool reverse, ShapeData data)
    {
        float best = reverse ? float.MinValue : float.MaxValue;
        int bestIndex = 0;
        for (int i = 0; i < data.Weights.Length; i++)
        {
            // The forward test uses <=, so among equal minima the last index wins. The reverse
            // test uses >, so among equal maxima the first index wins.
            if (reverse ? data.Weights[i] > best : data.Weights[i] <= best)
            {
                best = data.Weights[i];
                bestIndex = i;
            }
        }
        float curveParameter = data.Weights[bestIndex];
        float otherParameter = data.Angles[bestIndex];
        BezierSegment[] curveParts = SplitCurve(curve, curveParameter);
        BezierSegment[] otherParts = SplitCurve(other, otherParameter);
        // The kept pieces are the ones that stay joined at the crossing: the later part of curve
        // with the earlier part of other, or the reverse. The length checks cover the
        // single-element result SplitCurve gives at t of 0 or 1.
        if (reverse)
        {
            curve = curveParts.Length > 1 ? curveParts[1] : curveParts[0];
            other = otherParts[0];
        }
        else
        {
            curve = curveParts[0];
            other = otherParts.Length > 1 ? otherParts[1] : otherParts[0];
        }
        collected.Add(other);
        return curve;
    }

    /// <summary>
    /// Finds crossings of two quadratic curves. CollectIntersections yields the parameters on
    /// second together with the points, and MatchParameters then finds the matching parameter on
    /// first for each. No crossing gives an empty ShapeData.
    /// </summary>
    private static ShapeData FindIntersections(BezierSegment first, BezierSegment second)
    {
        ArrayList points = new ArrayList();
        RootCollection secondParameters = new RootCollection();
        RootCollection firstParameters = new RootCollection();
        BezierPolynomial firstPolynomial = new BezierPolynomial(first);
        BezierPolynomial secondPolynomial = new BezierPolynomial(second);
        CollectIntersections(firstPolynomial, secondPolynomial, points, secondParameters);
        MatchParameters(firstPolynomial, secondPolynomial, secondParameters, firstParameters);
        if (secondParameters.Count == 0)
        {
            return ShapeData.CreateEmpty();
        }
        return new ShapeData(true, secondParameters.Count, firstParameters.ToArray(), secondParameters.ToArray(), (PointF[])points.ToArray(typeof(PointF)));
    }

    /// <summary>
    /// For each parameter t on second, solves first.X(s) = second.X(t) for s and keeps the first
    /// root in [0,1]. Only the X coordinate is matched here.
    /// </summary>
    private static void MatchParameters(BezierPolynomial first, BezierPolynomial second, RootCollection secondParameters, RootCollection firstParameters)
    {
        PointF firstQuadratic = first.Quadratic;
        PointF firstLinear = first.Linear;
        PointF firstConstant = first.Constant;
        PointF secondQuadratic = second.Quadratic;
        PointF secondLinear = second.Linear;
        PointF secondConstant = second.Constant;
        for (int i = 0; i < secondParameters.Count; i++)
        {
            float t = secondParameters.GetAt(i);
            double[] roots = new QuadraticSolver(-firstQuadratic.X, -firstLinear.X, -firstConstant.X + secondConstant.X + secondLinear.X * t + secondQuadratic.X * t * t).Solve();
            for (int j = 0; j < roots.Length; j++)
            {
                float root = (float)roots[j];
                if (root < 0f || root > 1f)
                {
                    continue;
                }
                firstParameters.Add(root);
                break;
            }
        }
    }

    /// <summary>
    /// Removes the first curve's parameter from the pair of equations first(s) = second(t), in x
    /// and in y. The five coefficients form a degree-four polynomial in t, listed highest power
    /// first and built from 2D cross products of the coefficient vectors. Its roots are candidate
    /// parameters on second and are checked afterwards, since they can include values that are not
    /// real crossings.
    /// </summary>
    private static void CollectIntersections(BezierPolynomial first, BezierPolynomial second, ArrayList points, RootCollection parameters)
    {
        PointF a1 = first.Quadratic;
        PointF b1 = first.Linear;
        PointF c1 = first.Constant;
        PointF a2 = second.Quadratic;
        PointF b2 = second.Linear;
        PointF c2 = second.Constant;
        double crossAB = a1.X * b1.Y - b1.X * a1.Y;
        double crossA2B = a2.X * b1.Y - b1.X * a2.Y;
        double crossB2B = b2.X * b1.Y - b1.X * b2.Y;
        double constantB = b1.X * (c1.Y - c2.Y) + b1.Y * (-c1.X + c2.X);
        double crossA2A = a2.X * a1.Y - a1.X * a2.Y;
        double crossB2A = b2.X * a1.Y - a1.X * b2.Y;
        double constantA = a1.X * (c1.Y - c2.Y) + a1.Y * (-c1.X + c2.X);
        QuadraticSolver solver = new QuadraticSolver(
            -crossA2A * crossA2A,
            -2d * crossA2A * crossB2A,
            crossAB * crossA2B - crossB2A * crossB2A - 2d * crossA2A * constantA,
            crossAB * crossB2B - 2d * crossB2A * constantA,
            crossAB * constantB - constantA * constantA);
        double[] roots = solver.Solve();
        AddValidRoots(first, second, roots, points, parameters);
    }

    /// <summary>
    /// Keeps a candidate t in [0,1] only if some s in [0,1] solves both the x and the y equation.
    /// The test is done by solving each equation separately and looking for a shared root.
    /// </summary>
    private static void AddValidRoots(BezierPolynomial first, BezierPolynomial second, double[] candidates, ArrayList points, RootCollection parameters)
    {
        PointF a1 = first.Quadratic;
        PointF b1 = first.Linear;
        PointF c1 = first.Constant;
        PointF a2 = second.Quadratic;
        PointF b2 = second.Linear;
        PointF c2 = second.Constant;
        for (int i = 0; i < candidates.Length; i++)
        {
            double t = candidates[i];
            if (t < 0d || t > 1d)
            {
                continue;
            }
            double[] xRoots = new QuadraticSolver(-a1.X, -b1.X, -c1.X + c2.X + t * b2.X + t * t * a2.X).Solve();
            double[] yRoots = new QuadraticSolver(-a1.Y, -b1.Y, -c1.Y + c2.Y + t * b2.Y + t * t * a2.Y).Solve();
            // If either coordinate has no real solution for s, the curves do not meet at this t.
            if (xRoots.Length <= 0 || yRoots.Length <= 0)
            {
                continue;
            }
            for (int j = 0; j < xRoots.Length; j++)
            {
                if (TryAddPoint(second, xRoots[j], yRoots, points, parameters, t))
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Accepts root as a valid parameter on the other curve when it lies in [0,1] and matches a
    /// root of the other coordinate's equation within 0.0001. The point is then taken by evaluating
    /// curve (the second curve) at t, and t is recorded.
    /// </summary>
    private static bool TryAddPoint(BezierPolynomial curve, double root, double[] otherRoots, ArrayList points, RootCollection parameters, double t)
    {
        if (0d > root || root > 1d)
        {
            return false;
        }
        PointF quadratic = curve.Quadratic;
        PointF linear = curve.Linear;
        PointF constant = curve.Constant;
        for (int i = 0; i < otherRoots.Length; i++)
        {
            if (Math.Abs(root - otherRoots[i]) < 0.0001)
            {
                float x = (float)(quadratic.X * t * t + linear.X * t + constant.X);
                float y = (float)(quadratic.Y * t * t + linear.Y * t + constant.Y);
                points.Add(new PointF(x, y));
                parameters.Add((float)t);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Finds where the infinite line through start and end crosses the curve. A horizontal line is
    /// handled separately, because the general case divides by the change in Y.
    /// </summary>
    private static IntersectionResult IntersectLine(PointF start, PointF end, BezierSegment curve)
    {
        BezierPolynomial polynomial = new BezierPolynomial(curve);
        bool horizontal = GeometryHelper2.AreEqual(end.Y, start.Y);
        double[] roots = SolveLineParameters(start, end, polynomial, horizontal);
        return BuildIntersectionResult(start, end, polynomial, roots, horizontal);
    }

    /// <summary>
    /// Substitutes the curve into the line equation x = start.X + k·(y − start.Y), where k = dx/dy,
    /// and gets a quadratic in t. For a line from (0,0) to (2,1), k is 2, so the equation becomes
    /// 2·y(t) − x(t) = 0. A vertical line gives k = 0, which leaves x(t) = start.X.
    /// </summary>
    private static double[] SolveLineParameters(PointF start, PointF end, BezierPolynomial polynomial, bool horizontal)
    {
        PointF quadratic = polynomial.Quadratic;
        PointF linear = polynomial.Linear;
        PointF constant = polynomial.Constant;
        if (horizontal)
        {
            return new QuadraticSolver(quadratic.Y, linear.Y, constant.Y - start.Y).Solve();
        }
        float inverseSlope = (end.X - start.X) / (end.Y - start.Y);
        return new QuadraticSolver(
            inverseSlope * quadratic.Y - quadratic.X,
            inverseSlope * linear.Y - linear.X,
            inverseSlope * constant.Y - inverseSlope * start.Y + start.X - constant.X).Solve();
    }

    /// <summary>
    /// Keeps at most two roots with t in [0,1], which is as many as a quadratic gives. For each one
    /// it records the curve point and whether the hit lies strictly inside the segment from start
    /// to end. Found is true only if at least one root survives.
    /// </summary>
    private static IntersectionResult BuildIntersectionResult(PointF start, PointF end, BezierPolynomial polynomial, double[] roots, bool horizontal)
    {
        int rootCount = roots.Length;
        if (rootCount == 0)
        {
            return IntersectionResult.None();
        }
        bool firstWithinRange = false;
        bool secondWithinRange = false;
        int count = 0;
        PointF[] points = new PointF[] { PointF.Empty, PointF.Empty };
        float[] parameters = new float[2];
        for (int i = 0; i < rootCount; i++)
        {
            float t = (float)roots[i];
            if (t < 0f || t > 1f)
            {
                continue;
            }
            count++;
            parameters[count - 1] = t;
            float position = GetLinePosition(t, start, end, polynomial, horizontal);
            // Hits exactly at start or end do not count as within range.
            bool withinRange = position > 0f && position < 1f;
            if (count == 1)
            {
                firstWithinRange = withinRange;
            }
            else
            {
                secondWithinRange = withinRange;
            }
            points[count - 1] = polynomial.Evaluate(t);
        }
        if (count == 0)
        {
            return IntersectionResult.None();
        }
        return new IntersectionResult(true, firstWithinRange, secondWithinRange, count, points, parameters);
    }

    /// <summary>
    /// Expresses the hit as a fraction along the segment, using X for a horizontal line and Y
    /// otherwise. For example, with start.Y 0, end.Y 10 and a hit at y 4, the result is 0.4.
    /// </summary>
    private static float GetLinePosition(float t, PointF start, PointF end, BezierPolynomial polynomial, bool horizontal)
    {
        float endValue = horizontal ? end.X : end.Y;
        float startValue = horizontal ? start.X : start.Y;
        PointF point = polynomial.Evaluate(t);
        float offset = horizontal ? point.X - startValue : point.Y - startValue;
        return offset / (endValue - startValue);
    }

    /// <summary>
    /// Splits a quadratic at parameter t. The first new control lies t of the way from Start toward
    /// Control, and the second lies t of the way from Control toward End. The shared point is the
    /// curve evaluated at t. At t = 0.5, both new controls are the midpoints of the control legs.
    /// </summary>
    private static BezierSegment[] SplitCurve(BezierSegment curve, float t)
    {
        if (t < 0f || t > 1f)
        {
            return null;
        }
        // At either end there is nothing to cut off, so the whole curve is returned as the only
        // element.
        if (t == 0f || t == 1f)
        {
            return new BezierSegment[] { curve };
        }
        LineEquation startTangent = new LineEquation(curve.Start, curve.Control);
        LineEquation endTangent = new LineEquation(curve.Control, curve.End);
        float startLength = GeometryHelper2.Distance(curve.Start, curve.Control);
        float endLength = GeometryHelper2.Distance(curve.Control, curve.End);
        PointF firstControl = PointOnTangent(startTangent, curve, t, startLength, true);
        PointF secondControl = PointOnTangent(endTangent, curve, t, endLength, false);
        BezierPolynomial polynomial = new BezierPolynomial(curve);
        PointF splitPoint = polynomial.Evaluate(t);
        BezierSegment firstPart = CreateSegment(curve.Start, firstControl, splitPoint);
        BezierSegment secondPart = CreateSegment(splitPoint, secondControl, curve.End);
        return new BezierSegment[] { firstPart, secondPart };
    }

    /// <summary>
    /// BezierSegment is assigned field by field on a default value, so it is a value type and each
    /// call builds a separate copy.
    /// </summary>
    private static BezierSegment CreateSegment(PointF start, PointF control, PointF end)
    {
        BezierSegment segment = default(BezierSegment);
        segment.Start = start;
        segment.Control = control;
        segment.End = end;
        return segment;
    }

    /// <summary>
    /// Finds the point at distance t·length along the tangent, starting from origin (Start or
    /// Control). The sign of the offset follows whether that leg of the control polygon runs toward
    /// larger coordinates.
    /// </summary>
    private static PointF PointOnTangent(LineEquation line, BezierSegment curve, float t, float length, bool fromStart)
    {
        bool increasing;
        // Sloped and vertical tangents compare Y. Only a horizontal tangent, whose Y does not
        // change, compares X instead.
        if (line.Slope != 0f || line.IsVertical)
        {
            increasing = fromStart ? curve.Control.Y > curve.Start.Y : curve.End.Y > curve.Control.Y;
        }
        else
        {
            increasing = fromStart ? curve.Control.X > curve.Start.X : curve.End.X > curve.Control.X;
        }
        PointF[] result = new PointF[] { PointF.Empty };
        float direction = -1f;
        if (increasing)
        {
            direction = 1f;
        }
        PointF origin = fromStart ? curve.Start : curve.Control;
        line.GetPointAt(origin, direction * t * length, result);
        return result[0];
    }
}
