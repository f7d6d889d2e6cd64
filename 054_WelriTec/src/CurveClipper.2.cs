/*
 * Trims, extends and joins chains of quadratic Bezier segments, each written as P(t) = Q·t² + L·t
 * + C with t in [0,1], where they meet a guide line or another chain. SubdivideSegments takes a
 * ray from the first or last two points of a CurvePath. It walks the segments from that side, cuts
 * the first one the ray's line crosses, and moves the path endpoint onto the cut. If nothing is
 * crossed, the endpoint is pushed along the ray instead. SplitPath cuts two chains where they
 * first cross, or records a joint where their end tangents meet. The intersection math is done by
 * solving polynomials, and Split then cuts a segment at a parameter.
 */
using System;
using System.Collections;
using System.Linq;
using System.Drawing;
class CurveClipper {
	/// <summary>
	/// Makes the last point of previous and the first point of path meet by moving both to the
	/// crossing of their end edges. Nothing changes when the two points are already close or when
	/// no crossing is reported.
	/// </summary>
	internal static void AlignEndpoints(CurvePath path, CurvePath previous) {
		LineSegment2 line1, line2;
		System.Drawing.PointF[] intersections;
		int last_0 = previous.GetPoints().Count;
		int last1_0 = path.GetPoints().Count;
		// Each path needs at least two points to form an edge.
		if (last1_0 <= 1 || last_0 <= 1)
			return;
		if (GeometryMath2.AreClose((System.Drawing.PointF)previous.GetPoints()[last_0 - 1], (System.Drawing.PointF)path.GetPoints()[0]))
			return;
		line1 = new LineSegment2((System.Drawing.PointF)previous.GetPoints()[last_0 - 2], (System.Drawing.PointF)previous.GetPoints()[last_0 - 1]);
		line2 = new LineSegment2((System.Drawing.PointF)path.GetPoints()[0], (System.Drawing.PointF)path.GetPoints()[1]);
		intersections = new PointF[] { System.Drawing.PointF.Empty };
		if (LineSegment2.Intersect(line1, line2, intersections, true)) {
			previous.GetPoints()[last_0 - 1] = intersections[0];
			path.GetPoints()[0] = intersections[0];
		}
	}
	/// <summary>
	/// Returns the segments visited from the chosen side, up to and including the first one the
	/// ray's line crosses, with that one cut at the crossing. If nothing is crossed, every segment
	/// is returned in visit order and the path endpoint is moved by ExtendEndpoint.
	/// </summary>
	internal static BezierSegment[] SubdivideSegments(CurvePath path, BezierSegment[] segments, bool fromStart) {
		ArrayList g = new ArrayList();
		System.Drawing.PointF g0 = System.Drawing.PointF.Empty, h0 = System.Drawing.PointF.Empty;
		bool f0;
		if (path.GetPoints().Count < 2)
			return segments;
		// With fromStart the ray runs from point 0 to point 1; otherwise it runs from the
		// second-to-last point to the last point.
		if (!fromStart) {
			g0 = (System.Drawing.PointF)path.GetPoints()[path.GetPoints().Count - 2];
			h0 = (System.Drawing.PointF)path.GetPoints()[path.GetPoints().Count - 1];
		} else {
			g0 = (System.Drawing.PointF)path.GetPoints()[0];
			h0 = (System.Drawing.PointF)path.GetPoints()[1];
		}
		System.Drawing.PointF[] ray = new System.Drawing.PointF[] { g0, h0 };
		f0 = ClipSegments(path, segments, fromStart, ray, g);
		// Runs only when no segment crossed the ray's line.
		if (!f0)
			ExtendEndpoint(path, segments, fromStart, ray);
		return (BezierSegment[])g.ToArray(typeof(BezierSegment));
	}
	/// <summary>
	/// Places a path endpoint on the ray's line near where the end tangent of the chosen segment
	/// crosses it. With atEnd it reads the last segment but writes path point 0; otherwise it reads
	/// the first segment and writes the last point.
	/// </summary>
	private static void ExtendEndpoint(CurvePath path, BezierSegment[] segments, bool atEnd, System.Drawing.PointF[] ray) {
		BezierSegment segment = default(BezierSegment);
		LineSegment2 Y, f = default(LineSegment2);
		segment = (atEnd) ? segments[segments.Length - 1] : segments[0];
		Y = new LineSegment2(ray[0], ray[1]);
		// The tangent runs from the control point to the curve end on the chosen side.
		LineSegment2 tangent = (atEnd) ? new LineSegment2(segment.GetControl(), segment.GetEnd()) : new LineSegment2(segment.GetControl(), segment.GetStart());
		f = tangent;
		System.Drawing.PointF[] l = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
		LineSegment2.IntersectLines(Y, f, l);
		ref System.Drawing.PointF g1 = ref l[0];
		// The ref alias overwrites l[0], so the raw tangent crossing is replaced by
		// FindRayIntersection's adjusted point before it is stored.
		g1 = FindRayIntersection(segments, atEnd, ray, l[0]);
		if (atEnd)
			path.GetPoints()[0] = l[0];
		else
			path.GetPoints()[path.GetPoints().Count - 1] = l[0];
	}
	/// <summary>
	/// Keeps point when it lies within the tolerance of the chain's outer end. Otherwise it returns
	/// the point at one tolerance distance along the ray from ray[0] (atEnd) or ray[1].
	/// </summary>
	internal static System.Drawing.PointF FindRayIntersection(BezierSegment[] segments, bool atEnd, System.Drawing.PointF[] ray, System.Drawing.PointF point) {
		float delta = GeometryMath2.GetTolerance(segments);
		float inter = GeometryMath2.Distance(point, atEnd ? segments[segments.Length - 1].GetEnd() : segments[0].GetStart());
		if (inter <= delta)
			return point;
		LineSegment2 S = new LineSegment2(ray[0], ray[1]);
		// The step sign follows X: with tolerance 2 and a point left of the anchor's X, d is -2;
		// at or right of it, d is +2.
		float d = ((point.X < (atEnd ? ray[0].X : ray[1].X)) ? (-delta) : (delta));
		System.Drawing.PointF[] l = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
		S.GetPointAtDistance(atEnd ? ray[0] : ray[1], d, l);
		return l[0];
	}
	/// <summary>
	/// Walks segments forward or backward and adds each one to result. It stops after the first
	/// segment whose curve meets the ray's infinite line, and returns true only in that case.
	/// </summary>
	private static bool ClipSegments(CurvePath path, BezierSegment[] segments, bool fromStart, System.Drawing.PointF[] ray, System.Collections.ArrayList result) {
		bool lightIntersects = false;
		int r = (fromStart) ? 0 : (segments.Length - 1);
		for (; (fromStart) ? r < segments.Length : r > -1; r = (fromStart) ? ++r : --r) {
			BezierSegment n = segments[r];
			PathData light = IntersectRay(ray[0], ray[1], n);
			// A hit means a curve parameter in [0,1]; whether the point lies between the two ray
			// points is not checked here.
			if (light.GetIsFilled()) {
				n = TrimSegment(fromStart, n, light, path);
				lightIntersects = true;
			}
			result.Add(n);
			if (lightIntersects)
				break;
		}
		return lightIntersects;
	}
	/// <summary>
	/// Moves the path endpoint to the first intersection point and cuts the segment at that point's
	/// curve parameter.
	/// </summary>
	private static BezierSegment TrimSegment(bool fromStart, BezierSegment segment, PathData intersection, CurvePath path) {
		if (fromStart)
			path.GetPoints()[0] = intersection.GetPoints()[0];
		else
			path.GetPoints()[path.GetPoints().Count - 1] = intersection.GetPoints()[0];
		BezierSegment[] lightRays = Split(segment, intersection.GetWeights()[0]);
		BezierSegment trimmed;
		// From the start, the part before the cut is kept; from the end, the part after it. When
		// Split returns the whole segment (t of 0 or 1), that segment is used.
		if (fromStart)
			trimmed = lightRays[0];
		else
			trimmed = (lightRays.Length > 1) ? lightRays[1] : lightRays[0];
		return trimmed;
	}
	/// <summary>
	/// The forward flag is always the opposite of reversed. When the two chains never cross,
	/// ConnectEnds may add a joint point.
	/// </summary>
	internal static SplitResult SplitPath(BezierSegment[] first, BezierSegment[] second, bool reversed) {
		SplitResult r = new SplitResult();
		ArrayList m, s;
		bool x = default(bool);
		r.SetReversed(reversed);
		r.SetForward(!reversed);
		m = new ArrayList();
		s = new ArrayList();
		x = CollectIntersections(first, second, m, s, reversed);
		r.SetFirstSegments((BezierSegment[])m.ToArray(typeof(BezierSegment)));
		r.SetSecondSegments((BezierSegment[])s.ToArray(typeof(BezierSegment)));
		if (!x)
			ConnectEnds(first, second, reversed, r);
		return r;
	}
	/// <summary>
	/// Intersects the tangent at first's outer end with the tangent at second's facing end. The
	/// ends are first's start and second's end when reversed, and first's end and second's start
	/// otherwise.
	/// </summary>
	private static void ConnectEnds(BezierSegment[] first, BezierSegment[] second, bool reversed, SplitResult result) {
		System.Drawing.PointF[] l = { System.Drawing.PointF.Empty };
		System.Drawing.PointF s = (reversed) ? first[0].GetStart() : first[first.Length - 1].GetEnd();
		System.Drawing.PointF g = (reversed) ? second[second.Length - 1].GetEnd() : second[0].GetStart();
		// Ends that already coincide get no tangent crossing, so l[0] stays PointF.Empty.
		if (!GeometryMath2.AreClose(GeometryMath2.Distance(s, g), 0f)) {
			LineSegment2 R = EndTangent(first, reversed);
			LineSegment2 S = EndTangent(second, !reversed);
			LineSegment2.IntersectLines(R, S, l);
		}
		// A joint is recorded only when the result differs from PointF.Empty, the point (0,0).
		if (l[0] != System.Drawing.PointF.Empty) {
			result.SetHasJoint(true);
			result.SetJoint(l[0]);
		}
	}
	/// <summary>
	/// For the end, the line runs from the last segment's end toward its control point; for the
	/// start, it runs from the first segment's control point to its start.
	/// </summary>
	private static LineSegment2 EndTangent(BezierSegment[] segments, bool atStart) {
		if (!atStart) {
			return new LineSegment2(segments[segments.Length - 1].GetEnd(), segments[segments.Length - 1].GetControl());
		}
		return new LineSegment2(segments[0].GetControl(), segments[0].GetStart());
	}
	/// <summary>
	/// Walks first from its end when reversed, otherwise from its start, clipping each segment
	/// against all of second. It stops at the first crossing. firstResult keeps every visited
	/// segment, and secondResult holds only the pieces from the last pass.
	/// </summary>
	private static bool CollectIntersections(BezierSegment[] first, BezierSegment[] second, System.Collections.ArrayList firstResult, System.Collections.ArrayList secondResult, bool reversed) {
		bool lightIntersects = false;
		for (int r = (reversed) ? first.Length - 1 : 0; (reversed) ? r > -1 : r < first.Length; r = (reversed) ? --r : ++r) {
			BezierSegment n = first[r];
			// Cleared per segment so that secondResult describes only the pass that produced the
			// crossing.
			secondResult.Clear();
			PathStyle result = PathStyle.CreateEmpty();
			n = ClipAgainst(n, second, secondResult, reversed, result);
			lightIntersects = result.IsClosed;
			firstResult.Add(n);
			if (lightIntersects)
				break;
		}
		return lightIntersects;
	}
	/// <summary>
	/// Goes through others in order, or in reverse when forward is false, and adds each one that
	/// doesn't cross segment. On the first crossing it adds the cut piece of that other curve, sets
	/// state.IsClosed and returns segment cut at the crossing.
	/// </summary>
	private static BezierSegment ClipAgainst(BezierSegment segment, BezierSegment[] others, System.Collections.ArrayList result, bool forward, PathStyle state) {
		int r = (forward) ? 0 : (others.Length - 1);
		for (; (forward) ? r < others.Length : r > -1; r = (forward) ? ++r : --r) {
			BezierSegment n = others[r];
			PathStyle intersection = IntersectCurves(segment, n);
			if (intersection.IsClosed) {
				segment = SplitAtIntersection(segment, n, result, forward, intersection);
				state.IsClosed = true;
				return segment;
			}
			result.Add(n);
		}
		return segment;
	}
	/// <summary>
	/// With several crossings, forward picks the largest Widths value (the first one on ties), and
	/// otherwise the smallest (the last one on ties). Widths cuts segment and Dashes cuts other at
	/// the same index.
	/// </summary>
	private static BezierSegment SplitAtIntersection(BezierSegment segment, BezierSegment other, System.Collections.ArrayList result, bool forward, PathStyle intersection) {
		float parameter = (forward) ? float.MinValue : float.MaxValue;
		int index = 0;
		for (int r = 0; r < intersection.Widths.Length; r++) {
			if ((forward) ? intersection.Widths[r] > parameter : intersection.Widths[r] <= parameter) {
				parameter = intersection.Widths[r];
				index = r;
			}
		}
		float x = intersection.Widths[index];
		float y = intersection.Dashes[index];
		BezierSegment[] g = Split(segment, x);
		BezierSegment[] h = Split(other, y);
		// Forward keeps segment after the cut and other before it; otherwise it keeps segment
		// before the cut and other after it.
		if (forward) {
			segment = (g.Length > 1) ? g[1] : g[0];
			other = h[0];
		} else {
			segment = g[0];
			other = (h.Length > 1) ? h[1] : h[0];
		}
		result.Add(other);
		return segment;
	}
	/// <summary>
	/// ts and the points hold crossings as parameters and positions on second; tv holds, for each
	/// of them, the first matching parameter in [0,1] on first.
	/// </summary>
	private static PathStyle IntersectCurves(BezierSegment first, BezierSegment second) {
		System.Collections.ArrayList points = new System.Collections.ArrayList();
		RootCollection ts = new RootCollection(), tv = new RootCollection();
		CurveCoefficients g = new CurveCoefficients(first);
		CurveCoefficients h = new CurveCoefficients(second);
		FindIntersectionPoints(g, h, points, ts);
		FindSecondParameters(g, h, ts, tv);
		if (ts.GetCount() == 0)
			return PathStyle.CreateEmpty();
		return new PathStyle(true, ts.GetCount(), tv.ToArray(), ts.ToArray(), (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF)));
	}
	/// <summary>
	/// For each second-curve parameter u, solves Q.X·t² + L.X·t + C.X = x of second at u for t on
	/// the first curve. Only the first root in [0,1] is kept, so a u with no valid t adds nothing.
	/// </summary>
	private static void FindSecondParameters(CurveCoefficients first, CurveCoefficients second, RootCollection parameters, RootCollection result) {
		System.Drawing.PointF p1 = first.GetQuadratic(), p2 = first.GetLinear(), p3 = first.GetConstant();
		System.Drawing.PointF u1 = second.GetQuadratic(), u2 = second.GetLinear(), u3 = second.GetConstant();
		for (int r = 0; r < parameters.GetCount(); r++) {
			float parameter = parameters.GetAt(r);
			double[] c = new PolynomialRootFinder((-p1.X), (-p2.X), (-p3.X + u3.X + u2.X * parameter + u1.X * parameter * parameter)).FindRoots();
			foreach (double param in c) {
				float d = (float)param;
				if (d < 0 || d > 1)
					continue;
				result.Add(d);
				break;
			}
		}
	}
	/// <summary>
	/// Removes the first curve's parameter from the X and Y equations of the two curves, giving a
	/// quartic in the second curve's parameter u. Its real roots are passed on for checking.
	/// </summary>
	private static void FindIntersectionPoints(CurveCoefficients first, CurveCoefficients second, System.Collections.ArrayList points, RootCollection parameters) {
		System.Drawing.PointF p1 = first.GetQuadratic();
		System.Drawing.PointF p2 = first.GetLinear();
		System.Drawing.PointF p3 = first.GetConstant();
		System.Drawing.PointF u1 = second.GetQuadratic();
		System.Drawing.PointF u2 = second.GetLinear();
		System.Drawing.PointF u3 = second.GetConstant();
		double a = p1.X * p2.Y - p2.X * p1.Y;
		double b = u1.X * p2.Y - p2.X * u1.Y;
		double c = u2.X * p2.Y - p2.X * u2.Y;
		double d = p2.X * (p3.Y - u3.Y) + p2.Y * (-p3.X + u3.X);
		double e = u1.X * p1.Y - p1.X * u1.Y;
		double g = u2.X * p1.Y - p1.X * u2.Y;
		double h = p1.X * (p3.Y - u3.Y) + p1.Y * (-p3.X + u3.X);
		PolynomialRootFinder step1 = new PolynomialRootFinder(-e * e, -2 * e * g, a * b - g * g - 2 * e * h, a * c - 2 * g * h, a * d - h * h);
		double[] step2 = step1.FindRoots();
		FilterRoots(first, second, step2, points, parameters);
	}
	/// <summary>
	/// Rejects quartic roots outside [0,1]. For each remaining u it solves the X and Y equations
	/// separately for t on the first curve, and keeps u when some X root matches a Y root.
	/// </summary>
	private static void FilterRoots(CurveCoefficients first, CurveCoefficients second, double[] roots, System.Collections.ArrayList points, RootCollection parameters) {
		System.Drawing.PointF p1 = first.GetQuadratic();
		System.Drawing.PointF p2 = first.GetLinear();
		System.Drawing.PointF p3 = first.GetConstant();
		System.Drawing.PointF u1 = second.GetQuadratic();
		System.Drawing.PointF u2 = second.GetLinear();
		System.Drawing.PointF u3 = second.GetConstant();
		for (int r = 0; r < roots.Length; r++) {
			double u = roots[r];
			if (u < 0 || u > 1)
				continue;
			double[] xRoots = new PolynomialRootFinder(-p1.X, -p2.X, -p3.X + u3.X + u * u2.X + u * u * u1.X).FindRoots();
			double[] yRoots = new PolynomialRootFinder(-p1.Y, -p2.Y, -p3.Y + u3.Y + u * u2.Y + u * u * u1.Y).FindRoots();
			if (xRoots.Length <= 0 || yRoots.Length <= 0)
				continue;
			for (int k = 0; k < xRoots.Length; k++) {
				bool x = MatchRoot(second, xRoots[k], yRoots, points, parameters, u);
				if (x)
					break;
			}
		}
	}
	/// <summary>
	/// A t root counts when it lies in [0,1] and a Y root lies within 0.0001 of it; then second's
	/// point at parameter is stored with that parameter. Only the first match is used.
	/// </summary>
	private static bool MatchRoot(CurveCoefficients coefficients, double root, double[] roots, System.Collections.ArrayList points, RootCollection parameters, double parameter) {
		if (root < 0 || root > 1)
			return false;
		System.Drawing.PointF p1 = coefficients.GetQuadratic(), p2 = coefficients.GetLinear(), p3 = coefficients.GetConstant();
		for (int r = 0; r < roots.Length; r++) {
			if (Math.Abs(root - roots[r]) < 0.0001) {
				float x = (float)(p1.X * parameter * parameter + p2.X * parameter + p3.X);
				float y = (float)(p1.Y * parameter * parameter + p2.Y * parameter + p3.Y);
				points.Add(new PointF(x, y));
				parameters.Add((float)parameter);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Finds where the infinite line through the two ray points crosses the curve, keeping up to
	/// two curve parameters in [0,1].
	/// </summary>
	private static PathData IntersectRay(System.Drawing.PointF rayStart, System.Drawing.PointF rayEnd, BezierSegment segment) {
		CurveCoefficients coefficients = new CurveCoefficients(segment);
		bool horizontal = GeometryMath2.AreClose(rayEnd.Y, rayStart.Y);
		double[] roots = RayRoots(rayStart, rayEnd, coefficients, horizontal);
		return BuildIntersection(rayStart, rayEnd, coefficients, roots, horizontal);
	}
	/// <summary>
	/// A horizontal line solves Y(t) = rayStart.Y. Otherwise x = rayStart.X + a·(y − rayStart.Y) is
	/// put into the curve, giving a·Y(t) − X(t) + rayStart.X − a·rayStart.Y = 0.
	/// </summary>
	private static double[] RayRoots(System.Drawing.PointF rayStart, System.Drawing.PointF rayEnd, CurveCoefficients coefficients, bool horizontal) {
		double[] roots;
		if (horizontal) {
			roots = new PolynomialRootFinder(coefficients.GetQuadratic().Y, coefficients.GetLinear().Y, coefficients.GetConstant().Y - rayStart.Y).FindRoots();
		} else {
			// a is the inverse slope: a ray from (0,0) to (2,1) gives 2, and a vertical ray gives
			// 0.
			float a = (rayEnd.X - rayStart.X) / (rayEnd.Y - rayStart.Y);
			roots = new PolynomialRootFinder((a * coefficients.GetQuadratic().Y - coefficients.GetQuadratic().X), (a * coefficients.GetLinear().Y - coefficients.GetLinear().X), (a * coefficients.GetConstant().Y - a * rayStart.Y + rayStart.X - coefficients.GetConstant().X)).FindRoots();
		}
		return roots;
	}
	/// <summary>
	/// A quadratic has at most two roots, so two slots are enough. onAlpha and onBeta tell whether
	/// the first and second kept crossings fall strictly between the ray points.
	/// </summary>
	private static PathData BuildIntersection(System.Drawing.PointF rayStart, System.Drawing.PointF rayEnd, CurveCoefficients coefficients, double[] roots, bool horizontal) {
		bool onAlpha = false, onBeta = false;
		int count = 0;
		System.Drawing.PointF[] intersectionPoints = new System.Drawing.PointF[] { System.Drawing.PointF.Empty, System.Drawing.PointF.Empty };
		float[] parameters = new float[2];
		for (int r = 0; r < roots.Length; r++) {
			float parameter = (float)roots[r];
			if (parameter < 0 || parameter > 1)
				continue;
			count++;
			parameters[count - 1] = parameter;
			float vertical_alpha = RayParameter(parameter, rayStart, rayEnd, coefficients, horizontal);
			bool onRay = vertical_alpha > 0 && vertical_alpha < 1;
			if (count == 1)
				onAlpha = onRay;
			else
				onBeta = onRay;
			intersectionPoints[count - 1] = coefficients.GetPoint(parameter);
		}
		if (count == 0)
			return PathData.CreateDefault();
		PathData intersection = new PathData(true, onAlpha, onBeta, count, intersectionPoints, parameters);
		return intersection;
	}
	/// <summary>
	/// Gives the crossing's position along the ray as a fraction, measured on X for a horizontal
	/// ray and on Y otherwise: from (0,0) to (4,0), a point at X 1 gives 0.25.
	/// </summary>
	private static float RayParameter(float parameter, System.Drawing.PointF rayStart, System.Drawing.PointF rayEnd, CurveCoefficients coefficients, bool horizontal) {
		float denominator = (horizontal) ? (rayEnd.X - rayStart.X) : (rayEnd.Y - rayStart.Y);
		System.Drawing.PointF point = coefficients.GetPoint(parameter);
		float numerator = (horizontal) ? (point.X - rayStart.X) : (point.Y - rayStart.Y);
		return numerator / denominator;
	}
	/// <summary>
	/// Cuts a quadratic segment at t by de Casteljau. Each new control point is t of the way along
	/// its control edge, and both halves meet at P(t). Outside [0,1] it returns null; at 0 or 1 it
	/// returns the segment itself.
	/// </summary>
	private static BezierSegment[] Split(BezierSegment segment, float t) {
		if (t < 0f || t > 1f)
			return null;
		if (t == 0f || t == 1f)
			return new BezierSegment[] { segment };
		LineSegment2 cachedAlpha = new LineSegment2(segment.GetStart(), segment.GetControl());
		LineSegment2 cachedBeta = new LineSegment2(segment.GetControl(), segment.GetEnd());
		float alpha_delta = GeometryMath2.Distance(segment.GetStart(), segment.GetControl());
		float beta_delta = GeometryMath2.Distance(segment.GetControl(), segment.GetEnd());
		// For t = 0.5, start (0,0), control (2,2), end (4,0), this gives controls (1,1) and (3,1)
		// and the shared point (2,1).
		System.Drawing.PointF r = ControlPoint(cachedAlpha, segment, t, alpha_delta, true);
		System.Drawing.PointF u = ControlPoint(cachedBeta, segment, t, beta_delta, false);
		CurveCoefficients coefficients = new CurveCoefficients(segment);
		System.Drawing.PointF q = coefficients.GetPoint(t);
		BezierSegment n1 = MakeSegment(segment.GetStart(), r, q);
		BezierSegment n2 = MakeSegment(q, u, segment.GetEnd());
		return new BezierSegment[] { n1, n2 };
	}
	private static BezierSegment MakeSegment(System.Drawing.PointF start, System.Drawing.PointF control, System.Drawing.PointF end) {
		BezierSegment r = default(BezierSegment);
		r.SetStart(start);
		r.SetControl(control);
		r.SetEnd(end);
		return r;
	}
	/// <summary>
	/// Moves from the edge's first point by t·length. The sign comes from whether Y grows along the
	/// edge, or X for a horizontal edge, so the step follows the edge's direction.
	/// </summary>
	private static System.Drawing.PointF ControlPoint(LineSegment2 line, BezierSegment segment, float t, float length, bool firstHalf) {
		bool increasing;
		if (line.GetSlope() != 0f || line.IsVertical())
			increasing = (firstHalf) ? segment.GetControl().Y > segment.GetStart().Y : segment.GetEnd().Y > segment.GetControl().Y;
		else
			increasing = (firstHalf) ? segment.GetControl().X > segment.GetStart().X : segment.GetEnd().X > segment.GetControl().X;
		float beta_alpha_inter_coef = (increasing) ? (1) : (-1);
		System.Drawing.PointF[] l = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
		line.GetPointAtDistance((firstHalf) ? segment.GetStart() : segment.GetControl(), beta_alpha_inter_coef * t * length, l);
		return l[0];
	}
}
