/*
 * Finds the real roots of polynomials up to degree four in closed form. Each constructor takes
 * coefficients from the highest power down and stores them reversed, so index i holds the
 * coefficient of x^i. FindRoots finds the true degree by dropping near-zero leading terms, then
 * uses the linear formula or the quadratic, Cardano cubic or Ferrari quartic solver; the quartic
 * builds a second finder for its resolvent cubic. Roots come back unsorted, repeats may appear,
 * and complex roots are dropped.
 */
using System;
using System.Collections;
using WelriTec;

internal class PolynomialRootFinder
{
	/// <summary>
	/// Values within this of zero are treated as zero, both for leading coefficients and for
	/// discriminants and intermediate terms.
	/// </summary>
	internal const float Epsilon = 1e-06f;
	internal const float DefaultScale = 6f;
	private readonly double[] coefficients;

	internal PolynomialRootFinder(double a, double b, double c)
	{
		this.coefficients = new double[]
		{
			c,
			b,
			a
		};
	}

	internal PolynomialRootFinder(double a, double b, double c, double d)
	{
		this.coefficients = new double[]
		{
			d,
			c,
			b,
			a
		};
	}

	internal PolynomialRootFinder(double a, double b, double c, double d, double e)
	{
		this.coefficients = new double[]
		{
			e,
			d,
			c,
			b,
			a
		};
	}

	internal double[] FindRoots()
	{
		int num = 16;
		switch (this.FindLeadingIndex())
		{
		// Degree zero, including the all-zero polynomial, yields no roots.
		case 0:
			return new double[0];
		case 1:
			return new double[]
			{
				-1.0 * this.coefficients[0] / this.coefficients[1]
			};
		case 2:
			return this.SolveQuadratic();
		case 3:
			return this.SolveCubic();
		case 4:
			return this.SolveQuartic();
		}
		throw new NotSupportedException(BookmarkStart.b(null, num));
	}

	/// <summary>
	/// Scans from the highest power down and returns the first index whose coefficient is at least
	/// Epsilon in size; each smaller coefficient passed on the way is overwritten with exact zero,
	/// so this call changes the stored coefficients.
	/// </summary>
	internal int FindLeadingIndex()
	{
		for (int index = this.coefficients.Length - 1; index > -1; index--)
		{
			if (!(Math.Abs(this.coefficients[index]) < Epsilon))
			{
				return index;
			}
			this.coefficients[index] = 0.0;
		}
		return 0;
	}

	/// <summary>
	/// Divides by the leading coefficient to get x^2 + bx + c; for x^2 - 3x + 2 the discriminant is
	/// 9 - 8 = 1 and the roots are 0.5*(3+1) = 2 and 0.5*(3-1) = 1. A negative discriminant gives
	/// an empty array.
	/// </summary>
	private double[] SolveQuadratic()
	{
		double[] roots = new double[0];
		double leading = this.coefficients[2];
		double b = this.coefficients[1] / leading;
		double c = this.coefficients[0] / leading;
		double discriminant = b * b - 4.0 * c;
		if (discriminant > 0.0)
		{
			double root = Math.Sqrt(discriminant);
			return new double[]
			{
				0.5 * (-b + root),
				0.5 * (-b - root)
			};
		}
		if (discriminant == 0.0)
		{
			return new double[]
			{
				0.5 * -b
			};
		}
		return roots;
	}

	private double[] SolveCubic()
	{
		double leading = this.coefficients[3];
		double b = this.coefficients[2] / leading;
		double c = this.coefficients[1] / leading;
		double d = this.coefficients[0] / leading;
		// Substituting x = t - b/3 turns the monic cubic into t^3 + pt + q, whose discriminant
		// picks the case.
		double p = (3.0 * c - b * b) / 3.0;
		double q = (2.0 * b * b * b - 9.0 * c * b + 27.0 * d) / 27.0;
		double shift = b / 3.0;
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
			double sum;
			// Math.Pow returns NaN for a negative base with a fractional exponent, so the cube
			// root is taken of the magnitude and the sign restored.
			if (u >= 0.0)
			{
				sum = Math.Pow(u, 0.33333333333333331);
			}
			else
			{
				sum = -Math.Pow(-u, 0.33333333333333331);
			}
			double v = -halfQ - root;
			if (v >= 0.0)
			{
				sum += Math.Pow(v, 0.33333333333333331);
			}
			else
			{
				sum -= Math.Pow(-v, 0.33333333333333331);
			}
			return new double[]
			{
				sum - shift
			};
		}
		// Three real roots by the trigonometric form: for x^3 - 6x^2 + 11x - 6, p = -1, q = 0 and
		// shift = -2, giving radius 0.577 and angle pi/6, so the roots come out as 3, 1 and 2.
		if (discriminant < 0.0)
		{
			double radius = Math.Sqrt(-p / 3.0);
			double angle = Math.Atan2(Math.Sqrt(-discriminant), -halfQ) / 3.0;
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			double sqrt3 = Math.Sqrt(3.0);
			return new double[]
			{
				2.0 * radius * cos - shift,
				-radius * (cos + sqrt3 * sin) - shift,
				-radius * (cos - sqrt3 * sin) - shift
			};
		}
		// Zero discriminant gives the single root 2*cubeRoot and the double root -cubeRoot, each
		// shifted back; when p and q are both zero the two values are equal.
		double cubeRoot;
		if (halfQ >= 0.0)
		{
			cubeRoot = -Math.Pow(halfQ, 0.33333333333333331);
		}
		else
		{
			cubeRoot = Math.Pow(-halfQ, 0.33333333333333331);
		}
		return new double[]
		{
			2.0 * cubeRoot - shift,
			-cubeRoot - shift
		};
	}

	private double[] SolveQuartic()
	{
		double leading = this.coefficients[4];
		double b = this.coefficients[3] / leading;
		double c = this.coefficients[2] / leading;
		double d = this.coefficients[1] / leading;
		double e = this.coefficients[0] / leading;
		// Solves the resolvent cubic and keeps its first root y; remainder is R^2 = b^2/4 - c + y
		// in Ferrari's method.
		double[] resolvent = new PolynomialRootFinder(1.0, -1.0 * c, b * d - 4.0 * e, -1.0 * b * b * e + 4.0 * c * e - d * d).SolveCubic();
		double y = resolvent[0];
		double remainder = b * b / 4.0 - c + y;
		if (Math.Abs(remainder) <= Epsilon)
		{
			remainder = 0.0;
		}
		if (remainder > 0.0)
		{
			return RootsForPositiveRemainder(b, c, d, remainder);
		}
		if (remainder < 0.0)
		{
			return new double[0];
		}
		return RootsForZeroRemainder(b, c, e, y);
	}

	private static double[] RootsForZeroRemainder(double b, double c, double e, double y)
	{
		double[] roots = new double[0];
		double delta = y * y - 4.0 * e;
		// delta is y^2 - 4e; values just below zero, down to -Epsilon, are clamped to zero rather
		// than rejected.
		if (!(delta >= -Epsilon))
		{
			return roots;
		}
		if (delta < 0.0)
		{
			delta = 0.0;
		}
		delta = 2.0 * Math.Sqrt(delta);
		double t = 3.0 * b * b / 4.0 - 2.0 * c;
		// Each of t + 2*sqrt(delta) and t - 2*sqrt(delta) that reaches Epsilon adds a root pair,
		// so the array is sized to 0, 2 or 4 before filling.
		int count = (t + delta >= Epsilon) ? 2 : 0;
		count += (t - delta >= Epsilon) ? 2 : 0;
		roots = new double[count];
		int index = 0;
		if (t + delta >= Epsilon)
		{
			double root = Math.Sqrt(t + delta);
			roots[index++] = -b / 4.0 + root / 2.0;
			roots[index++] = -b / 4.0 - root / 2.0;
		}
		if (t - delta >= Epsilon)
		{
			double root = Math.Sqrt(t - delta);
			roots[index++] = -b / 4.0 + root / 2.0;
			roots[index++] = -b / 4.0 - root / 2.0;
		}
		return roots;
	}

	private static double[] RootsForPositiveRemainder(double b, double c, double d, double remainder)
	{
		double root = Math.Sqrt(remainder);
		double t = 3.0 * b * b / 4.0 - root * root - 2.0 * c;
		// R exceeds sqrt(Epsilon) here, so dividing by 4R is defined; plus and minus are the two
		// radicands, each giving a root pair when non-negative.
		double u = (4.0 * b * c - 8.0 * d - b * b * b) / (4.0 * root);
		double plus = t + u;
		double minus = t - u;
		if (Math.Abs(plus) <= Epsilon)
		{
			plus = 0.0;
		}
		if (Math.Abs(minus) <= Epsilon)
		{
			minus = 0.0;
		}
		int count = (plus >= 0.0) ? 2 : 0;
		count += (minus >= 0.0) ? 2 : 0;
		double[] roots = new double[count];
		int index = 0;
		if (plus >= 0.0)
		{
			double s = Math.Sqrt(plus);
			roots[index++] = -b / 4.0 + (root + s) / 2.0;
			roots[index++] = -b / 4.0 + (root - s) / 2.0;
		}
		if (minus >= 0.0)
		{
			double s = Math.Sqrt(minus);
			roots[index++] = -b / 4.0 + (-root - s) / 2.0;
			roots[index++] = -b / 4.0 + (s - root) / 2.0;
		}
		return roots;
	}

	private static void AddRootPair(double b, double root, ArrayList roots)
	{
		roots.Add(-b / 4.0 + root / 2.0);
		roots.Add(-b / 4.0 - root / 2.0);
	}

	private static void AddRootPair(double b, double root, double s, bool positive, ArrayList roots)
	{
		roots.Add(-b / 4.0 + (positive ? (root + s) : (-root - s)) / 2.0);
		roots.Add(-b / 4.0 + (positive ? (root - s) : (s - root)) / 2.0);
	}
}
