/*
 * Approximates definite integrals of one integrand, which a subclass supplies through Evaluate.
 * Four methods share one step: a trapezoid sum whose step is halved on each pass, adding only the
 * new midpoints. AdaptiveSimpson uses these sums as they are; the other three extrapolate them by
 * Richardson, Romberg or a continued fraction. IntegrateAdaptive bisects recursively through
 * AdaptiveStep, with a one-element array as a shared accumulator. The Gauss methods take fixed
 * weighted sums, while IntegrateOscillatory never calls Evaluate and works from derivative values
 * the caller passes in.
 */
using System;

internal abstract class NumericalQuadrature
{
        /// <summary>
        /// The integrand; every method except IntegrateOscillatory samples it only through this
        /// call.
        /// </summary>
        public abstract double Evaluate(double A_0);

        /// <summary>
        /// Repeated trapezoid rule on [A_0, A_1] that stops once two successive sums differ by less
        /// than A_2.
        /// </summary>
        public double AdaptiveSimpson(double A_0, double A_1, double A_2)
        {
            double num = 0.0;
            double num2 = this.Evaluate(A_0);
            double num3 = this.Evaluate(A_1);
            int num4 = 1;
            double num5 = A_1 - A_0;
            double num6 = num5 * (num2 + num3) / 2.0;
            // Starting the difference above the tolerance forces at least one refinement pass.
            double num7 = A_2 + 1.0;
            while (num7 >= A_2)
            {
                double num8 = 0.0;
                for (int i = 0; i <= num4 - 1; i++)
                {
                    // Points half a step off the current grid are exactly the ones not yet
                    // sampled, so each pass evaluates num4 new points and reuses the earlier sum.
                    double num9 = A_0 + (i + 0.5) * num5;
                    num8 += this.Evaluate(num9);
                }
                num = (num6 + num5 * num8) / 2.0;
                num7 = System.Math.Abs(num6 - num);
                num6 = num;
                num4 = num4 + num4;
                num5 /= 2.0;
            }
            return num;
        }

        /// <summary>
        /// Runs the same trapezoid halving, but tests convergence on (4*T2n - Tn)/3, which cancels
        /// the leading h-squared error term; num5 starts at T1, so the first comparison is against
        /// the plain trapezoid sum.
        /// </summary>
        public double AdaptiveSimpsonRichardson(double A_0, double A_1, double A_2)
        {
            double num = 0.0;
            int num2 = 1;
            double num3 = A_1 - A_0;
            double num4 = num3 * (this.Evaluate(A_0) + this.Evaluate(A_1)) / 2.0;
            double num5 = num4;
            double num6 = A_2 + 1.0;
            while (num6 >= A_2)
            {
                double num8 = 0.0;
                for (int i = 0; i <= num2 - 1; i++)
                {
                    double num9 = A_0 + (i + 0.5) * num3;
                    num8 += this.Evaluate(num9);
                }
                double num7 = (num4 + num3 * num8) / 2.0;
                // For f(x)=x² on [0,1]: T1=0.5, T2=(0.5+0.25)/2=0.375, and (4*0.375-0.5)/3 gives
                // exactly 1/3.
                num = (4.0 * num7 - num4) / 3.0;
                num6 = System.Math.Abs(num - num5);
                num4 = num7;
                num5 = num;
                num2 = num2 + num2;
                num3 /= 2.0;
            }
            return num;
        }

        /// <summary>
        /// A_3 becomes the tolerance and A_2 the minimum subinterval width inside AdaptiveStep; the
        /// whole-interval trapezoid seeds the recursion, and array[0] collects the accepted pieces.
        /// </summary>
        public double IntegrateAdaptive(double A_0, double A_1, double A_2, double A_3)
        {
            double[] array = new double[2];
            double num = A_1 - A_0;
            array[0] = 0.0;
            double num2 = this.Evaluate(A_0);
            double num3 = this.Evaluate(A_1);
            double num4 = num * (num2 + num3) / 2.0;
            this.AdaptiveStep(A_0, A_1, num, num2, num3, num4, A_3, A_2, array);
            return array[0];
        }

        /// <summary>
        /// Compares the trapezoid estimate A_5 for this interval with the sum of its two
        /// half-interval trapezoids, accepting that sum when they agree within A_6. End values A_3
        /// and A_4 are passed down, so each call evaluates only its midpoint.
        /// </summary>
        private void AdaptiveStep(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5, double A_6, double A_7, double[] A_8)
        {
            double num = A_0 + A_2 / 2.0;
            double num2 = this.Evaluate(num);
            // Each half is (A_2/2) times the average of its two end values.
            double num3 = A_2 * (A_3 + num2) / 4.0;
            double num4 = A_2 * (num2 + A_4) / 4.0;
            double num5 = System.Math.Abs(A_5 - (num3 + num4));
            if (num5 < A_6)
            {
                A_8[0] += num3 + num4;
                return;
            }
            // Bisects only while the halves stay at least A_7 wide; narrower pieces are added
            // regardless of error, which bounds the recursion depth.
            if (A_2 / 2.0 >= A_7)
            {
                double num6 = A_2 / 2.0;
                // Each half gets a tighter test, for example 0.01 becomes about 0.00714, and its
                // own half trapezoid becomes the estimate it is checked against.
                double num7 = A_6 / 1.4;
                this.AdaptiveStep(A_0, num, num6, A_3, num2, num3, num7, A_7, A_8);
                this.AdaptiveStep(num, A_1, num6, num2, A_4, num4, num7, A_7, A_8);
                return;
            }
            A_8[0] += num3 + num4;
        }

        /// <summary>
        /// Keeps one row of the Romberg table in array, with array[0] always holding the newest
        /// trapezoid sum. Each pass overwrites the row in place and stops when the new row's last
        /// two entries agree within A_2, or after 13 passes.
        /// </summary>
        public double IntegrateRomberg(double A_0, double A_1, double A_2)
        {
            double num = 0.0;
            double[] array = new double[14];
            double num2 = A_1 - A_0;
            array[0] = num2 * (this.Evaluate(A_0) + this.Evaluate(A_1)) / 2.0;
            int num3 = 1;
            int num4 = 1;
            double num5 = A_2 + 1.0;
            while (num5 >= A_2 && num3 <= 13)
            {
                double num10 = 0.0;
                int num6 = 0;
                while (num6 <= num4 - 1)
                {
                    double num7 = A_0 + (num6 + 0.5) * num2;
                    num10 += this.Evaluate(num7);
                    num6++;
                }
                num10 = (array[0] + num2 * num10) / 2.0;
                double num8 = 1.0;
                int num9 = 1;
                while (num9 <= num3)
                {
                    num8 *= 4.0;
                    // The divisor factor grows as 4^k. array[k-1] still holds the previous row's
                    // entry here and is replaced only afterwards, so swapping these two lines
                    // would corrupt the extrapolation. On the first pass this gives (4*T2 - T1)/3.
                    num = (num8 * num10 - array[num9 - 1]) / (num8 - 1.0);
                    array[num9 - 1] = num10;
                    num10 = num;
                    num9++;
                }
                // array[num3-1] now holds the new row's next-to-last entry.
                num5 = System.Math.Abs(num - array[num3 - 1]);
                num3++;
                // Stores the new highest-order entry; the array of 14 fits the initial sum plus 13
                // passes.
                array[num3 - 1] = num;
                num4 += num4;
                num2 /= 2.0;
            }
            return num;
        }

        /// <summary>
        /// Treats trapezoid sums as a function of step size. It stores steps in array and inverse
        /// differences in array2, then evaluates the resulting continued fraction at step zero.
        /// Runs at most nine passes.
        /// </summary>
        public double IntegrateWynnEpsilon(double A_0, double A_1, double A_2)
        {
            double result = 0.0;
            double[] array = new double[10];
            double[] array2 = new double[10];
            int num = 1;
            int num2 = 1;
            double num3 = A_1 - A_0;
            array[0] = num3;
            double num4 = num3 * (this.Evaluate(A_0) + this.Evaluate(A_1)) / 2.0;
            double num5 = num4;
            array2[0] = num5;
            double num6 = 1.0 + A_2;
            while (num6 >= A_2 && num <= 9)
            {
                double num9 = 0.0;
                int num10 = 0;
                while (num10 <= num2 - 1)
                {
                    double num11 = A_0 + (num10 + 0.5) * num3;
                    num9 += this.Evaluate(num11);
                    num10++;
                }
                double num12 = (num4 + num3 * num9) / 2.0;
                num++;
                // Steps halve each pass, so array[k] equals (A_1-A_0)/2^k.
                array[num - 1] = array[num - 2] / 2.0;
                result = num12;
                bool flag = false;
                int num7 = 2;
                // Builds the next inverse difference from the previous column, starting from the
                // new trapezoid sum.
                while (!flag && num7 <= num)
                {
                    double num8 = result - array2[num7 - 2];
                    // A difference too small to change 1.0, under about 1e-16, would make the
                    // quotient huge or infinite, so it is only flagged.
                    if (System.Math.Abs(num8) + 1.0 == 1.0)
                    {
                        flag = true;
                    }
                    else
                    {
                        result = (array[num - 1] - array[num7 - 2]) / num8;
                    }
                    num7++;
                }
                array2[num - 1] = result;
                if (flag)
                {
                    // A huge coefficient makes array[k]/result about zero, which ends the fraction
                    // at this level.
                    array2[num - 1] = 1E+35;
                }
                result = array2[num - 1];
                num7 = num;
                // Evaluated from the innermost term outward at h=0: array2[0] -
                // array[0]/(array2[1] - array[1]/(...)).
                while (num7 >= 2)
                {
                    result = array2[num7 - 2] - array[num7 - 2] / result;
                    num7--;
                }
                num6 = System.Math.Abs(result - num5);
                num5 = result;
                num4 = num12;
                num3 /= 2.0;
                num2 += num2;
            }
            return result;
        }

        /// <summary>
        /// Integrates f(x)cos(kx) and f(x)sin(kx) by repeated integration by parts, with k=A_2 and
        /// A_3 terms. A_4[j] and A_5[j] are f's j-th derivative at A_0 and A_1. A_6[0] receives the
        /// cosine integral and A_6[1] the sine integral, and the cosine part is returned. A_4 and
        /// A_5 need at least A_3 entries, A_6 at least two.
        /// </summary>
        public double IntegrateOscillatory(double A_0, double A_1, int A_2, int A_3, double[] A_4, double[] A_5, double[] A_6)
        {
            double[] array = new double[4];
            double[] array2 = new double[4];
            double[] array3 = new double[4];
            double[] array4 = new double[4];
            // For the cosine integral, the boundary factors of successive terms cycle through sin,
            // cos, -sin, -cos, stored separately for each end.
            double num = System.Math.Sin(A_2 * A_0);
            double num2 = System.Math.Sin(A_2 * A_1);
            double num3 = System.Math.Cos(A_2 * A_0);
            double num4 = System.Math.Cos(A_2 * A_1);
            array[0] = num;
            array[1] = num3;
            array[2] = -num;
            array[3] = -num3;
            array2[0] = num2;
            array2[1] = num4;
            array2[2] = -num2;
            array2[3] = -num4;
            // This cycle, cos, -sin, -cos, sin, becomes the sine pattern -cos, sin, cos, -sin
            // after the final negation.
            array3[0] = num3;
            array3[1] = -num;
            array3[2] = -num3;
            array3[3] = num;
            array4[0] = num4;
            array4[1] = -num2;
            array4[2] = -num4;
            array4[3] = num2;
            A_6[0] = 0.0;
            A_6[1] = 0.0;
            double num5 = 1.0;
            int num6 = 0;
            while (num6 <= A_3 - 1)
            {
                int i = num6;
                // Reduces the term index mod 4 to pick the phase.
                while (i >= 4)
                {
                    i -= 4;
                }
                num5 *= A_2;
                // num5 is k^(j+1). For j=0 the term is (f(b)sin kb - f(a)sin ka)/k.
                A_6[0] += (A_5[num6] * array2[i] - A_4[num6] * array[i]) / (1.0 * (double)num5);
                A_6[1] += (A_5[num6] * array4[i] - A_4[num6] * array3[i]) / (1.0 * (double)num5);
                num6++;
            }
            A_6[1] = -A_6[1];
            return A_6[0];
        }

        /// <summary>
        /// Composite five-point Gauss-Legendre with n = 1, 2, 3, ... equal subintervals, one more
        /// each pass. It stops when the relative change |new-old|/(1+|new|) falls below A_2, or
        /// once n reaches about 1000. If A_0 equals A_1 the loop never runs and 0 is returned.
        /// </summary>
        public double IntegrateGaussLegendre(double A_0, double A_1, double A_2)
        {
            double num = 0.0;
            double[] array = new double[] {
        -0.9061798459,
        -0.5384693101,
        0,
        0.5384693101,
        0.9061798459
    };
            // The nodes lie in [-1, 1] symmetric about zero, and the weights sum to 2, so a
            // constant integrand is integrated exactly.
            double[] array2 = new double[] {
        0.2369268851,
        0.47862867049999998,
        0.56888888889999998,
        0.47862867049999998,
        0.23692688509999999
    };
            int num2 = 1;
            double num3 = A_1 - A_0;
            double num4 = System.Math.Abs(0.001 * num3);
            // A huge starting value makes the first comparison fail for any ordinary result,
            // forcing a second pass.
            double num5 = 1E+35;
            double num6 = A_2 + 1.0;
            while (num6 >= A_2 && System.Math.Abs(num3) > num4)
            {
                num = 0.0;
                for (int i = 1; i <= num2; i++)
                {
                    double num7 = A_0 + (i - 1.0) * num3;
                    double num8 = A_0 + i * num3;
                    double num9 = 0.0;
                    for (int j = 0; j <= 4; j++)
                    {
                        // Maps node t from [-1, 1] onto the subinterval as midpoint plus
                        // half-width times t.
                        double num10 = ((num8 - num7) * array[j] + (num8 + num7)) / 2.0;
                        num9 += this.Evaluate(num10) * array2[j];
                    }
                    num += num9;
                }
                // Applies the shared half-width once to the whole sum.
                num = num * num3 / 2.0;
                num6 = System.Math.Abs(num - num5) / (1.0 + System.Math.Abs(num));
                num5 = num;
                num2++;
                // Recomputing from the range keeps the width exactly (A_1-A_0)/n.
                num3 = (A_1 - A_0) / num2;
            }
            return num;
        }

        /// <summary>
        /// Fixed weighted sum of five Evaluate calls at the tabled nodes, all positive, with no
        /// bounds or tolerance.
        /// </summary>
        public double IntegrateGaussLaguerre()
        {
            double[] array = new double[] {
        0.2635599,
        1.4134029,
        3.596426,
        7.0858099,
        12.6408
    };
            double[] array2 = new double[] {
        0.67909410539999997,
        1.6384879559999999,
        2.769426772,
        4.3159439999999996,
        7.10489623
    };
            double num = 0.0;
            int num2 = 0;
            while (num2 <= 4)
            {
                double num3 = array[num2];
                num += array2[num2] * this.Evaluate(num3);
                num2++;
            }
            return num;
        }

        /// <summary>
        /// The same fixed five-point form, but with nodes and weights symmetric about zero, so the
        /// terms of an odd integrand cancel.
        /// </summary>
        public double IntegrateGaussHermite()
        {
            double[] array = new double[] {
        -2.020182,
        -0.9585719,
        0,
        0.9585719,
        2.020182
    };
            double[] array2 = new double[] {
        1.181469599,
        0.9865791417,
        0.9453089237,
        0.9865791417,
        1.181469599
    };
            double num = 0.0;
            int num2 = 0;
            while (num2 <= 4)
            {
                double num3 = array[num2];
                num += array2[num2] * this.Evaluate(num3);
                num2++;
            }
            return num;
        }
}
