/// <summary>
/// Static numeric helpers: power series and pairwise sums over equal-length arrays, greedy Roman
/// numeral conversion, factorial-based counts, GCD/LCM, and rounding of a value to an even or odd
/// integer away from zero. The GCD, LCM and product helpers build on GreatestCommonDivisor, and the
/// combinatorial ones build on Factorial.
/// </summary>
internal class MathFunctions2
{

    /// <summary>
    /// Sums coefficients[i] * x^(startPower + i*step): x=2, start 1, step 1 and [3,5] give 3*2 +
    /// 5*4 = 26.
    /// </summary>
    internal static double WeightedPowerSum(double x, double startPower, double step, double[] coefficients)
    {
        double sum = 0.0;
        double term = 1.0;
        checked
        {
            for (int i = 0; i < coefficients.Length; i++)
            {
                term = System.Math.Pow(x, startPower + i * step);
                sum += coefficients[i] * term;
            }
            return sum;
        }
    }

    /// <summary>
    /// Iterates over first's length, so second must be at least as long; for [3] and [2] this gives
    /// 9 - 4 = 5.
    /// </summary>
    internal static double SumOfSquareDifferences(double[] first, double[] second)
    {
        double sum = 0.0;
        checked
        {
            int last = first.Length - 1;
            for (int i = 0; i <= last; i++)
            {
                sum += first[i] * first[i] - second[i] * second[i];
            }
            return sum;
        }
    }

    internal static double SumOfSquaredMagnitudes(double[] first, double[] second)
    {
        double sum = 0.0;
        checked
        {
            int last = first.Length - 1;
            for (int i = 0; i <= last; i++)
            {
                sum += first[i] * first[i] + second[i] * second[i];
            }
            return sum;
        }
    }

    /// <summary>
    /// Squared Euclidean distance: for [1,2] and [4,6] it gives 9 + 16 = 25.
    /// </summary>
    internal static double SumSquaredDistance(double[] first, double[] second)
    {
        double sum = 0.0;
        checked
        {
            int last = first.Length - 1;
            for (int i = 0; i <= last; i++)
            {
                sum += (first[i] - second[i]) * (first[i] - second[i]);
            }
            return sum;
        }
    }

    internal static double SumOfSquares(double[] values)
    {
        double sum = 0.0;
        checked
        {
            int last = values.Length - 1;
            for (int i = 0; i <= last; i++)
            {
                sum += values[i] * values[i];
            }
            return sum;
        }
    }

    /// <summary>
    /// Greedy conversion: each value is subtracted as often as it fits before moving to the next
    /// smaller one, so 14 gives "X" and then "IV". Zero or negative input returns an empty string.
    /// </summary>
    internal static string IntToRoman(int number, int form)
    {
        int[] values = new int[13];
        string[] numerals = new string[13];
        int index = 0;
        string result = "";
        values[0] = 1000;
        values[1] = 900;
        values[2] = 500;
        values[3] = 400;
        values[4] = 100;
        values[5] = 90;
        values[6] = 50;
        values[7] = 40;
        values[8] = 10;
        values[9] = 9;
        values[10] = 5;
        values[11] = 4;
        values[12] = 1;
        numerals[0] = "M";
        numerals[1] = "CM";
        numerals[2] = "D";
        numerals[3] = "CD";
        numerals[4] = "C";
        numerals[5] = "XC";
        numerals[6] = "L";
        numerals[7] = "XL";
        numerals[8] = "X";
        numerals[9] = "X";
        numerals[10] = "V";
        numerals[11] = "IV";
        numerals[12] = "I";
        checked
        {
            while (number > 0)
            {
                while (number >= values[index])
                {
                    number -= values[index];
                    result += numerals[index];
                }
                index++;
            }
            return result;
        }
    }

    /// <summary>
    /// Computes (sum)! divided by the product of each factorial: [2,1] gives 3!/(2!*1!) = 3. The
    /// int sum is checked, so it throws OverflowException if it overflows.
    /// </summary>
    internal static double MultinomialCoefficient(int[] values)
    {
        int sum = 0;
        double denominator = 1.0;

        checked
        {
            int last = values.Length - 1;
            for (int i = 0; i <= last; i++)
            {
                sum += values[i];
                denominator *= Factorial(values[i]);
            }
        }
        return Factorial(sum) / denominator;
    }

    /// <summary>
    /// Returns values within 1E-14 of an even number unchanged, and otherwise rounds away from zero
    /// to the next even integer: 2.5 gives 4, 3.0 gives 4, -1.5 gives -2.
    /// </summary>
    internal static double GammaFunction(double value)
    {
        if (System.Math.Abs(value % 2.0) < 1E-14)
        {
            return value;
        }
        double sign = value >= 0.0 ? 1.0 : -1.0;
        value = System.Math.Floor(System.Math.Abs(value) + 1.0);
        if (value % 2.0 < 1E-14)
        {
            return sign * value;
        }
        return sign * (value + 1.0);
    }

    /// <summary>
    /// Rounds up with Ceiling, then moves even results one step away from zero to make them odd:
    /// 1.5 gives 3, 2.3 gives 3, -2.5 gives -3.
    /// </summary>
    internal static double ReflectedGamma(double value)
    {
        value = System.Math.Ceiling(value);
        double sign = value >= 0.0 ? 1.0 : -1.0;
        value = System.Math.Abs(value);
        if (value % 2.0 <= 1E-14)
        {
            return sign * (value + 1.0);
        }
        return sign * value;
    }

    /// <summary>
    /// For 4 and 6: 24 / 2 = 12.
    /// </summary>
    internal static double LeastCommonMultiple(int first, int second)
    {
        return first * second / GreatestCommonDivisor(first, second);
    }

    /// <summary>
    /// Each further factor is divided by the whole array's GCD: [4,6,8] with GCD 2 gives 4*6/2 =
    /// 12, then 12*8/2 = 48.
    /// </summary>
    internal static double ScaledProduct(double[] values)
    {
        int divisor = (int)ArrayGcd(values);
        double product = values[0];

        checked
        {
            int last = values.Length - 1;
            for (int i = 1; i <= last; i++)
            {
                product = product * values[i] / divisor;
            }
        }
        return product;
    }

    /// <summary>
    /// Each element is truncated to int before it is folded into the running GCD.
    /// </summary>
    internal static double ArrayGcd(double[] values)
    {
        int gcd = (int)values[0];

        checked
        {
            int last = values.Length - 1;
            for (int i = 1; i <= last; i++)
            {
                gcd = (int)GreatestCommonDivisor(gcd, (int)values[i]);
            }
        }
        return gcd;
    }

    /// <summary>
    /// Euclid's algorithm after ordering the pair: 12 and 18 swap to 18,12, then become 12,6 and
    /// 6,0, giving 6. A zero input returns the other input.
    /// </summary>
    internal static double GreatestCommonDivisor(int first, int second)
    {
        if (first == 0)
        {
            return second;
        }
        if (second == 0)
        {
            return first;
        }
        if (first < second)
        {
            int temp = first;
            first = second;
            second = temp;
        }
        while (second != 0)
        {
            int remainder = first % second;
            first = second;
            second = remainder;
        }

        return first;
    }

    /// <summary>
    /// Multiplies every second integer downward: 7 gives 7*5*3 = 105, and any value of 1 or less
    /// gives 1.
    /// </summary>
    internal static double DoubleFactorial(int value)
    {
        double result = 1.0;
        checked
        {
            for (int i = value; i > 1; i += -2)
            {
                result *= i;
            }
            return result;
        }
    }

    /// <summary>
    /// Accumulates in double so large inputs grow past the int range instead of overflowing; inputs
    /// below 2 give 1.
    /// </summary>
    internal static double Factorial(int value)
    {
        double result = 1.0;
        checked
        {
            for (int i = 2; i <= value; i++)
            {
                result *= i;
            }
            return result;
        }
    }

    /// <summary>
    /// Returns a boxed error value when either input is negative or chosen exceeds total; otherwise
    /// both are truncated, so 5 and 2 give 120/(2*6) = 10.
    /// </summary>
    internal static object BinomialCoefficient(double total, double chosen)
    {
        if (total < 0.0 || chosen < 0.0 || total < chosen)
        {
            return ErrorValue2.Num;
        }
        int totalCount = (int)total;
        int chosenCount = (int)chosen;
        return Factorial(totalCount) / (Factorial(chosenCount) * Factorial(totalCount - chosenCount));
    }
}
