/// <summary>
/// Numerical quadrature routines whose function f(x) comes from the abstract Integrand that a
/// subclass supplies. The trapezoid, Simpson, Romberg and rational-extrapolation methods share one
/// scheme: each pass halves the step over [lower, upper] and evaluates Integrand only at the new
/// midpoints, reusing the previous trapezoid value. Each pass stops once successive estimates
/// differ by less than tolerance. AdaptiveIntegral recurses through AdaptiveStep, which adds into a
/// one-element array. OscillatoryIntegral never calls Integrand and works from caller-supplied
/// endpoint derivatives, while the Laguerre and Hermite rules take one weighted sum at five fixed
/// nodes.
/// </summary>
internal abstract class NumericalIntegrator
{

	/*******
	* function to be integrated
	********/
	public abstract double Integrand(double x);

	public NumericalIntegrator()
	{
	}

	/*******
	* trapezoidal quadrature with successive interval halving
	********/
	public double TrapezoidRefinement(double lower, double upper, double tolerance)
	{
		double result;
		double fa;
		double fb;
		double h;
		double s;
		double aold;
		double y;
		double eps;
		int i;
		int n;
		
		result = 0.0;
		fa = Integrand(lower);
		fb = Integrand(upper);
		n = 1;
		h = upper - lower;
		aold = h * (fa + fb) / 2.0;
		// Starting eps above tolerance makes the loop run at least once.
		eps = tolerance + 1.0;
	
		while (eps >= tolerance)
		{
			s = 0.0;
			for (i = 0; i <= n - 1; i++)
			{
				y = lower + ((i) + 0.5) * h;
				s = s + Integrand(y);
			}
			// Averaging the old estimate with h times the midpoint sum gives the trapezoid rule on
			// 2n panels; for n=1 this is (h(fa+fb)/2 + h·f(lower+h/2))/2.
			result = (aold + h * s) / 2.0;
			eps = System.Math.Abs(aold - result);
			aold = result;
			// There is no pass limit: evaluations double each pass until two estimates agree
			// within tolerance.
			n = n + n;
			h /= 2.0;
		}
	
		return result;
	}

	/*******
	* composite Simpson quadrature
	********/
	public double AdaptiveSimpsonRefinement(double lower, double upper, double tolerance)
	{
		double simpson; /* Simpson formula */
		double sold;

		double h;
		double s;
		double saux;
		double aold;
		double y;
		double eps;
		int i;
		int n;
		
		simpson = 0.0;
		n = 1;
		h = upper - lower;
		aold = h * (Integrand(lower) + Integrand(upper)) / 2.0;
		sold = aold;
		eps = tolerance + 1.0;
	
		while (eps >= tolerance)
		{
			s = 0.0;
			for (i = 0; i <= n - 1; i++)
			{
				y = lower + ((i) + 0.5) * h;
				s = s + Integrand(y);
			}
			saux = (aold + h * s) / 2.0;
			// (4·T(2n) − T(n))/3 equals composite Simpson on 2n panels; the first comparison is
			// against the plain trapezoid held in sold.
			simpson = (4.0 * saux - aold) / 3.0;
			eps = System.Math.Abs(simpson - sold);
			aold = saux;
			sold = simpson;
			n = n + n;
			h /= 2.0;
		}
	
		return simpson;
	}

	/*******
	* adaptive quadrature by recursive bisection
	********/
	public double AdaptiveIntegral(double lower, double upper, double minStep, double tolerance)
	{
		double result;
	
		double s;
		double x;
		double xm;
		double sint;
		// Only index 0 is used, as a running total shared by every recursive AdaptiveStep call.
		double[] sval = new double[2];
		
		s = upper - lower;
		sval[0] = 0.0;
		x = Integrand(lower);
		xm = Integrand(upper);
		sint = s * (x + xm) / 2.0;
		AdaptiveStep(lower, upper, s, x, xm, sint, tolerance, minStep, sval);
		result = sval[0];
		return result;
	}

	private void AdaptiveStep(double left, double right, double width, double fLeft, double fRight, double estimate, double tolerance, double minStep, double[] sum)
	{
		double smean;
	
		double xmean;
		double fxmean;
		double sleft;
		double sright;
		double eps;
		
		xmean = left + width / 2.0;
		fxmean = Integrand(xmean);
		// width·(f+f)/4 is the trapezoid rule on a half of width width/2.
		sleft = width * (fLeft + fxmean) / 4.0;
		sright = width * (fxmean + fRight) / 4.0;
		eps = System.Math.Abs(estimate - (sleft + sright));
	
		// A half is split only while the halves disagree with the parent estimate and each half is
		// still at least minStep wide. Otherwise its two-half sum is accepted whatever the error,
		// so minStep bounds the recursion depth.
		if (eps >= tolerance && width / 2.0 >= minStep)
		{
			// Each half receives tolerance/1.4, so the demand tightens with depth.
			smean = tolerance / 1.4;
			AdaptiveStep(left, xmean, width / 2.0, fLeft, fxmean, sleft, smean, minStep, sum);
			AdaptiveStep(xmean, right, width / 2.0, fxmean, fRight, sright, smean, minStep, sum);
	    }
		else
		{
			sum[0] = sum[0] + (sleft + sright);
	    }
	}

	/*******
	* Romberg quadrature
	********/
	public double Romberg(double lower, double upper, double tolerance)
	{
		double result;
	
		double x;
		double h;
		double y;
		double z;
		double eps;
		double p;
		double[] t;
		int c;
		int m;
		int n;
		int i;
	
		result = 0.0;
		// t holds the previous Romberg row; 14 slots cover the cap of 13 passes.
		t = new double[14];
		h = upper - lower;
		t[0] = h * (Integrand(lower) + Integrand(upper)) / 2.0;
		m = 1;
		n = 1;
		eps = tolerance + 1.0;
		
		while (eps >= tolerance && m <= 13)
		{
			x = 0.0;
			for (i = 0; i <= n - 1; i++)
			{
				y = lower + ((i) + 0.5) * h;
				x = x + Integrand(y);
			}
	
			z = (t[0] + h * x) / 2.0;
			p = 1.0;
			c = 1;
	
			while (c <= m)
			{
				p = 4.0 * p;
				// With p = 4^c, (p·z − older)/(p − 1) removes the next error term, and t[c-1] is
				// overwritten with z after use so t becomes the new row. On the first pass, result
				// = (4·T2 − T1)/3.
				result = (p * z - t[c - 1]) / (p - 1.0);
				t[(c) - 1] = z;
				z = result;
				c = c + 1;
			}
			// t[m-1] now holds the value one extrapolation order lower than result.
			eps = System.Math.Abs(result - t[m - 1]);
			m = m + 1;
			t[m - 1] = result;
			n = n + n;
			h /= 2.0;
		}
		return result;
	}

	/*******
	* trapezoidal quadrature with rational extrapolation
	********/
	public double EpsilonExtrapolation(double lower, double upper, double tolerance)
	{
		double result;
	
		double f1;
		double u;
		double h;
		double x;
		double y;
		double z;
		double d;
		double eps;
		double[] t0;
		double[] tp;
		int c;
		int m;
		int n;
		int i;
		int ip;
	
		result = 0.0;
		t0 = new double[10];
		tp = new double[10];
		m = 1;
		n = 1;
		h = upper - lower;
		// t0 holds the step sizes h, h/2, h/4…, and tp holds continued-fraction coefficients built
		// from the trapezoid values at those steps.
		t0[0] = h;
		f1 = h * (Integrand(lower) + Integrand(upper)) / 2.0;
		u = f1;
		tp[0] = u;
		eps = 1.0 + tolerance;
		
		// At most nine passes run, filling up to index 9 of both arrays.
		while (eps >= tolerance && m <= 9)
		{
			x = 0.0;
			for (i = 0; i <= n - 1; i++)
			{
				y = lower + ((i) + 0.5) * h;
				x = x + Integrand(y);
			}
	
			z = (f1 + h * x) / 2.0;
			m = m + 1;
			t0[(m) - 1] = t0[(m) - 1 - 1] / 2.0;
			result = z;
			c = 0;
			ip = 2;
			// Each coefficient is a reciprocal difference, (t0[m-1] − t0[ip-2]) / (previous −
			// tp[ip-2]).
			while (c == 0 && ip <= m)
			{
				d = result - tp[(ip) - 1 - 1];
				// If adding d to 1 changes nothing, d is treated as zero. 1e35 is then stored so
				// that this coefficient's term t0/1e35 nearly vanishes.
				if (System.Math.Abs(d) + 1.0 != 1.0)
				{
					result = (t0[(m) - 1] - t0[(ip) - 1 - 1]) / d;
				}
				else
				{
					c = 1;
				}
				ip = ip + 1;
			}
			if (c != 0)
			{
				tp[(m) - 1] = 1e+35;
			}
			else
			{
				tp[(m) - 1] = result;
			}
			result = tp[(m) - 1];
			// Evaluates the continued fraction at step size zero, from the innermost term outward.
			for (ip = m; ip >= 2; ip--)
			{
				result = tp[(ip) - 1 - 1] - t0[(ip) - 1 - 1] / result;
			}
			eps = System.Math.Abs(result - u);
			u = result;
			f1 = z;
			h /= 2.0;
			n = n + n;
		}
		return result;
	}

	/*******
	* integrals of f(x)*cos(kx) and f(x)*sin(kx) from end point derivatives
	********/
	public double OscillatoryIntegral(double lower, double upper, int frequency, int termCount, double[] lowerDerivatives, double[] upperDerivatives, double[] result)
	{

		double[] s;
		double[] u;
		double[] t;
		double[] v;
		double f0;
		double g0;
		double f1;
		double g1;
		int k;
		int l;
		int i;
	
		s = new double[4];
		u = new double[4];
		t = new double[4];
		v = new double[4];
		// The arrays cycle the sin/cos factors every four derivatives: s and u for the cosine
		// integral, t and v for the sine integral.
		f0 = System.Math.Sin(frequency * lower);
		g0 = System.Math.Sin(frequency * upper);
		f1 = System.Math.Cos(frequency * lower);
		g1 = System.Math.Cos(frequency * upper);
		s[0] = f0;
		s[1] = f1;
		s[2] = -f0;
		s[3] = -f1;
		u[0] = g0;
		u[1] = g1;
		u[2] = -g0;
		u[3] = -g1;
		t[0] = f1;
		t[1] = -f0;
		t[2] = -f1;
		t[3] = f0;
		v[0] = g1;
		v[1] = -g0;
		v[2] = -g1;
		v[3] = g0;
		result[0] = 0.0;
		result[1] = 0.0;
	
		k = 1;
		// Index l holds the l-th derivative (0 is f itself), divided by frequency^(l+1); for l=0,
		// result[0] gains (f(b)sin(kb) − f(a)sin(ka))/k. frequency must be nonzero, and the arrays
		// need termCount entries, result two.
		for (l = 0; l <= termCount - 1; l++)
		{
			i = l % 4;
			k = k * frequency;
			result[0] = result[0] + (upperDerivatives[l] * u[i] - lowerDerivatives[l] * s[i]) / ((k) * 1.0);
			result[1] = result[1] + (upperDerivatives[l] * v[i] - lowerDerivatives[l] * t[i]) / ((k) * 1.0);
		}
		// After the sign flip, result[1] is the sine integral; the cosine integral is returned and
		// also left in result[0].
		result[1] = -result[1];
		return result[0];
	}

	/*******
	* composite Gauss-Legendre quadrature (5 nodes) with increasing panel count
	********/
	public double GaussLegendreAdaptive(double lower, double upper, double tolerance)
	{
		double s;
		double h;
		double hmin;
		double sold;
		double eps;
		double xl;
		double xr;
		double y;
		double sum;
		double[] sroot;
		double[] weight;
		int c;
		int j;
		int n;
		
		s = 0.0;
		sroot = new double[]{-0.9061798459, -0.5384693101, 0.0, 0.5384693101, 0.9061798459};
		weight = new double[]{0.2369268851, 0.4786286705, 0.5688888889, 0.4786286705, 0.2369268851};
		n = 1;
		h = upper - lower;
		hmin = System.Math.Abs(0.001 * h);
		// A huge sold keeps the first pass from passing the test.
		sold = 1e+35;
		eps = tolerance + 1.0;
	
		while (eps >= tolerance && System.Math.Abs(h) > hmin)
		{
			s = 0.0;
			for (j = 1; j <= n; j++)
			{
				xl = lower + ((j) - 1.0) * h;
				xr = lower + (j) * h;
				sum = 0.0;
				for (c = 0; c <= 4; c++)
				{
					// Maps each node from [-1,1] onto the panel [xl, xr].
					y = ((xr - xl) * sroot[c] + (xr + xl)) / 2.0;
					sum = sum + Integrand(y) * weight[c];
				}
				s = s + sum;
			}
			// All panels share width h, so the h/2 scale is applied once.
			s = s * h / 2.0;
			// Relative change; the added 1 keeps it defined when s is near zero.
			eps = System.Math.Abs(s - sold) / (1.0 + System.Math.Abs(s));
			sold = s;
			// The panel count grows by one per pass, ending once h is no longer above 0.1% of the
			// full width.
			n = n + 1;
			h = (upper - lower) / (n);
		}
	
		return s;
	}

	/*******
	* Gauss-Laguerre quadrature (5 nodes) over [0, infinity)
	********/
	public double GaussLaguerreIntegral()
	{
		double result;
		double x;
		int a;
		double[] nodes, weights;
		
		nodes = new double[]
		{
			0.2635599, 1.4134029, 3.596426, 7.0858099,
			12.6408
		};
		weights = new double[]
		{
			0.6790941054, 1.638487956, 2.769426772, 4.315944,
			7.10489623
		};
		// No interval or tolerance is used: there is one weighted sum at five fixed nodes and no
		// convergence check.
		result = 0.0;
		for (a = 0; a <= 4; a++)
		{
			x = nodes[a];
			result += weights[a] * Integrand(x);
		}
		return result;
	}

	/*******
	* Gauss-Hermite quadrature (5 nodes) over (-infinity, infinity)
	********/
	public double GaussHermiteIntegral()
	{
		double result;
		double x;
		int a;
		double[] nodes, weights;

		nodes = new double[]
		{
			-2.020182, -0.9585719, 0.0, 0.9585719,
			2.020182
		};
		weights = new double[]
		{
			1.181469599, 0.9865791417, 0.9453089237, 0.9865791417,
			1.181469599
		};
		// Nodes are symmetric about zero with matching weights, so the rule is summed exactly as
		// for Laguerre.
		result = 0.0;
		for (a = 0; a <= 4; a++)
		{
			x = nodes[a];
			result += weights[a] * Integrand(x);
		}
		return result;
	}
}
