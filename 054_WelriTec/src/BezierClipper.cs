/*
 * Trims and joins chains of quadratic Bezier segments against straight path ends and against each
 * other. SplitSegments walks segments from one end of a chain until one crosses the first or last
 * line of a PointPath. It splits that segment at the hit and moves the path endpoint onto it; when
 * nothing crosses, the endpoint is moved to where the line meets the chain's end tangent.
 * ComputeSplitResult does the same between two chains and returns a PathData holding the trimmed
 * segments, or a tangent join point when they never cross. Crossings come from polynomials built
 * from each CurveSampler's three points, which the formulas here treat as coefficients of t², t
 * and 1; path points are overwritten in place through Points().
 */
using System;
using System.Collections;
using System.Drawing;

internal class BezierClipper
{
	/// <summary>
	/// Runs only when both paths have at least two points and previous ends somewhere other than
	/// where path starts. The last line of previous and the first line of path are extended until
	/// they meet, and both endpoints move to that point; when TryGetIntersection reports no
	/// intersection, both paths stay as they are.
	/// </summary>
	internal static void ExtendToIntersection(PointPath path, PointPath previous)
	{
		int count = previous.Points().Count;
		int count2 = path.Points().Count;
		if (count2 > 1 && count > 1 && !PointMath.AreEqual((PointF)previous.Points()[count - 1], (PointF)path.Points()[0]))
		{
			InfiniteLine lastLine = new InfiniteLine((PointF)previous.Points()[count - 2], (PointF)previous.Points()[count - 1]);
			InfiniteLine firstLine = new InfiniteLine((PointF)path.Points()[0], (PointF)path.Points()[1]);
			PointF[] intersection = new PointF[1] { PointF.Empty };
			if (InfiniteLine.TryGetIntersection(lastLine, firstLine, intersection, true))
			{
				previous.Points()[count - 1] = intersection[0];
				path.Points()[0] = intersection[0];
			}
		}
	}

	/// <summary>
	/// Returns the segments up to and including the first one that crosses the path's first line
	/// (atStart) or last line, with that one trimmed at the crossing. With fewer than two path
	/// points the input array comes back unchanged. When no segment crosses, every segment is
	/// returned and the path endpoint is instead moved by ExtendPathEnd.
	/// </summary>
	internal static BezierPoints[] SplitSegments(PointPath path, BezierPoints[] segments, bool atStart)
	{
		if (path.Points().Count < 2)
		{
			return segments;
		}
		ArrayList arrayList = new ArrayList();
		PointF x;
		PointF y;
		if (atStart)
		{
			x = (PointF)path.Points()[0];
			y = (PointF)path.Points()[1];
		}
		else
		{
			// The line runs from the second-to-last to the last point, so linePoints[1] is the
			// path's end.
			x = (PointF)path.Points()[path.Points().Count - 2];
			y = (PointF)path.Points()[path.Points().Count - 1];
		}
		PointF[] linePoints = new PointF[2] { x, y };
		bool intersected = CollectSegments(path, segments, atStart, linePoints, arrayList);
		if (!intersected)
		{
			ExtendPathEnd(path, segments, atStart, linePoints);
		}
		return (BezierPoints[])arrayList.ToArray(typeof(BezierPoints));
	}

	/// <summary>
	/// Moves the path's first (atStart) or last point to where the path line meets a tangent at the
	/// chain's far end. That tangent is the last segment's Control–End line when atStart, otherwise
	/// the first segment's Control–Start line. SolveParameter then limits how far the new point may
	/// lie from the curve.
	/// </summary>
	private static void ExtendPathEnd(PointPath path, BezierPoints[] segments, bool atStart, PointF[] linePoints)
	{
		BezierPoints segment = (atStart ? segments[segments.Length - 1] : segments[0]);
		InfiniteLine line = new InfiniteLine(linePoints[0], linePoints[1]);
		InfiniteLine tangent;
		if (atStart)
		{
			tangent = new InfiniteLine(segment.Control(), segment.End());
		}
		else
		{
			tangent = new InfiniteLine(segment.Control(), segment.Start());
		}
		PointF[] intersection = new PointF[1] { PointF.Empty };
		InfiniteLine.GetIntersection(line, tangent, intersection);
		intersection[0] = SolveParameter(segments, atStart, linePoints, intersection[0]);
		if (!atStart)
		{
			path.Points()[path.Points().Count - 1] = intersection[0];
		}
		else
		{
			path.Points()[0] = intersection[0];
		}
	}

	/// <summary>
	/// Keeps point if it lies no farther from the chain's end point than the chain's total length.
	/// Otherwise it is replaced by the point at that length along the path line from an anchor:
	/// linePoints[0] when atStart, else linePoints[1]. For example, with a chain length of 50 and
	/// point 80 away, the result lies 50 from the anchor. The distance is negated when point has a
	/// smaller X than the anchor.
	/// </summary>
	internal static PointF SolveParameter(BezierPoints[] segments, bool atStart, PointF[] linePoints, PointF point)
	{
		float length = PointMath.GetLength(segments);
		PointF endPoint = (atStart ? segments[segments.Length - 1].End() : segments[0].Start());
		float distance = PointMath.Distance(point, endPoint);
		float offset = length;
		if (distance <= offset)
		{
			return point;
		}
		InfiniteLine line = new InfiniteLine(linePoints[0], linePoints[1]);
		bool flag = point.X < (atStart ? linePoints[0].X : linePoints[1].X);
		if (flag)
		{
			offset *= -1f;
		}
		PointF[] result = new PointF[1] { PointF.Empty };
		line.GetPointAtDistance(atStart ? linePoints[0] : linePoints[1], offset, result);
		return result[0];
	}

	/// <summary>
	/// Walks segments from index 0 upward when atStart, otherwise from the last index down, adding
	/// each one to result. The first segment that HitTest reports as crossed is trimmed, added, and
	/// ends the walk, so on success result holds only the segments up to the crossing.
	/// </summary>
	private static bool CollectSegments(PointPath path, BezierPoints[] segments, bool atStart, PointF[] linePoints, ArrayList result)
	{
		bool intersected = false;
		int i = atStart ? 0 : segments.Length - 1;
		while (atStart ? i < segments.Length : i > -1)
		{
			BezierPoints segment = segments[i];
			HitTestResult hit = HitTest(linePoints[0], linePoints[1], segment);
			if (hit.IsIntersect())
			{
				segment = TrimAtHit(atStart, segment, hit, path);
				intersected = true;
			}
			result.Add(segment);
			if (intersected)
			{
				break;
			}
			if (atStart)
			{
				i++;
			}
			else
			{
				i--;
			}
		}
		return intersected;
	}

	/// <summary>
	/// Moves the path's first or last point onto the first hit point and splits the segment at the
	/// first hit parameter. atStart keeps the part from the segment's start to the hit. Otherwise
	/// it keeps the part from the hit to the end, or the whole segment when Split returned one
	/// piece because the parameter was 0 or 1.
	/// </summary>
	private static BezierPoints TrimAtHit(bool atStart, BezierPoints segment, HitTestResult hit, PointPath path)
	{
		if (!atStart)
		{
			path.Points()[path.Points().Count - 1] = hit.Points()[0];
		}
		else
		{
			path.Points()[0] = hit.Points()[0];
		}
		BezierPoints[] parts = Split(segment, hit.Parameters()[0]);
		if (atStart)
		{
			segment = parts[0];
		}
		else
		{
			segment = (parts.Length > 1) ? parts[1] : parts[0];
		}
		return segment;
	}

	/// <summary>
	/// Flags the result as AtStart or AtEnd and collects trimmed segments of both chains via
	/// IntersectAll. Only when no pair of segments crosses does it look for a join point of their
	/// end tangents.
	/// </summary>
	internal static PathData ComputeSplitResult(BezierPoints[] first, BezierPoints[] second, bool atStart)
	{
		PathData pathData = new PathData();
		pathData.SetAtStart(atStart);
		pathData.SetAtEnd(!atStart);
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		bool intersected = IntersectAll(first, second, arrayList, arrayList2, atStart);
		pathData.SetFirstSegments((BezierPoints[])arrayList.ToArray(typeof(BezierPoints)));
		// IntersectAll clears arrayList2 before testing each first segment, so it ends with the
		// second-chain segments from the last test only.
		pathData.SetSecondSegments((BezierPoints[])arrayList2.ToArray(typeof(BezierPoints)));
		if (!intersected)
		{
			JoinWithTangents(first, second, atStart, pathData);
		}
		return pathData;
	}

	/// <summary>
	/// Compares the free end of first (its start when atStart, else its end) with the opposite free
	/// end of second. If they are apart, the tangent lines at those two ends are intersected. The
	/// join point is set only when that intersection differs from PointF.Empty, so coincident ends
	/// never get one.
	/// </summary>
	private static void JoinWithTangents(BezierPoints[] first, BezierPoints[] second, bool atStart, PathData result)
	{
		PointF[] intersection = new PointF[1] { PointF.Empty };
		PointF x = (atStart ? first[0].Start() : first[first.Length - 1].End());
		PointF pointF = (atStart ? second[second.Length - 1].End() : second[0].Start());
		float distance = PointMath.Distance(x, pointF);
		if (!PointMath.AreEqual(distance, 0f))
		{
			InfiniteLine firstTangent = TangentLine(first, atStart);
			InfiniteLine secondTangent = TangentLine(second, !atStart);
			InfiniteLine.GetIntersection(firstTangent, secondTangent, intersection);
		}
		if (intersection[0] != PointF.Empty)
		{
			result.SetHasJoinPoint(true);
			result.SetJoinPoint(intersection[0]);
		}
	}

	/// <summary>
	/// Builds the tangent line at one end of a chain: through the last segment's End and Control,
	/// or through the first segment's Control and Start when atStart.
	/// </summary>
	private static InfiniteLine TangentLine(BezierPoints[] segments, bool atStart)
	{
		if (!atStart)
		{
			return new InfiniteLine(segments[segments.Length - 1].End(), segments[segments.Length - 1].Control());
		}
		return new InfiniteLine(segments[0].Control(), segments[0].Start());
	}

	/// <summary>
	/// Walks first backwards from its last segment when atStart, otherwise forwards, testing each
	/// segment against all of second via IntersectWithSecond. The first crossing stops the walk,
	/// leaving firstResult with the segments visited and the trimmed one last.
	/// </summary>
	private static bool IntersectAll(BezierPoints[] first, BezierPoints[] second, ArrayList firstResult, ArrayList secondResult, bool atStart)
	{
		bool intersected = false;
		int i = atStart ? first.Length - 1 : 0;
		while (atStart ? i > -1 : i < first.Length)
		{
			BezierPoints segment = first[i];
			secondResult.Clear();
			CurveIntersection state = CurveIntersection.None();
			segment = IntersectWithSecond(segment, second, secondResult, atStart, state);
			intersected = state.IsIntersect();
			firstResult.Add(segment);
			if (intersected)
			{
				break;
			}
			if (atStart)
			{
				i--;
			}
			else
			{
				i++;
			}
		}
		return intersected;
	}

	/// <summary>
	/// Tests segment against each segment of others, from index 0 when atStart and from the end
	/// otherwise. Segments without a crossing are added to result untouched. At the first crossing,
	/// TrimPair adds the trimmed other, state is marked, and the trimmed segment is returned; with
	/// no crossing, segment comes back unchanged.
	/// </summary>
	private static BezierPoints IntersectWithSecond(BezierPoints segment, BezierPoints[] others, ArrayList result, bool atStart, CurveIntersection state)
	{
		int i = atStart ? 0 : others.Length - 1;
		while (atStart ? i < others.Length : i > -1)
		{
			BezierPoints other = others[i];
			CurveIntersection hit = Intersect(segment, other);
			if (hit.IsIntersect())
			{
				segment = TrimPair(segment, other, result, atStart, hit);
				state.SetIntersect(true);
				break;
			}
			result.Add(other);
			if (atStart)
			{
				i++;
			}
			else
			{
				i--;
			}
		}
		return segment;
	}

	/// <summary>
	/// Picks one crossing from hit: the largest first-curve parameter when atStart, otherwise the
	/// smallest, with ties going to the later entry. For parameters 0.2 and 0.7, atStart picks 0.7.
	/// Both curves are split there. atStart keeps first's part after the crossing and second's part
	/// before it, otherwise the reverse, falling back to the single piece when Split did not divide
	/// a curve.
	/// </summary>
	private static BezierPoints TrimPair(BezierPoints first, BezierPoints second, ArrayList result, bool atStart, CurveIntersection hit)
	{
		float best = atStart ? float.MinValue : float.MaxValue;
		int index = 0;
		for (int i = 0; i < hit.FirstParameters().Length; i++)
		{
			if (atStart ? hit.FirstParameters()[i] > best : hit.FirstParameters()[i] <= best)
			{
				best = hit.FirstParameters()[i];
				index = i;
			}
		}
		float firstParameter = hit.FirstParameters()[index];
		float secondParameter = hit.SecondParameters()[index];
		BezierPoints[] firstParts = Split(first, firstParameter);
		BezierPoints[] secondParts = Split(second, secondParameter);
		if (atStart)
		{
			first = (firstParts.Length > 1) ? firstParts[1] : firstParts[0];
			second = secondParts[0];
		}
		else
		{
			first = firstParts[0];
			second = (secondParts.Length > 1) ? secondParts[1] : secondParts[0];
		}
		result.Add(second);
		return first;
	}

	/// <summary>
	/// SolveSecondParameters produces the second curve's parameters and points, then
	/// SolveFirstParameters finds one matching first-curve parameter for each. The arrays passed to
	/// CurveIntersection therefore line up by index, and no second parameters means no crossing.
	/// </summary>
	private static CurveIntersection Intersect(BezierPoints first, BezierPoints second)
	{
		ArrayList arrayList = new ArrayList();
		RootCollection secondParameters = new RootCollection();
		RootCollection firstParameters = new RootCollection();
		CurveSampler firstCurve = new CurveSampler(first);
		CurveSampler secondCurve = new CurveSampler(second);
		SolveSecondParameters(firstCurve, secondCurve, arrayList, secondParameters);
		SolveFirstParameters(firstCurve, secondCurve, secondParameters, firstParameters);
		if (secondParameters.Count() == 0)
		{
			return CurveIntersection.None();
		}
		return new CurveIntersection(true, secondParameters.Count(), firstParameters.ToArray(), secondParameters.ToArray(), (PointF[])arrayList.ToArray(typeof(PointF)));
	}

	private static void SolveFirstParameters(CurveSampler first, CurveSampler second, RootCollection secondParameters, RootCollection firstParameters)
	{
		PointF pointF = first.Start();
		PointF pointF2 = first.Control();
		PointF pointF3 = first.End();
		PointF pointF4 = second.Start();
		PointF pointF5 = second.Control();
		PointF pointF6 = second.End();
		for (int i = 0; i < secondParameters.Count(); i++)
		{
			float t = secondParameters.Get(i);
			// The roots are first-curve parameters s where first.Start·s² + first.Control·s +
			// first.End equals second.Start·t² + second.Control·t + second.End in x, and in the
			// next line in y; the error check below evaluates this same difference.
			double[] roots = new Polynomial(-pointF.X, -pointF2.X, -pointF3.X + pointF6.X + pointF5.X * t + pointF4.X * t * t).GetRoots();
			double[] yRoots = new Polynomial(-pointF.Y, -pointF2.Y, -pointF3.Y + pointF6.Y + pointF5.Y * t + pointF4.Y * t * t).GetRoots();
			// Of the x and y roots, limited to 0..1, the one whose point is closest to the second
			// curve's point at t is kept, so each t adds exactly one parameter.
			float best = 0f;
			double bestError = double.MaxValue;
			for (int j = 0; j < roots.Length + yRoots.Length; j++)
			{
				float root = Math.Min(1f, Math.Max(0f, (float)(j < roots.Length ? roots[j] : yRoots[j - roots.Length])));
				double dx = pointF.X * root * root + pointF2.X * root + pointF3.X - (pointF4.X * t * t + pointF5.X * t + pointF6.X);
				double dy = pointF.Y * root * root + pointF2.Y * root + pointF3.Y - (pointF4.Y * t * t + pointF5.Y * t + pointF6.Y);
				if (dx * dx + dy * dy < bestError)
				{
					bestError = dx * dx + dy * dy;
					best = root;
				}
			}
			// If neither polynomial yields a root, the loop never runs and 0 is added, keeping
			// both parameter lists the same length.
			firstParameters.Add(best);
		}
	}

	/// <summary>
	/// Eliminates the first curve's parameter by combining cross products of its coefficients with
	/// those of the second curve. This gives a five-coefficient polynomial in the second curve's
	/// parameter, whose roots are candidate crossings that CollectIntersections then checks.
	/// </summary>
	private static void SolveSecondParameters(CurveSampler first, CurveSampler second, ArrayList points, RootCollection parameters)
	{
		PointF pointF = first.Start();
		PointF pointF2 = first.Control();
		PointF pointF3 = first.End();
		PointF pointF4 = second.Start();
		PointF pointF5 = second.Control();
		PointF pointF6 = second.End();
		double num2 = pointF.X * pointF2.Y - pointF2.X * pointF.Y;
		double num3 = pointF4.X * pointF2.Y - pointF2.X * pointF4.Y;
		double num4 = pointF5.X * pointF2.Y - pointF2.X * pointF5.Y;
		double num5 = pointF2.X * (pointF3.Y - pointF6.Y) + pointF2.Y * (-pointF3.X + pointF6.X);
		double num6 = pointF4.X * pointF.Y - pointF.X * pointF4.Y;
		double num7 = pointF5.X * pointF.Y - pointF.X * pointF5.Y;
		double num8 = pointF.X * (pointF3.Y - pointF6.Y) + pointF.Y * (-pointF3.X + pointF6.X);
		Polynomial polynomial = new Polynomial(-num6 * num6, -2.0 * num6 * num7, num2 * num3 - num7 * num7 - 2.0 * num6 * num8, num2 * num4 - 2.0 * num7 * num8, num2 * num5 - num8 * num8);
		double[] roots = polynomial.GetRoots();
		CollectIntersections(first, second, roots, points, parameters);
	}

	/// <summary>
	/// For each root t in 0..1, it solves separately for x and y where the first curve meets the
	/// second curve's point at t. A t is accepted only if some x root in 0..1 has a y root within
	/// 0.0001 of it, meaning one first-curve parameter fits both coordinates. Each t adds at most
	/// one point.
	/// </summary>
	private static void CollectIntersections(CurveSampler first, CurveSampler second, double[] roots, ArrayList points, RootCollection parameters)
	{
		PointF pointF = first.Start();
		PointF pointF2 = first.Control();
		PointF pointF3 = first.End();
		PointF pointF4 = second.Start();
		PointF pointF5 = second.Control();
		PointF pointF6 = second.End();
		for (int i = 0; i < roots.Length; i++)
		{
			double t = roots[i];
			if (t < 0.0 || t > 1.0)
			{
				continue;
			}
			double[] xRoots = new Polynomial(-pointF.X, -pointF2.X, -pointF3.X + pointF6.X + t * pointF5.X + t * t * pointF4.X).GetRoots();
			double[] yRoots = new Polynomial(-pointF.Y, -pointF2.Y, -pointF3.Y + pointF6.Y + t * pointF5.Y + t * t * pointF4.Y).GetRoots();
			if (xRoots.Length <= 0 || yRoots.Length <= 0)
			{
				continue;
			}
			for (int j = 0; j < xRoots.Length; j++)
			{
				if (AddMatchingPoint(second, xRoots[j], yRoots, points, parameters, t))
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// A root outside 0..1 is rejected. On a match, the stored point is the curve evaluated at t as
	/// Start·t² + Control·t + End, and t itself is added to parameters, keeping points and
	/// parameters parallel.
	/// </summary>
	private static bool AddMatchingPoint(CurveSampler curve, double root, double[] otherRoots, ArrayList points, RootCollection parameters, double t)
	{
		if (0.0 > root || root > 1.0)
		{
			return false;
		}
		PointF pointF = curve.Start();
		PointF pointF2 = curve.Control();
		PointF pointF3 = curve.End();
		bool result = false;
		for (int i = 0; i < otherRoots.Length; i++)
		{
			if (Math.Abs(root - otherRoots[i]) < 0.0001)
			{
				float x = (float)(pointF.X * t * t + pointF2.X * t + pointF3.X);
				float y = (float)(pointF.Y * t * t + pointF2.Y * t + pointF3.Y);
				points.Add(new PointF(x, y));
				parameters.Add((float)t);
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// A line whose ends have equal Y is handled as horizontal, since the general form in FindRoots
	/// divides by the Y difference.
	/// </summary>
	private static HitTestResult HitTest(PointF lineStart, PointF lineEnd, BezierPoints segment)
	{
		CurveSampler curve = new CurveSampler(segment);
		bool horizontal = PointMath.AreEqual(lineEnd.Y, lineStart.Y);
		double[] roots = FindRoots(lineStart, lineEnd, curve, horizontal);
		return EvaluateRoots(lineStart, lineEnd, curve, roots, horizontal);
	}

	/// <summary>
	/// In the horizontal case the roots solve y(t) = lineStart.Y. Otherwise the line is written as
	/// x = lineStart.X + slope·(y − lineStart.Y) with slope = dx/dy, and the roots solve slope·y(t)
	/// − x(t) + lineStart.X − slope·lineStart.Y = 0. For a line from (0,0) to (2,4), the slope is
	/// 0.5; a vertical line gives slope 0 and reduces to x(t) = lineStart.X.
	/// </summary>
	private static double[] FindRoots(PointF lineStart, PointF lineEnd, CurveSampler curve, bool horizontal)
	{
		double[] roots;
		if (horizontal)
		{
			double a = curve.Start().Y;
			double b = curve.Control().Y;
			roots = new Polynomial(a, b, curve.End().Y - lineStart.Y).GetRoots();
		}
		else
		{
			float slope = (lineEnd.X - lineStart.X) / (lineEnd.Y - lineStart.Y);
			double a = slope * curve.Start().Y - curve.Start().X;
			double b = slope * curve.Control().Y - curve.Control().X;
			float c = slope * curve.End().Y - slope * lineStart.Y + lineStart.X;
			roots = new Polynomial(a, b, c - curve.End().X).GetRoots();
		}
		return roots;
	}

	/// <summary>
	/// Keeps only roots in 0..1, storing them in order in two slots together with their curve
	/// points. For each one it records whether the hit lies strictly between the line's two points.
	/// A result with no root in range is HitTestResult.None().
	/// </summary>
	private static HitTestResult EvaluateRoots(PointF lineStart, PointF lineEnd, CurveSampler curve, double[] roots, bool horizontal)
	{
		int length = roots.Length;
		if (length == 0)
		{
			return HitTestResult.None();
		}
		bool firstInside = false;
		bool secondInside = false;
		int count = 0;
		PointF[] points = new PointF[2]
		{
			PointF.Empty,
			PointF.Empty
		};
		float[] parameters = new float[2];
		for (int i = 0; i < length; i++)
		{
			float t = (float)roots[i];
			if (t < 0f || t > 1f)
			{
				continue;
			}
			count++;
			parameters[count - 1] = t;
			float lineParameter = LineParameter(t, lineStart, lineEnd, curve, horizontal);
			bool inside = lineParameter > 0f && lineParameter < 1f;
			if (count == 1)
			{
				firstInside = inside;
			}
			else
			{
				secondInside = inside;
			}
			points[count - 1] = curve.PointAt(t);
		}
		if (count == 0)
		{
			return HitTestResult.None();
		}
		return new HitTestResult(true, firstInside, secondInside, count, points, parameters);
	}

	/// <summary>
	/// Measures where the curve point at t lies along the line segment, using X for a horizontal
	/// line and Y otherwise. With lineStart.Y 0, lineEnd.Y 10 and a point at Y 5, the result is
	/// 0.5, which counts as inside.
	/// </summary>
	private static float LineParameter(float t, PointF lineStart, PointF lineEnd, CurveSampler curve, bool horizontal)
	{
		float end = horizontal ? lineEnd.X : lineEnd.Y;
		float start = horizontal ? lineStart.X : lineStart.Y;
		PointF point = curve.PointAt(t);
		float offset = horizontal ? point.X - start : point.Y - start;
		return offset / (end - start);
	}

	/// <summary>
	/// Returns null outside 0..1, the segment alone at exactly 0 or 1, and otherwise two segments
	/// meeting at the curve point at t. ControlPoint places the new controls at t times the
	/// Start–Control length from Start, and at t times the Control–End length from Control.
	/// </summary>
	private static BezierPoints[] Split(BezierPoints segment, float t)
	{
		if (t < 0f || t > 1f)
		{
			return null;
		}
		if (t == 0f || t == 1f)
		{
			return new BezierPoints[1] { segment };
		}
		InfiniteLine line = new InfiniteLine(segment.Start(), segment.Control());
		InfiniteLine line2 = new InfiniteLine(segment.Control(), segment.End());
		float dist = PointMath.Distance(segment.Start(), segment.Control());
		float dist2 = PointMath.Distance(segment.Control(), segment.End());
		PointF center = ControlPoint(line, segment, t, dist, true);
		PointF center2 = ControlPoint(line2, segment, t, dist2, false);
		CurveSampler curve = new CurveSampler(segment);
		PointF pointF = curve.PointAt(t);
		BezierPoints firstPart = CreateSegment(segment.Start(), center, pointF);
		BezierPoints secondPart = CreateSegment(pointF, center2, segment.End());
		return new BezierPoints[2] { firstPart, secondPart };
	}

	private static BezierPoints CreateSegment(PointF start, PointF control, PointF end)
	{
		BezierPoints result = default(BezierPoints);
		result.SetStart(start);
		result.SetControl(control);
		result.SetEnd(end);
		return result;
	}

	/// <summary>
	/// Returns the point at signed distance t·length from origin along line, where origin is Start
	/// for the first half and Control for the second. The sign is positive when the line's later
	/// point has the larger Y, or the larger X for a horizontal line. For example, with Start
	/// (0,0), Control (10,0) and t 0.25, the line is horizontal and Control.X exceeds Start.X, so
	/// the distance is +2.5.
	/// </summary>
	private static PointF ControlPoint(InfiniteLine line, BezierPoints segment, float t, float length, bool first)
	{
		bool increasing;
		if (line.Slope() != 0f || line.IsVertical())
		{
			increasing = first ? segment.Control().Y > segment.Start().Y : segment.End().Y > segment.Control().Y;
		}
		else
		{
			increasing = first ? segment.Control().X > segment.Start().X : segment.End().X > segment.Control().X;
		}
		PointF[] result = new PointF[1] { PointF.Empty };
		float scale = -1f;
		if (increasing)
		{
			scale = 1f;
		}
		PointF origin = (first ? segment.Start() : segment.Control());
		line.GetPointAtDistance(origin, scale * t * length, result);
		return result[0];
	}
}
