/*
 * Finds the real roots of a polynomial of degree up to four with closed-form formulas. SolveRoots
 * trims near-zero leading coefficients to get the true degree. It then uses division, the
 * quadratic formula, Cardano's method with a trigonometric branch, or Ferrari's method, which
 * reuses SolveCubic on a resolvent cubic. Complex roots are dropped, and results are unsorted.
 */
using System;
using WelriTec.Collections;

internal class PolynomialSolver
{
	internal const float Epsilon = 1E-06f;

	internal const float DefaultScale = 6f;

	private readonly double[] coefficients;

	/// <summary>
	/// The coefficients are stored reversed, so index i holds the coefficient of x^i, and the other
	/// constructors do the same.
	/// </summary>
	internal PolynomialSolver(double a, double b, double c)
	{
		coefficients = new double[3]
		{
			c,
			b,
			a
		};
	}

	internal PolynomialSolver(double a, double b, double c, double d)
	{
		coefficients = new double[4]
		{
			d,
			c,
			b,
			a
		};
	}

	internal PolynomialSolver(double a, double b, double c, double d, double e)
	{
		coefficients = new double[5]
		{
			e,
			d,
			c,
			b,
			a
		};
	}

	internal double[] SolveRoots()
	{
		int num = 12;
		// A zero polynomial and a nonzero constant both give degree 0 and an empty result.
		switch (TrimLeadingZeros())
		{
		case 0:
			return new double[0];
		case 1:
			// For 2x - 4, stored as {-4, 2, 0}, the root is -(-4)/2 = 2.
			return new double[1]
			{
				-1.0 * coefficients[0] / coefficients[1]
			};
		case 2:
			return SolveQuadratic();
		case 3:
			return SolveCubic();
		case 4:
			return SolveQuartic();
		}
		throw new NotSupportedException(ColumnCollection.b("", num));
	}

	/// <summary>
	/// Scanning down from the highest power, every leading coefficient below Epsilon in magnitude
	/// is set to exactly zero, and the index of the first coefficient kept is returned.
	/// </summary>
	internal int TrimLeadingZeros()
	{
		for (int i = coefficients.Length - 1; i > -1; i--)
		{
			if (!(Math.Abs(coefficients[i]) < Epsilon))
			{
				return i;
			}
			coefficients[i] = 0.0;
		}
		return 0;
	}

	private double[] SolveQuadratic()
	{
		double[] result = new double[0];
		double leading = coefficients[2];
		// Dividing by the leading coefficient gives the monic form x^2 + bx + c. For x^2 - 3x + 2
		// the discriminant is 1 and the roots are 2 and 1. Only an exactly zero discriminant gives
		// a single root.
		double b = coefficients[1] / leading;
		double c = coefficients[0] / leading;
		double discriminant = b * b - 4.0 * c;
		if (discriminant > 0.0)
		{
			double root = Math.Sqrt(discriminant);
			result = new double[2]
			{
				0.5 * (-b + root),
				0.5 * (-b - root)
			};
		}
		else if (discriminant == 0.0)
		{
			result = new double[1]
			{
				0.5 * -b
			};
		}
		return result;
	}

	private double[] SolveCubic()
	{
		double[] result = new double[0];
		double leading = coefficients[3];
		double a2 = coefficients[2] / leading;
		double a1 = coefficients[1] / leading;
		double a0 = coefficients[0] / leading;
		// The substitution x = t - shift gives t^3 + pt + q. For x^3 - 6x^2 + 11x - 6 this yields
		// p = -1, q = 0 and shift = -2.
		double p = (3.0 * a1 - a2 * a2) / 3.0;
		double q = (2.0 * a2 * a2 * a2 - 9.0 * a1 * a2 + 27.0 * a0) / 27.0;
		double shift = a2 / 3.0;
		double discriminant = q * q / 4.0 + p * p * p / 27.0;
		double halfQ = q / 2.0;
		if (Math.Abs(discriminant) <= Epsilon)
		{
			discriminant = 0.0;
		}
		if (discriminant > 0.0)
		{
			double root = Math.Sqrt(discriminant);
			double u = -halfQ + root;
			// Math.Pow yields NaN for a negative base with a fractional exponent, so a negative
			// value takes the negated cube root of its magnitude.
			double sum = (u >= 0.0) ? Math.Pow(u, 0.3333333333333333) : (-Math.Pow(-u, 0.3333333333333333));
			double v = -halfQ - root;
			if (v >= 0.0)
			{
				sum += Math.Pow(v, 0.3333333333333333);
			}
			else
			{
				sum -= Math.Pow(-v, 0.3333333333333333);
			}
			result = new double[1]
			{
				sum - shift
			};
		}
		else if (discriminant < 0.0)
		{
			// For the example above, radius = sqrt(1/3) and angle = pi/6, which give the roots 3,
			// 1 and 2.
			double radius = Math.Sqrt(-p / 3.0);
			double angle = Math.Atan2(Math.Sqrt(-discriminant), -halfQ) / 3.0;
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			double sqrt3 = Math.Sqrt(3.0);
			result = new double[3]
			{
				2.0 * radius * cos - shift,
				-radius * (cos + sqrt3 * sin) - shift,
				-radius * (cos - sqrt3 * sin) - shift
			};
		}
		else
		{
			// For x^3 - 3x + 2, halfQ = 1 gives cubeRoot = -1, so the roots are -2 and the
			// repeated 1.
			double cubeRoot = (halfQ >= 0.0) ? (-Math.Pow(halfQ, 0.3333333333333333)) : Math.Pow(-halfQ, 0.3333333333333333);
			result = new double[2]
			{
				2.0 * cubeRoot - shift,
				-cubeRoot - shift
			};
		}
		return result;
	}

	private double[] SolveQuartic()
	{
		double[] result = new double[0];
		double leading = coefficients[4];
		double a3 = coefficients[3] / leading;
		double a2 = coefficients[2] / leading;
		double a1 = coefficients[1] / leading;
		double a0 = coefficients[0] / leading;
		// SolveCubic always returns at least one root, so index 0 exists. For x^4 - 5x^2 + 4 the
		// resolvent's roots are 4, -4 and -5, and 4 comes first.
		double y = new PolynomialSolver(1.0, -1.0 * a2, a3 * a1 - 4.0 * a0, -1.0 * a3 * a3 * a0 + 4.0 * a2 * a0 - a1 * a1).SolveCubic()[0];
		double r = a3 * a3 / 4.0 - a2 + y;
		if (Math.Abs(r) <= Epsilon)
		{
			r = 0.0;
		}
		if (r > 0.0)
		{
			result = SolveQuarticGeneral(a3, a2, a1, r);
		}
		else if (!(r < 0.0))
		{
			result = SolveQuarticDegenerate(a3, a2, a0, y);
		}
		return result;
	}

	private static double[] SolveQuarticDegenerate(double a3, double a2, double a0, double y)
	{
		double[] result = new double[0];
		double discriminant = y * y - 4.0 * a0;
		// A discriminant just below zero is clamped to zero. Each factor must reach Epsilon, not
		// merely zero, to add its two roots, and the array is sized from that count first.
		if (discriminant >= -Epsilon)
		{
			if (discriminant < 0.0)
			{
				discriminant = 0.0;
			}
			double offset = 2.0 * Math.Sqrt(discriminant);
			double basis = 3.0 * a3 * a3 / 4.0 - 2.0 * a2;
			int count = (basis + offset >= Epsilon) ? 2 : 0;
			count += (basis - offset >= Epsilon) ? 2 : 0;
			result = new double[count];
			int index = 0;
			if (basis + offset >= Epsilon)
			{
				double root = Math.Sqrt(basis + offset);
				result[index++] = -a3 / 4.0 + root / 2.0;
				result[index++] = -a3 / 4.0 - root / 2.0;
			}
			if (basis - offset >= Epsilon)
			{
				double root = Math.Sqrt(basis - offset);
				result[index++] = -a3 / 4.0 + root / 2.0;
				result[index++] = -a3 / 4.0 - root / 2.0;
			}
		}
		return result;
	}

	private static double[] SolveQuarticGeneral(double a3, double a2, double a1, double rSquared)
	{
		double r = Math.Sqrt(rSquared);
		// For the example, r = 3, basis = 1 and term = 0, so both factors are 1 and give the roots
		// 2, 1, -2 and -1. A zero factor still adds two equal roots.
		double basis = 3.0 * a3 * a3 / 4.0 - r * r - 2.0 * a2;
		double term = (4.0 * a3 * a2 - 8.0 * a1 - a3 * a3 * a3) / (4.0 * r);
		double first = basis + term;
		double second = basis - term;
		if (Math.Abs(first) <= Epsilon)
		{
			first = 0.0;
		}
		if (Math.Abs(second) <= Epsilon)
		{
			second = 0.0;
		}
		int count = ((first >= 0.0) ? 2 : 0) + ((second >= 0.0) ? 2 : 0);
		double[] result = new double[count];
		int index = 0;
		if (first >= 0.0)
		{
			double root = Math.Sqrt(first);
			result[index++] = -a3 / 4.0 + (r + root) / 2.0;
			result[index++] = -a3 / 4.0 + (r - root) / 2.0;
		}
		if (second >= 0.0)
		{
			double root = Math.Sqrt(second);
			result[index++] = -a3 / 4.0 + (-r - root) / 2.0;
			result[index++] = -a3 / 4.0 + (root - r) / 2.0;
		}
		return result;
	}
}
