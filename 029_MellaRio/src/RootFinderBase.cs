/*
 * Numerical solvers for equations in one variable, all driven by virtual evaluation hooks that a
 * subclass overrides; the base hooks return 0 or do nothing. The scanning methods walk an interval
 * in fixed steps and bisect sign changes to fill a roots array that the caller supplies.
 * TryFindRoots then refines those coarse roots with the secant method. The other solvers work from
 * a single starting value: Newton steps from a value and derivative pair, bisection toward a
 * target level, accelerated fixed-point iteration, and continued-fraction interpolation.
 */
using System;

internal abstract class RootFinderBase
{
	internal double cachedValue;

	protected virtual double Evaluate(double x) {
		return 0.0;
	}

	protected virtual double Evaluate(double[] x) {
		return 0.0;
	}

	/// <summary>
	/// Expected to write the function value into result[0] and its derivative into result[1], which
	/// is how TryMinimize reads them.
	/// </summary>
	protected virtual void EvaluateWithDerivative(double x, double[] result) {
	}

	protected virtual double Evaluate(double x, double y) {
		return 0.0;
	}

	protected virtual double Evaluate(double[] x, double[] y) {
		return 0.0;
	}

	protected virtual void Apply(double[] x, double[] y) {
	}

	/// <summary>
	/// Walks from start toward end in increments of step and returns how many roots it wrote; roots
	/// needs room for maxRoots entries. A sample smaller than tolerance in magnitude counts as a
	/// root. A sign change between neighbouring samples is bisected until the bracket is narrower
	/// than tolerance, and its midpoint is recorded. After each root the scan resumes half a step
	/// past it, so the same root is not counted twice.
	/// </summary>
	public int FindRootBrackets(int maxRoots, double[] roots, double start, double end, double step, double tolerance) {
		int count = 0;
		double left = start;
		double leftValue = Evaluate(left);
		// The half-step slack keeps a last grid point that rounding pushed slightly past end.
		while (left <= end + step / 2.0 && count != maxRoots) {
			if (Math.Abs(leftValue) < tolerance) {
				count++;
				roots[count - 1] = left;
				left += step / 2.0;
				leftValue = Evaluate(left);
				continue;
			}
			double right = left + step;
			double rightValue = Evaluate(right);
			if (Math.Abs(rightValue) < tolerance) {
				count++;
				roots[count - 1] = right;
				left = right + step / 2.0;
				leftValue = Evaluate(left);
				continue;
			}
			// Equal signs mean no crossing is bracketed, so the right sample becomes the next left
			// one without another evaluation.
			if (leftValue * rightValue > 0.0) {
				leftValue = rightValue;
				left = right;
				continue;
			}
			bool found = false;
			while (!found) {
				if (Math.Abs(right - left) < tolerance) {
					count++;
					roots[count - 1] = (right + left) / 2.0;
					left = right + step / 2.0;
					leftValue = Evaluate(left);
					found = true;
				}
				else {
					double middle = (right + left) / 2.0;
					double middleValue = Evaluate(middle);
					if (Math.Abs(middleValue) < tolerance) {
						roots[count] = middle;
						count++;
						left = middle + step / 2.0;
						leftValue = Evaluate(left);
						found = true;
					}
					else if (leftValue * middleValue < 0.0) {
						right = middle;
						rightValue = middleValue;
					}
					else {
						left = middle;
						leftValue = middleValue;
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Newton iteration on the pair from EvaluateWithDerivative. It stops when both the step length
	/// and the residual fall below tolerance, or when maxIterations runs out, and it leaves the
	/// last iterate in x and returns true in every case.
	/// </summary>
	public bool TryMinimize(ref double x, int maxIterations, double tolerance) {
		double next = 0.0;
		double[] values = new double[2];
		int remaining = maxIterations;
		double current = x;
		EvaluateWithDerivative(current, values);
		double error = tolerance + 1.0;
		while (error >= tolerance && remaining != 0) {
			// A zero derivative becomes the largest double, so the step shrinks to almost nothing
			// instead of dividing by zero.
			if (values[1] == 0.0) {
				values[1] = double.MaxValue;
			}
			next = current - values[0] / values[1];
			// Iterates stay positive: a step to zero or below restarts at 0.1.
			if (next <= 0.0) {
				next = 0.1;
			}
			EvaluateWithDerivative(next, values);
			error = Math.Abs(next - current);
			double residual = Math.Abs(values[0]);
			if (residual > error) {
				error = residual;
			}
			current = next;
			remaining--;
		}
		x = next;
		return true;
	}

	/// <summary>
	/// Treats Evaluate as decreasing. The window slides up while both ends are above target and
	/// down while both are below, with low never under 0. It then bisects until the window is
	/// narrower than 1e-11 of its starting width; for low 0 and high 2 that is 2e-11. All phases
	/// share the 300-step cap, and reaching it returns false.
	/// </summary>
	public bool TrySolveByBisection(ref double x, double target, double low, double high) {
		double width = high - low;
		double relativeTolerance = 1e-11;
		int maxSteps = 300;
		int steps = 0;
		while (Evaluate(low) > target && Evaluate(high) > target && steps < maxSteps) {
			low = high;
			high += width;
			steps++;
		}
		while (Evaluate(low) < target && Evaluate(high) < target && steps < maxSteps) {
			high = low;
			low -= width;
			steps++;
			if (low < 0.0) {
				low = 0.0;
			}
		}
		while (Math.Abs(low - high) > width * relativeTolerance && steps < maxSteps) {
			x = (low + high) / 2.0;
			if (Evaluate(x) > target) {
				low = x;
			}
			else {
				high = x;
			}
			steps++;
		}
		return steps != maxSteps;
	}

	/// <summary>
	/// Aitken-accelerated iteration of x = Evaluate(x). From x0 it takes x1 = g(x0) and x2 = g(x1),
	/// accepting x2 when x1 and x2 differ by less than tolerance, otherwise jumping to x2 - (x2 -
	/// x1)^2 / (x2 - 2*x1 + x0).
	/// </summary>
	public bool TrySolveFixedPoint(ref double x, int maxIterations, double tolerance) {
		int iterations = 0;
		double estimate = x;
		bool converged = false;
		while (!converged && iterations != maxIterations) {
			iterations++;
			double first = Evaluate(estimate);
			double second = Evaluate(first);
			if (Math.Abs(first - second) < tolerance) {
				estimate = second;
				converged = true;
			}
			else {
				estimate = second - (second - first) * (second - first) / (second - 2.0 * first + estimate);
			}
		}
		x = estimate;
		return converged;
	}

	/// <summary>
	/// Seeks a zero of Evaluate over up to 10 rounds of up to 8 samples each. The first three
	/// samples sit at start, start+0.1 and start+0.2, and each later one is the previous
	/// prediction. Every sample extends a table of difference quotients, and the prediction
	/// evaluates that table as a continued fraction plus nodes[0]. A round that ends without
	/// success restarts from its last prediction.
	/// </summary>
	public bool TrySolveByInterpolation(ref double x, double tolerance) {
		int lastRound = 0;
		bool converged = false;
		double[] nodes = new double[10];
		double[] values = new double[10];
		int rounds = 10;
		double infinity = 1e+35;
		double start = x;
		double estimate = 0.0;
		while (rounds != 0) {
			rounds--;
			int index = 0;
			lastRound = rounds;
			while (index <= 7) {
				double point;
				if (index > 2) {
					point = estimate;
				}
				else {
					point = start + 0.1 * index;
				}
				values[index] = Evaluate(point);
				estimate = point;
				if (index == 0) {
					nodes[0] = point;
				}
				else {
					bool degenerate = false;
					int k = 0;
					while (!degenerate && k <= index - 1) {
						// A difference too small to change 1.0 when added to it marks the entry as
						// degenerate, and 1e+35 is stored in its place.
						if (Math.Abs(estimate - nodes[k]) + 1.0 == 1.0) {
							degenerate = true;
						}
						else {
							estimate = (values[index] - values[k]) / (estimate - nodes[k]);
						}
						k++;
					}
					nodes[index] = estimate;
					if (degenerate) {
						nodes[index] = infinity;
					}
					estimate = 0.0;
					for (k = index - 1; k >= 0; k--) {
						if (Math.Abs(nodes[k + 1] + estimate) + 1.0 == 1.0) {
							estimate = infinity;
						}
						else {
							estimate = -values[k] / (nodes[k + 1] + estimate);
						}
					}
					estimate += nodes[0];
				}
				if (Math.Abs(values[index]) >= tolerance) {
					index++;
				}
				else {
					index = 10;
					rounds = 0;
					converged = true;
				}
			}
			start = estimate;
		}
		x = estimate;
		// True only when some sample reached the tolerance.
		return converged;
	}

	/// <summary>
	/// Secant iteration from previous and current. It returns current once a step is shorter than
	/// tolerance, and previous when the points coincide or the step is NaN. After maxIterations it
	/// returns fallback. If the points coincide, the step computes 0*0/0, which gives NaN.
	/// </summary>
	public double SolveBySecant(double fallback, double previous, double current, int maxIterations, double tolerance) {
		for (int iteration = 0; iteration < maxIterations; iteration++) {
			double next = current - Evaluate(current) * (current - previous) / (Evaluate(current) - Evaluate(previous));
			if (double.IsNaN(next) || current == previous) {
				return previous;
			}
			if (Math.Abs(next - current) < tolerance) {
				return current;
			}
			previous = current;
			current = next;
		}
		return fallback;
	}

	/// <summary>
	/// Same scan as FindRootBrackets, except that bisection stops once the bracket is narrower than
	/// 2, so midpoints are only near the root.
	/// </summary>
	public int FindCoarseRootBrackets(int maxRoots, double[] roots, double start, double end, double step, double tolerance) {
		int count = 0;
		double left = start;
		double leftValue = Evaluate(left);
		while (left <= end + step / 2.0 && count != maxRoots) {
			if (Math.Abs(leftValue) < tolerance) {
				count++;
				roots[count - 1] = left;
				left += step / 2.0;
				leftValue = Evaluate(left);
				continue;
			}
			double right = left + step;
			double rightValue = Evaluate(right);
			if (Math.Abs(rightValue) < tolerance) {
				count++;
				roots[count - 1] = right;
				left = right + step / 2.0;
				leftValue = Evaluate(left);
				continue;
			}
			if (leftValue * rightValue > 0.0) {
				leftValue = rightValue;
				left = right;
				continue;
			}
			bool found = false;
			while (!found) {
				if (Math.Abs(right - left) < 2.0) {
					count++;
					roots[count - 1] = (right + left) / 2.0;
					left = right + step / 2.0;
					leftValue = Evaluate(left);
					found = true;
				}
				else {
					double middle = (right + left) / 2.0;
					double middleValue = Evaluate(middle);
					if (Math.Abs(middleValue) < tolerance) {
						roots[count] = middle;
						count++;
						left = middle + step / 2.0;
						leftValue = Evaluate(left);
						found = true;
					}
					else if (leftValue * middleValue < 0.0) {
						right = middle;
						rightValue = middleValue;
					}
					else {
						left = middle;
						leftValue = middleValue;
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Gets rough roots from FindCoarseRootBrackets with tolerance 1e-20, which in practice keeps
	/// only sign changes, and returns false if none are found. Each of the first rootCount entries
	/// is then refined by SolveBySecant between points 0.5 on either side, clipped to [start, end],
	/// with the rough value as the fallback.
	/// </summary>
	public bool TryFindRoots(int rootCount, double[] roots, double start, double end, double step, double tolerance) {
		if (FindCoarseRootBrackets(rootCount, roots, start, end, step, 1e-20) == 0) {
			return false;
		}
		for (int index = 0; index < rootCount; index++) {
			double low = roots[index] - 0.5;
			double high = roots[index] + 0.5;
			if (low < start) {
				low = start;
			}
			if (high > end) {
				high = end;
			}
			roots[index] = SolveBySecant(roots[index], low, high, 100, tolerance);
		}
		return true;
	}
}
