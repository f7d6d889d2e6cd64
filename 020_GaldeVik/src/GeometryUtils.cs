/*
 * Static 2D geometry helpers over System.Drawing points: slopes and intercepts, distances from
 * points to lines and segments, angles between lines, line intersections, perpendicular lines,
 * tests for whether segments meet, and circle–line points. Lines are LineVector values, built
 * either from slope, intercept and angle or from two points. The intersection formula treats Run
 * as the slope and Rise as the y-intercept. Vertical lines use a slope of ±1e9 instead of an
 * infinite one. The segment routines build on each other: they make lines, drop perpendiculars
 * with PerpendicularLine, find where lines meet with TryIntersect and measure with Distance. No
 * state is shared between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class GeometryUtils
	{
		/// <summary>
		/// Gives the slope and y-intercept of the line through two points. When the X values are
		/// equal, the slope is ±1e9, with its sign taken from the direction of travel in Y.
		/// </summary>
		public static void GetLineSlopeIntercept(Point start, Point end, out double slope, out double intercept)
		{
			if (start.X != end.X)
			{
				slope = ((double)end.Y - (double)start.Y) / ((double)end.X - (double)start.X);
			}
			else if (start.Y > end.Y)
			{
				slope = -1000000000.0;
			}
			else
			{
				slope = 1000000000.0;
			}
			// The intercept is measured at the end point. For a vertical line it becomes a very
			// large number, because the 1e9 slope is multiplied by end.X.
			intercept = (double)end.Y - slope * (double)end.X;
		}

		/// <summary>
		/// Same as the integer overload, except that the slope is divided in float precision before
		/// it is widened to double.
		/// </summary>
		public static void GetLineSlopeIntercept(PointF start, PointF end, out double slope, out double intercept)
		{
			if (start.X != end.X)
			{
				slope = (end.Y - start.Y) / (end.X - start.X);
			}
			else if (start.Y > end.Y)
			{
				slope = -1000000000.0;
			}
			else
			{
				slope = 1000000000.0;
			}
			intercept = (double)end.Y - slope * (double)end.X;
		}

		public static double Distance(Point first, Point second)
		{
			int dx = second.X - first.X;
			int dy = second.Y - first.Y;
			return Math.Sqrt((dx * dx + dy * dy));
		}

		public static double Distance(PointF first, PointF second)
		{
			float dx = second.X - first.X;
			float dy = second.Y - first.Y;
			return Math.Sqrt((double)(dx * dx + dy * dy));
		}

		/// <summary>
		/// Signed perpendicular distance from the point to the line y = tan(Angle)·x + Rise. It
		/// works out to (y − Rise)·cos(Angle) − x·sin(Angle). Example: Angle 0, Rise 5, point (3,8)
		/// gives 0 + 8 − 5 = 3. A point below that line would give a negative result.
		/// </summary>
		public static double SignedDistanceToLine(Point point, LineVector line)
		{
			double result = 0.0;
			double normalAngle = line.Angle + 1.5707963267948966;
			double offset = line.Rise * Math.Cos(line.Angle);
			result = (double)point.X * Math.Cos(normalAngle) + (double)point.Y * Math.Sin(normalAngle) - offset;
			return result;
		}

		/// <summary>
		/// Applies the SignedDistanceToLine formula to each Point in the list and returns the
		/// results as boxed doubles in the same order. The cosine and sine are computed once,
		/// before the loop. An empty list gives an empty result.
		/// </summary>
		public static ArrayList ProjectPoints2(ArrayList points, LineVector line)
		{
			ArrayList projections = new ArrayList();
			if (points.Count >= 1)
			{
				double normalAngle = line.Angle + 1.5707963267948966;
				double offset = line.Rise * Math.Cos(line.Angle);
				double cosine = Math.Cos(normalAngle);
				double sine = Math.Sin(normalAngle);
				IEnumerator enumerator = points.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						// Every element must be a boxed Point, or the cast throws.
						Point point = (Point)enumerator.Current;
						double projection = (double)point.X * cosine + (double)point.Y * sine - offset;
						projections.Add(projection);
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
			}
			return projections;
		}

		/// <summary>
		/// Returns the unsigned perpendicular distances. It overwrites the list returned by
		/// ProjectPoints2 in place.
		/// </summary>
		public static ArrayList AbsoluteProjections2(ArrayList points, LineVector line)
		{
			ArrayList projections = ProjectPoints2(points, line);
			for (int index = 0; index < projections.Count; index++)
			{
				projections[index] = Math.Abs((double)projections[index]);
			}
			return projections;
		}

		public static double SignedDistanceToLine(PointF point, LineVector line)
		{
			double result = 0.0;
			double normalAngle = line.Angle + 1.5707963267948966;
			double offset = line.Rise * Math.Cos(line.Angle);
			result = (double)point.X * Math.Cos(normalAngle) + (double)point.Y * Math.Sin(normalAngle) - offset;
			return result;
		}

		/// <summary>
		/// The PointF version of ProjectPoints2. Every element must be a boxed PointF.
		/// </summary>
		public static ArrayList ProjectPoints(ArrayList points, LineVector line)
		{
			ArrayList projections = new ArrayList();
			if (points.Count >= 1)
			{
				double normalAngle = line.Angle + 1.5707963267948966;
				double offset = line.Rise * Math.Cos(line.Angle);
				double cosine = Math.Cos(normalAngle);
				double sine = Math.Sin(normalAngle);
				IEnumerator enumerator = points.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						PointF pointF = (PointF)enumerator.Current;
						double projection = (double)pointF.X * cosine + (double)pointF.Y * sine - offset;
						projections.Add(projection);
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
			}
			return projections;
		}

		/// <summary>
		/// Unsigned distances to the line for a list of PointF values, computed in place on the
		/// projection list.
		/// </summary>
		public static ArrayList AbsoluteProjections(ArrayList points, LineVector line)
		{
			ArrayList projections = ProjectPoints(points, line);
			for (int index = 0; index < projections.Count; index++)
			{
				projections[index] = Math.Abs((double)projections[index]);
			}
			return projections;
		}

		public static double DistanceToLine(Point point, LineVector line)
		{
			return Math.Abs(SignedDistanceToLine(point, line));
		}

		public static double DistanceToLine(PointF point, LineVector line)
		{
			return Math.Abs(SignedDistanceToLine(point, line));
		}

		/// <summary>
		/// Folds the absolute difference of the two line angles into [0, π/2], so lines that differ
		/// by nearly π count as nearly parallel. Example: angles 0.1 and 3.0 give 2.9, which folds
		/// to π − 2.9 ≈ 0.242.
		/// </summary>
		public static double AngleBetweenLines(LineVector first, LineVector second)
		{
			double angle = second.Angle - first.Angle;
			angle = Math.Abs(angle);
			if (1.5707963267948966 < angle)
			{
				angle = 3.141592653589793 - angle;
			}
			return angle;
		}

		/// <summary>
		/// Angle at the vertex between the rays to first and second, found from the dot product
		/// divided by the product of the lengths. If either ray has zero length, the division gives
		/// NaN.
		/// </summary>
		public static double AngleAtVertex(Point vertex, Point first, Point second)
		{
			PointF vector1 = new PointF((float)(first.X - vertex.X), (float)(first.Y - vertex.Y));
			PointF vector2 = new PointF((float)(second.X - vertex.X), (float)(second.Y - vertex.Y));
			double cosine = (vector1.X * vector2.X + vector1.Y * vector2.Y) / (Math.Sqrt((double)(vector1.X * vector1.X + vector1.Y * vector1.Y)) * Math.Sqrt((double)(vector2.X * vector2.X + vector2.Y * vector2.Y)));
			// Acos returns a value in [0, π], so the result is never negative.
			return Math.Acos(cosine);
		}

		public static double AbsoluteAngleAtVertex(Point vertex, Point first, Point second)
		{
			return Math.Abs(AngleAtVertex(vertex, first, second));
		}

		public static double AngleAtVertex(PointF vertex, PointF first, PointF second)
		{
			PointF vector1 = new PointF(first.X - vertex.X, first.Y - vertex.Y);
			PointF vector2 = new PointF(second.X - vertex.X, second.Y - vertex.Y);
			double cosine = (vector1.X * vector2.X + vector1.Y * vector2.Y) / (Math.Sqrt((double)(vector1.X * vector1.X + vector1.Y * vector1.Y)) * Math.Sqrt((double)(vector2.X * vector2.X + vector2.Y * vector2.Y)));
			return Math.Acos(cosine);
		}

		public static double AbsoluteAngleAtVertex(PointF vertex, PointF first, PointF second)
		{
			return Math.Abs(AngleAtVertex(vertex, first, second));
		}

		/// <summary>
		/// Solves Run1·x + Rise1 = Run2·x + Rise2. The y value comes from substituting x back into
		/// one line. When the two Run values are equal the lines are parallel: the method returns
		/// false and leaves intersection at (−1e6, −1e6).
		/// </summary>
		public static bool TryIntersect(LineVector first, LineVector second, out PointF intersection)
		{
			intersection = new PointF(-1000000f, -1000000f);
			double denominator = second.Run - first.Run;
			if (denominator == 0.0)
			{
				return false;
			}
			double x = (first.Rise - second.Rise) / denominator;
			double y = (second.Run * first.Rise - first.Run * second.Rise) / denominator;
			intersection.X = (float)x;
			intersection.Y = (float)y;
			return true;
		}

		public static bool TryIntersect(LineVector first, LineVector second, out Point intersection)
		{
			PointF pointF;
			bool result = TryIntersect(first, second, out pointF);
			// The point is rounded even when there is no intersection, so on failure the caller
			// gets (−1000000, −1000000) together with false.
			intersection = new Point((int)Math.Round((double)pointF.X), (int)Math.Round((double)pointF.Y));
			return result;
		}

		/// <summary>
		/// Builds the line through the point that is perpendicular to a line at the given angle.
		/// The intercept is chosen so that the line passes through the point.
		/// </summary>
		public static LineVector PerpendicularLine(double angle, PointF point)
		{
			double slope;
			double perpendicularAngle;
			// A horizontal input gets a vertical perpendicular with slope 1e9, and its angle
			// atan(1e9) is just under π/2. Any other angle gets angle + π/2, which is not folded
			// back into a range.
			if (angle == 0.0)
			{
				slope = 1000000000.0;
				perpendicularAngle = Math.Atan(slope);
			}
			else
			{
				perpendicularAngle = angle + 1.5707963267948966;
				slope = Math.Tan(perpendicularAngle);
			}
			double intercept = (double)point.Y - slope * (double)point.X;
			return new LineVector(slope, intercept, perpendicularAngle);
		}

		public static LineVector PerpendicularLine(double angle, Point point)
		{
			return PerpendicularLine(angle, new PointF((float)point.X, (float)point.Y));
		}

		/// <summary>
		/// Builds the line through the point at the given angle. An angle exactly equal to π/2 is
		/// replaced by slope 1e9 and its angle atan(1e9), so Math.Tan is never called at the pole.
		/// </summary>
		public static LineVector LineAtAngle(double angle, PointF point)
		{
			double slope;
			double lineAngle = angle;
			if (angle == 1.5707963267948966)
			{
				slope = 1000000000.0;
				lineAngle = Math.Atan(slope);
			}
			else
			{
				slope = Math.Tan(angle);
			}
			double intercept = (double)point.Y - slope * (double)point.X;
			return new LineVector(slope, intercept, lineAngle);
		}

		public static LineVector LineAtAngle(double angle, Point point)
		{
			return LineAtAngle(angle, new PointF((float)point.X, (float)point.Y));
		}

		/// <summary>
		/// The unsigned difference of two line angles, folded into [0, π/2] in the same way as
		/// AngleBetweenLines.
		/// </summary>
		public static double AngleDifference(double first, double second)
		{
			double difference = Math.Abs(first - second);
			if (1.5707963267948966 < difference)
			{
				difference = 3.141592653589793 - difference;
			}
			return difference;
		}

		/// <summary>
		/// Merges two line directions into a weighted mean angle when they differ by no more than
		/// the tolerance. On success, totalWeight is weight1 + weight2. On failure, it returns
		/// false with angle1 and weight1 unchanged.
		/// </summary>
		public static bool TryGetCircleTangent(double angle1, double weight1, double angle2, double weight2, double tolerance, out double resultAngle, out double totalWeight)
		{
			resultAngle = angle1;
			totalWeight = weight1;
			double difference = Math.Abs(angle1 - angle2);
			bool wrapped = false;
			// A difference above π/2 means the two angles lie near opposite ends of the range.
			// Marking it as wrapped lets the next step move the negative angle up by π before
			// averaging.
			if (1.5707963267948966 < difference)
			{
				difference = 3.141592653589793 - difference;
				wrapped = true;
			}
			if (tolerance < difference)
			{
				return false;
			}
			if (wrapped)
			{
				if (angle1 < 0.0)
				{
					angle1 += 3.141592653589793;
				}
				if (angle2 < 0.0)
				{
					angle2 += 3.141592653589793;
				}
			}
			totalWeight = weight2 + weight1;
			// Example: angle1 1.4 with weight 1 and angle2 −1.5 with weight 3. The folded
			// difference is 0.242. angle2 becomes 1.642, and the mean is (1.4 + 4.925) / 4 ≈
			// 1.581. That is above π/2, so it becomes ≈ −1.561.
			resultAngle = (angle1 * weight1 + angle2 * weight2) / totalWeight;
			// Brings the mean back into [−π/2, π/2] by shifting it by π in whichever direction is
			// needed.
			if (1.5707963267948966 < Math.Abs(resultAngle))
			{
				if (1.5707963267948966 < resultAngle)
				{
					resultAngle = resultAngle - 3.141592653589793;
				}
				else
				{
					resultAngle = resultAngle + 3.141592653589793;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns atan(tan(angle + π/2)), which is the perpendicular direction folded into (−π/2,
		/// π/2). Example: 0.5 gives −1.071. An angle of 0 uses slope 1e9 and gives just under π/2.
		/// </summary>
		public static double PerpendicularAngle(double angle)
		{
			double slope;
			if (angle != 0.0)
			{
				double perpendicularAngle = angle + 1.5707963267948966;
				slope = Math.Tan(perpendicularAngle);
			}
			else
			{
				slope = 1000000000.0;
			}
			return Math.Atan(slope);
		}

		public static double DistanceToSegments(Point point, Point segmentStart, Point segmentEnd)
		{
			return DistanceToSegments(new PointF((float)point.X, (float)point.Y), new PointF((float)segmentStart.X, (float)segmentStart.Y), new PointF((float)segmentEnd.X, (float)segmentEnd.Y));
		}

		/// <summary>
		/// Distance from the point to the segment, found by dropping a perpendicular from the point
		/// to the segment's line. If the foot lands between the endpoints, the distance to the foot
		/// is used. Otherwise the nearer endpoint is used.
		/// </summary>
		public static double DistanceToSegments(PointF point, PointF segmentStart, PointF segmentEnd)
		{
			// This 1e9 is returned unchanged if TryIntersect finds no foot.
			double result = 1000000000.0;
			LineVector segmentLine = new LineVector(segmentStart, segmentEnd);
			double segmentLength = Distance(segmentStart, segmentEnd);
			LineVector perpendicular = PerpendicularLine(segmentLine.Angle, point);
			PointF foot;
			if (TryIntersect(segmentLine, perpendicular, out foot))
			{
				double distanceFromStart = Distance(segmentStart, foot);
				double distanceFromEnd = Distance(segmentEnd, foot);
				// The foot lies on the segment's line, so both of its endpoint distances stay
				// within the segment length only when it falls between the endpoints.
				if (distanceFromStart <= segmentLength && distanceFromEnd <= segmentLength)
				{
					result = Distance(point, foot);
				}
				else
				{
					result = Math.Min(result, Distance(point, segmentStart));
					result = Math.Min(result, Distance(point, segmentEnd));
				}
			}
			return result;
		}

		public static bool SegmentsIntersectWithinTolerance(Point start1, Point end1, Point start2, Point end2, double tolerance)
		{
			return SegmentsIntersectWithinTolerance(new PointF((float)start1.X, (float)start1.Y), new PointF((float)end1.X, (float)end1.Y), new PointF((float)start2.X, (float)start2.Y), new PointF((float)end2.X, (float)end2.Y), tolerance);
		}

		public static bool SegmentsIntersectWithinTolerance(PointF start1, PointF end1, PointF start2, PointF end2, double tolerance)
		{
			LineVector line1 = new LineVector(start1, end1);
			LineVector line2 = new LineVector(start2, end2);
			double length1 = Distance(start1, end1);
			double length2 = Distance(start2, end2);
			PointF intersection;
			// The crossing point lies on both lines, so it is inside both segments exactly when
			// each of its four endpoint distances is no larger than the length of its own segment.
			if (TryIntersect(line1, line2, out intersection))
			{
				double distanceStart1 = Distance(start1, intersection);
				double distanceEnd1 = Distance(end1, intersection);
				double distanceStart2 = Distance(start2, intersection);
				double distanceEnd2 = Distance(end2, intersection);
				if (distanceStart1 <= length1 && distanceEnd1 <= length1 && distanceStart2 <= length2 && distanceEnd2 <= length2)
				{
					return true;
				}
			}
			LineVector perpendicularAtStart = PerpendicularLine(line1.Angle, start1);
			LineVector perpendicularAtEnd = PerpendicularLine(line1.Angle, end1);
			// Each foot starts at (1e9, 1e9), so for ordinary coordinates and tolerances a failed
			// intersection leaves a foot far enough away to fail the tests below.
			PointF footAtStart = new PointF(1000000000f, 1000000000f);
			PointF footAtEnd = new PointF(1000000000f, 1000000000f);
			if (TryIntersect(perpendicularAtStart, line2, out intersection))
			{
				footAtStart = intersection;
			}
			if (TryIntersect(perpendicularAtEnd, line2, out intersection))
			{
				footAtEnd = intersection;
			}
			double start2ToFootAtStart = Distance(start2, footAtStart);
			double start2ToFootAtEnd = Distance(start2, footAtEnd);
			double end2ToFootAtStart = Distance(end2, footAtStart);
			double end2ToFootAtEnd = Distance(end2, footAtEnd);
			// Both endpoints of segment 2 must lie within its length plus the tolerance of the
			// foot. This places the foot between them, with some slack.
			double segmentLimit = length2 + tolerance;
			if (start2ToFootAtStart <= segmentLimit && end2ToFootAtStart <= segmentLimit)
			{
				return true;
			}
			if (start2ToFootAtEnd <= segmentLimit && end2ToFootAtEnd <= segmentLimit)
			{
				return true;
			}
			// The final test asks whether each endpoint of segment 2 is within the gap between the
			// feet, plus the tolerance, of both feet. This roughly means segment 2 lies in the
			// band that the normals at segment 1's endpoints bound.
			double footDistance = Distance(footAtStart, footAtEnd);
			double footLimit = footDistance + tolerance;
			return start2ToFootAtStart <= footLimit && start2ToFootAtEnd <= footLimit && end2ToFootAtStart <= footLimit && end2ToFootAtEnd <= footLimit;
		}

		public static double SegmentDistance(Point start1, Point end1, Point start2, Point end2)
		{
			return SegmentDistance(new PointF((float)start1.X, (float)start1.Y), new PointF((float)end1.X, (float)end1.Y), new PointF((float)start2.X, (float)start2.Y), new PointF((float)end2.X, (float)end2.Y));
		}

		/// <summary>
		/// Shortest distance between two segments. It is 0 when they cross. Otherwise it is the
		/// smallest of the four endpoint-to-segment distances from DistanceToSegments, checked in
		/// both directions.
		/// </summary>
		public static double SegmentDistance(PointF start1, PointF end1, PointF start2, PointF end2)
		{
			double result = 1000000000.0;
			LineVector line1 = new LineVector(start1, end1);
			LineVector line2 = new LineVector(start2, end2);
			double length1 = Distance(start1, end1);
			double length2 = Distance(start2, end2);
			PointF intersection;
			if (TryIntersect(line1, line2, out intersection))
			{
				double distanceStart1 = Distance(start1, intersection);
				double distanceEnd1 = Distance(end1, intersection);
				double distanceStart2 = Distance(start2, intersection);
				double distanceEnd2 = Distance(end2, intersection);
				if (distanceStart1 <= length1 && distanceEnd1 <= length1 && distanceStart2 <= length2 && distanceEnd2 <= length2)
				{
					return 0.0;
				}
			}
			result = Math.Min(result, DistanceToSegments(start1, start2, end2));
			result = Math.Min(result, DistanceToSegments(end1, start2, end2));
			result = Math.Min(result, DistanceToSegments(start2, start1, end1));
			result = Math.Min(result, DistanceToSegments(end2, start1, end1));
			return result;
		}

		/// <summary>
		/// Forwards to the PointF overload and rounds the chosen point to the nearest integer.
		/// </summary>
		public static Point IntersectCircleAndLine(double radius, LineVector line, Point center, Point reference, bool outside)
		{
			PointF pointF = IntersectCircleAndLine(radius, line, new PointF((float)center.X, (float)center.Y), new PointF((float)reference.X, (float)reference.Y), outside);
			return new Point((int)Math.Round((double)pointF.X), (int)Math.Round((double)pointF.Y));
		}

		/// <summary>
		/// Builds two candidate points on the circle around center and picks one by comparing it
		/// with a reference point.
		/// </summary>
		public static PointF IntersectCircleAndLine(double radius, LineVector line, PointF center, PointF reference, bool outside)
		{
			PointF result = new PointF(0f, 0f);
			// θ is the line angle's folded distance from vertical, in [0, π/2]. The candidates are
			// center ± (radius·sinθ, radius·cosθ).
			double angle = AngleDifference(line.Angle, 1.5707963267948966);
			double slope = Math.Tan(angle);
			double referenceDistance = Distance(center, reference);
			// radius / √(1 + tan²θ) equals radius·cosθ, and offsetX = tanθ·offsetY equals
			// radius·sinθ. Both are never negative.
			double offsetY = Math.Sqrt(radius * radius / (1.0 + slope * slope));
			double offsetX = slope * offsetY;
			PointF firstPoint = new PointF(center.X + (float)offsetX, center.Y + (float)offsetY);
			PointF secondPoint = new PointF(center.X - (float)offsetX, center.Y - (float)offsetY);
			double distanceToFirst = Distance(reference, firstPoint);
			double distanceToSecond = Distance(reference, secondPoint);
			// A candidate passes if it is at least radius from the reference and at least as far
			// from the reference as the center is. With outside set, a passing candidate is taken.
			// Without it, a failing candidate is taken. When both candidates qualify, the second
			// one wins.
			if (outside)
			{
				if (radius <= distanceToFirst && referenceDistance <= distanceToFirst)
				{
					result = firstPoint;
				}
				if (radius <= distanceToSecond && referenceDistance <= distanceToSecond)
				{
					result = secondPoint;
				}
			}
			else
			{
				if (!(radius <= distanceToFirst && referenceDistance <= distanceToFirst))
				{
					result = firstPoint;
				}
				if (!(radius <= distanceToSecond && referenceDistance <= distanceToSecond))
				{
					result = secondPoint;
				}
			}
			// If neither candidate qualifies, the result stays (0,0). Example: center (0,0),
			// radius 5, a vertical line and reference (0,2) give (0,−5) when outside is set and
			// (0,5) when it is not.
			return result;
		}
	}
