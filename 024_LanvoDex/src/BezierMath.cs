/*
 * Provides float geometry helpers for Bézier work: root finders for linear and quadratic equations
 * and for cubics on the interval [0,1], quadratic-to-cubic degree elevation, cubic evaluation and
 * splitting by repeated linear interpolation, circle and ellipse outlines built from cubic
 * segments, and point rotation. FlattenCubic calls SolveQuadratic on the cubic's derivative, which
 * falls back to SolveLinear and uses SignedRoot to choose a stable root formula.
 * CreateCircleCurves passes each quadratic arc through ElevateQuadratic. Root solvers write into a
 * caller-supplied array that must be long enough for the largest possible count. Every member
 * except CreateCurveTable is static.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Abstract, so only subclasses are created, but the static helpers can be called on the type
/// directly; CreateCurveTable is the one instance hook.
/// </summary>
internal abstract class BezierMath : GeometryBase
{
	internal const float Epsilon = 3.5527137e-15f;

	/// <summary>
	/// Used as a relative tolerance: the discriminant is compared with b squared, endpoint values
	/// with the opposite endpoint, and search values with the starting value range.
	/// </summary>
	internal const float RelativeEpsilon = 1.4210855e-14f;

	private const int IterationLimit = 1000;

	private const float SqrtHalf = 0.70710677f;

	private const float TanPiOver8 = 0.41421357f;

	/// <summary>
	/// Writes up to two real roots of a*x^2+b*x+c into roots and returns how many; when a is zero
	/// it gives SolveLinear's result instead.
	/// </summary>
	public static int SolveQuadratic(float a, float b, float c, float[] roots)
	{
		if (a == 0f)
		{
			return SolveLinear(b, c, roots);
		}
		float discriminant = b * b - 4f * a * c;
		// A near-zero discriminant is reported as one double root. When b is zero, only an exactly
		// zero discriminant counts.
		if (Math.Abs(discriminant) <= RelativeEpsilon * b * b)
		{
			roots[0] = -b / (2f * a);
			return 1;
		}
		if (discriminant < 0f)
		{
			return 0;
		}
		discriminant = (float)Math.Sqrt(discriminant);
		// Choosing the sign of b avoids cancellation. For a=1, b=-3, c=2: sqrt is 1, q=-(-3-1)=4,
		// roots 2*2/4=1 and 4/2=2.
		float q = -(b + SignedRoot(discriminant, b));
		roots[0] = 2f * c / q;
		roots[1] = q / (2f * a);
		return 2;
	}

	/// <summary>
	/// Returns the magnitude of value with the sign of sign; a zero sign counts as positive.
	/// </summary>
	public static float SignedRoot(float value, float sign)
	{
		if (sign < 0f)
		{
			if (value < 0f)
			{
				return value;
			}
			return -value;
		}
		if (value > 0f)
		{
			return value;
		}
		return -value;
	}

	/// <summary>
	/// Finds real roots of a*t^3+b*t^2+c*t+d with t in [0,1]. It splits the interval at the curve's
	/// turning points so each piece is monotonic, then searches each piece that changes sign; roots
	/// needs room for three entries.
	/// </summary>
	public static int FlattenCubic(float a, float b, float c, float d, float[] roots)
	{
		float[] extrema = new float[2];
		// Zeros of the derivative 3a*t^2+2b*t+c are the turning points; only those strictly inside
		// (0,1) become breakpoints.
		int extremaCount = SolveQuadratic(3f * a, 2f * b, c, extrema);
		float[] values = new float[4];
		float[] parameters = new float[4];
		int count = 0;
		values[count] = d;
		parameters[count++] = 0f;
		if (extremaCount == 1)
		{
			float t = extrema[0];
			if (t > 0f && t < 1f)
			{
				values[count] = ((a * t + b) * t + c) * t + d;
				parameters[count++] = t;
			}
		}
		else if (extremaCount == 2)
		{
			// Breakpoints must be increasing so neighbouring entries bound consecutive pieces.
			if (extrema[0] > extrema[1])
			{
				float swap = extrema[0];
				extrema[0] = extrema[1];
				extrema[1] = swap;
			}
			float t = extrema[0];
			if (t > 0f && t < 1f)
			{
				values[count] = ((a * t + b) * t + c) * t + d;
				parameters[count++] = t;
			}
			t = extrema[1];
			if (t > 0f && t < 1f)
			{
				values[count] = ((a * t + b) * t + c) * t + d;
				parameters[count++] = t;
			}
		}
		values[count] = a + b + c + d;
		parameters[count++] = 1f;
		int found = 0;
		for (int i = 0; i < count - 1; i++)
		{
			float lowValue = values[i];
			float lowT = parameters[i];
			float highValue = values[i + 1];
			float highT = parameters[i + 1];
			// Both ends strictly on the same side of zero means the monotonic piece has no root.
			if (lowValue < 0f && highValue < 0f)
			{
				continue;
			}
			if (lowValue > 0f && highValue > 0f)
			{
				continue;
			}
			// After the swap lowValue<=0<=highValue, but lowT may exceed highT; the search below
			// works with either direction.
			if (lowValue > highValue)
			{
				float swap = lowValue;
				lowValue = highValue;
				highValue = swap;
				swap = lowT;
				lowT = highT;
				highT = swap;
			}
			// An endpoint already close to zero is taken as the root. If that endpoint is the
			// piece's right end, the next piece, which starts there, is skipped so the root is not
			// reported twice.
			if (-lowValue < RelativeEpsilon * highValue)
			{
				roots[found++] = lowT;
				if (lowT == parameters[i + 1])
				{
					i++;
				}
				continue;
			}
			if (highValue < -RelativeEpsilon * lowValue)
			{
				roots[found++] = highT;
				if (highT == parameters[i + 1])
				{
					i++;
				}
				continue;
			}
			// Convergence tolerance is fixed from the piece's initial value range.
			float tolerance = RelativeEpsilon * (highValue - lowValue);
			int step;
			for (step = 0; step < 20; step++)
			{
				float span = highT - lowT;
				float range = highValue - lowValue;
				// False-position step kept between 0.5% and 99.5% of the span: lowValue=-1,
				// highValue=3 gives 0.25*99+0.5=25.25, so t sits 25.25% of the way from lowT.
				float t = lowT + (float)(Math.Abs(lowValue / range) * 99f + 0.5) * span / 100f;
				float value = ((a * t + b) * t + c) * t + d;
				if (Math.Abs(value) < tolerance)
				{
					roots[found++] = t;
					break;
				}
				if (value < 0f)
				{
					lowT = t;
					lowValue = value;
				}
				else
				{
					highT = t;
					highValue = value;
				}
			}
			// After twenty steps without meeting the tolerance, the midpoint of the last bracket
			// is used.
			if (step == 20)
			{
				roots[found++] = (lowT + highT) / 2f;
			}
		}
		return found;
	}

	/// <summary>
	/// Base implementation returns null; subclasses can override to supply a table.
	/// </summary>
	public virtual CurveTable CreateCurveTable(float value)
	{
		return null;
	}

	/// <summary>
	/// Returns one root -b/a; with a and b both zero every x solves it and 0 is reported as the
	/// single root; otherwise none.
	/// </summary>
	public static int SolveLinear(float a, float b, float[] roots)
	{
		if (a != 0f)
		{
			roots[0] = -b / a;
			return 1;
		}
		if (b == 0f)
		{
			roots[0] = 0f;
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Exact degree elevation: each inner cubic control point lies two thirds of the way from an
	/// end point towards the quadratic control point. Input other than six coordinates yields an
	/// empty array.
	/// </summary>
	public static float[] ElevateQuadratic(float[] coords)
	{
		if (coords.Length != 6)
		{
			return new float[0];
		}
		return new float[8]
		{
			coords[0],
			coords[1],
			0.33333334f * coords[0] + 0.6666667f * coords[2],
			0.33333334f * coords[1] + 0.6666667f * coords[3],
			0.6666667f * coords[2] + 0.33333334f * coords[4],
			0.6666667f * coords[3] + 0.33333334f * coords[5],
			coords[4],
			coords[5]
		};
	}

	/// <summary>
	/// t is not clamped, so values outside [0,1] extrapolate along the line.
	/// </summary>
	internal static PointF Interpolate(PointF start, PointF end, float t)
	{
		PointF result = default(PointF);
		result.X = start.X + (end.X - start.X) * t;
		result.Y = start.Y + (end.Y - start.Y) * t;
		return result;
	}

	/// <summary>
	/// De Casteljau evaluation: three rounds of interpolation reduce the four points to the curve
	/// point at t.
	/// </summary>
	public static PointF EvaluateCubic(PointF p0, PointF p1, PointF p2, PointF p3, float t)
	{
		PointF result = default(PointF);
		PointF a = Interpolate(p0, p1, t);
		PointF b = Interpolate(p1, p2, t);
		PointF c = Interpolate(p2, p3, t);
		PointF d = Interpolate(a, b, t);
		PointF e = Interpolate(b, c, t);
		result = Interpolate(d, e, t);
		return result;
	}

	/// <summary>
	/// Builds a full circle from eight 45-degree quadratic arcs elevated to cubics, starting at
	/// (centerX+radius, centerY) and passing through centerY-radius first. Each middle point is
	/// where the tangents at the arc's ends meet.
	/// </summary>
	public static ArrayList CreateCircleCurves(float radius, float centerX, float centerY)
	{
		ArrayList arrayList = new ArrayList();
		float[] aCoords = new float[6]
		{
			centerX + radius,
			centerY,
			radius + centerX,
			-0.41421357f * radius + centerY,
			0.70710677f * radius + centerX,
			-0.70710677f * radius + centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords));
		float[] aCoords2 = new float[6]
		{
			0.70710677f * radius + centerX,
			-0.70710677f * radius + centerY,
			0.41421357f * radius + centerX,
			0f - radius + centerY,
			centerX,
			0f - radius + centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords2));
		float[] aCoords3 = new float[6]
		{
			centerX,
			0f - radius + centerY,
			-0.41421357f * radius + centerX,
			0f - radius + centerY,
			-0.70710677f * radius + centerX,
			-0.70710677f * radius + centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords3));
		float[] aCoords4 = new float[6]
		{
			-0.70710677f * radius + centerX,
			-0.70710677f * radius + centerY,
			0f - radius + centerX,
			-0.41421357f * radius + centerY,
			0f - radius + centerX,
			centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords4));
		float[] aCoords5 = new float[6]
		{
			0f - radius + centerX,
			centerY,
			0f - radius + centerX,
			0.41421357f * radius + centerY,
			-0.70710677f * radius + centerX,
			0.70710677f * radius + centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords5));
		float[] aCoords6 = new float[6]
		{
			-0.70710677f * radius + centerX,
			0.70710677f * radius + centerY,
			-0.41421357f * radius + centerX,
			radius + centerY,
			centerX,
			radius + centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords6));
		float[] aCoords7 = new float[6]
		{
			centerX,
			radius + centerY,
			0.41421357f * radius + centerX,
			radius + centerY,
			0.70710677f * radius + centerX,
			0.70710677f * radius + centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords7));
		float[] aCoords8 = new float[6]
		{
			0.70710677f * radius + centerX,
			0.70710677f * radius + centerY,
			radius + centerX,
			0.41421357f * radius + centerY,
			radius + centerX,
			centerY
		};
		arrayList.Add(ElevateQuadratic(aCoords8));
		return arrayList;
	}

	/// <summary>
	/// Linear interpolation returning 0 for t outside [0,1]; both branches give from+(to-from)*t.
	/// </summary>
	internal static float Blend(float from, float to, float t)
	{
		if (t < 0f)
		{
			return 0f;
		}
		if (t > 1f)
		{
			return 0f;
		}
		if (from > to)
		{
			return to + (from - to) * (1f - t);
		}
		return from + (to - from) * t;
	}

	/// <summary>
	/// Splits a cubic at t by de Casteljau and returns either half as eight coordinates; a wrong
	/// length or t outside [0,1] gives eight zeros.
	/// </summary>
	public static float[] SplitCubic(float[] coords, float t, bool firstHalf)
	{
		if (coords.Length != 8)
		{
			return new float[8];
		}
		if (t < 0f || t > 1f)
		{
			return new float[8];
		}
		float x0 = coords[0];
		float y0 = coords[1];
		float x1 = coords[2];
		float y1 = coords[3];
		float x2 = coords[4];
		float y2 = coords[5];
		float x3 = coords[6];
		float y3 = coords[7];
		float x01 = Blend(x0, x1, t);
		// Arguments are swapped and 1-t is passed, which gives the same value as the x form.
		float y01 = Blend(y1, y0, 1f - t);
		float x12 = Blend(x1, x2, t);
		float y12 = Blend(y2, y1, 1f - t);
		float x012 = Blend(x01, x12, t);
		float y012 = Blend(y12, y01, 1f - t);
		float x23 = Blend(x2, x3, t);
		float y23 = Blend(y3, y2, 1f - t);
		float x123 = Blend(x12, x23, t);
		float y123 = Blend(y23, y12, 1f - t);
		float x0123 = Blend(x012, x123, t);
		float y0123 = Blend(y123, y012, 1f - t);
		if (firstHalf)
		{
			return new float[8] { x0, y0, x01, y01, x012, y012, x0123, y0123 };
		}
		return new float[8] { x0123, y0123, x123, y123, x23, y23, x3, y3 };
	}

	/// <summary>
	/// Treats the arguments as a bounding box's left, top, width and height and returns four cubics
	/// running left, top, right, bottom, back to left. Each control point is offset by the fixed
	/// factor times the matching half-axis. For 0,0,100,50 the first curve runs from (0,25) to
	/// (50,0).
	/// </summary>
	public static ArrayList CreateEllipseCurves(float A_0, float A_1, float A_2, float A_3)
	{
		float num = A_0 + A_2 / 2f;
		float num2 = A_1 + A_3 / 2f;
		float num3 = A_2 / 2f;
		float num4 = A_3 / 2f;
		float num5 = 0.5522848f;
		float num6 = num3 * num5;
		float num7 = num4 * num5;
		float num8 = num + num3;
		float num9 = num2 + num4;
		ArrayList arrayList = new ArrayList();
		float[] aCoords = new float[8]
		{
			num - num3,
			num2,
			num - num3,
			num2 - num7,
			num - num6,
			num2 - num4,
			num,
			num2 - num4
		};
		arrayList.Add(aCoords);
		float[] aCoords2 = new float[8]
		{
			num,
			num2 - num4,
			num + num6,
			num2 - num4,
			num8,
			num2 - num7,
			num8,
			num2
		};
		arrayList.Add(aCoords2);
		float[] aCoords3 = new float[8]
		{
			num8,
			num2,
			num8,
			num2 + num7,
			num + num6,
			num9,
			num,
			num9
		};
		arrayList.Add(aCoords3);
		float[] aCoords4 = new float[8]
		{
			num,
			num9,
			num - num6,
			num9,
			num - num3,
			num2 + num7,
			num - num3,
			num2
		};
		arrayList.Add(aCoords4);
		return arrayList;
	}

	/// <summary>
	/// Rotates by angle degrees about center using polar form. For point (2,0), center (1,0) and
	/// angle 90, the distance is 1 and the new angle 90 degrees, giving about (0,1).
	/// </summary>
	internal static PointF RotatePoint(PointF point, PointF center, float angle)
	{
		double num = point.X - center.X;
		double num2 = point.Y - center.Y;
		double num3 = Math.Atan2(num2, num) * 180.0 / 3.1415926535897931;
		double num4 = Math.Sqrt(Math.Pow(Convert.ToDouble(point.X - center.X), 2.0) + Math.Pow(Convert.ToDouble(point.Y - center.Y), 2.0));
		double value = num4 * Math.Cos((num3 + (double)angle) * 3.1415926535897931 / 180.0);
		double value2 = num4 * Math.Sin((num3 + (double)angle) * 3.1415926535897931 / 180.0);
		// Returned coordinates are offsets from center, because center is not added back.
		return new PointF((float)value, (float)value2);
	}
}
