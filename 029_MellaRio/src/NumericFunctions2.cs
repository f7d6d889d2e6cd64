/*
 * Stateless static numeric helpers: weighted power sums, sums over paired arrays, Roman numerals,
 * factorial-based counts, rounding to even or odd integers away from zero, and GCD/LCM.
 * MultinomialCoefficient and BinomialCoefficient build on Factorial. Both LCM methods and
 * GreatestCommonDivisorOfArray build on GreatestCommonDivisor, narrowing doubles to int first. The
 * paired-array methods loop over the length of the first array, so the second must be at least as
 * long. BinomialCoefficient alone reports bad input, by returning ErrorValue3.Num instead of a
 * number.
 */
using System;

/// <summary>
/// 提供电子表格函数使用的数值计算方法。
/// </summary>
internal class NumericFunctions2
{
    /// <summary>
    /// 计算幂级数之和。
    /// </summary>
    internal static double WeightedPowerSum(double x, double power, double step, double[] coefficients)
	{
        double sum = 0.0;
        double term = 1.0;
        int index = 0;
        // Adds coefficients[i] * x^(power + i*step); e.g. x=2, power=1, step=1, coefficients [3,4]
        // gives 3*2 + 4*4 = 22. An empty array gives 0.
        for (; index < coefficients.Length; index++)
		{
            term = System.Math.Pow(x, power + index * step);
            sum += coefficients[index] * term;
        }
		
        return sum;
    }

    /// <summary>
    /// 计算两个向量对应分量平方差之和。
    /// </summary>
    internal static double SumOfSquaresDifference(double[] first, double[] second)
	{
        double sum = 0.0;
        for (int index = 0; index < first.Length; index++)
		{
            // Each pair adds first² minus second², so the total can be negative.
            sum += first[index] * first[index] - second[index] * second[index];
        }
		
        return sum;
    }

    /// <summary>
    /// 计算两个向量的平方和。
    /// </summary>
    internal static double SumOfSquaredMagnitudes(double[] first, double[] second)
	{
        double sum = 0.0;
        for (int index = 0; index < first.Length; index++)
		{
            sum += first[index] * first[index] + second[index] * second[index];
        }
		
        return sum;
    }

    /// <summary>
    /// 计算两个向量差的平方和。
    /// </summary>
    internal static double SumSquaredDistance(double[] first, double[] second)
	{
        double sum = 0.0;
        for (int index = 0; index < first.Length; index++)
		{
            // Squares the per-index difference, giving the squared Euclidean distance.
            sum += ((first[index] - second[index]) * (first[index] - second[index]));
        }
		
        return sum;
    }

    /// <summary>
    /// 计算该向量的平方和。
    /// </summary>
    internal static double SumOfSquares(double[] values)
	{
        double sum = 0.0;
        for (int index = 0; index < values.Length; index++)
		{
            sum += values[index] * values[index];
        }
		
        return sum;
    }

    /// <summary>
    /// 将整数转换为罗马数字。
    /// </summary>
    internal static string ToRomanNumeral(int number, int form)
	{
		int[] values = new int[13];
        string[] symbols = new string[13];
        int index = 0;
        string result = String.Empty;
        values[0] = 1000;
        symbols[0] = "M";
        values[1] = 900;
        symbols[1] = "CM";
        values[2] = 500;
        symbols[2] = "D";
        values[3] = 400;
        symbols[3] = "CD";
        values[4] = 100;
        symbols[4] = "C";
        values[5] = 90;
        symbols[5] = "XC";
        values[6] = 50;
        symbols[6] = "L";
        values[7] = 40;
        symbols[7] = "XL";
        values[8] = 10;
        symbols[8] = "X";
        values[9] = 9;
        symbols[9] = "IX";
        values[10] = 5;
        symbols[10] = "V";
        values[11] = 4;
        symbols[11] = "IV";
        values[12] = 1;
        symbols[12] = "I";

        // Greedy loop that only moves forward through the descending table: use the largest value
        // that still fits, otherwise step down. E.g. 1994 gives M, CM, XC, IV = "MCMXCIV". Zero or
        // negative input returns an empty string.
        while (number > 0)
		{
            if (number < values[index])
			{
                index++;
            }
			else
			{
                number -= values[index];
                result += symbols[index];
            }
        }
		
        return result;
    }

    /// <summary>
    /// 计算多项式系数。
    /// </summary>
    internal static double MultinomialCoefficient(int[] values)
	{
        int total = 0;
        double denominator = 1.0;
        // Computes (Σn)! / Π(n!), e.g. [2,1] gives 3!/(2!·1!) = 3. An empty array gives 0!/1 = 1.
        for (int index = 0; index < values.Length; index++)
		{
            total += values[index];
            denominator *= Factorial(values[index]);
        }
		
        return Factorial(total) / denominator;
    }

    /// <summary>
    /// 将数值向远离零的方向舍入到最接近的偶数。
    /// </summary>
    internal static double ExtendedDoubleFactorial(double value)
	{
        double divisor = 2.0;
        // A value whose remainder modulo 2 is within 1e-14 of zero, including 0 and negative even
        // values, is returned unchanged.
        if (System.Math.Abs(value % divisor) < 1.0E-14)
		{
            return value;
        }
		
        sbyte sign;
        if (value >= 0.0)
		{
            sign = 1;
        }
		else
		{
            sign = -1;
        }
		
        double result = sign;
        value = System.Math.Abs(value);
        // Adding 1 and flooring the magnitude gives the next integer above it. If that is odd, it
        // moves up one more. E.g. 2.5→3→4, 3→4, -1.5→-2.
        value++;
        value = System.Math.Floor(value);
        if (value % divisor < 1.0E-14)
		{
            return result * value;
        }
		
        return result * (value + 1.0);
    }

    /// <summary>
    /// 将数值向远离零的方向舍入到最接近的奇数。
    /// </summary>
    internal static double GammaFunction(double value)
	{
        double divisor = 2.0;
        sbyte sign;
        if (value >= 0.0)
		{
            sign = 1;
        }
		else
		{
            sign = -1;
        }
		
        double result = sign;
        // Ceiling of the magnitude. An even result moves up to the next odd number, and the sign
        // is restored. E.g. 2.5→3, 2→3, 0→1, -1.2→-3.
        value = System.Math.Ceiling(System.Math.Abs(value));
        if (value % divisor <= 1.0E-14)
		{
            return result * (value + 1.0);
        }
		
        return result * value;
    }

    /// <summary>
    /// 返回两个整数的最小公倍数。
    /// </summary>
    internal static double LeastCommonMultiple(int first, int second)
	{
        // The product is computed in int before dividing by the double GCD.
        return first * second / GreatestCommonDivisor(first, second);
    }

    /// <summary>
    /// 返回一组数值的最小公倍数。
    /// </summary>
    internal static double LeastCommonMultipleOfArray(double[] values)
	{
        // Needs at least one element. It folds lcm(a,b) = a*b/gcd(a,b), e.g. [4,6,10] gives 4*6/2
        // = 12, then 12*10/2 = 60. The GCD call truncates both operands to int.
        double result = values[0];
        for (int index = 1; index < values.Length; index++)
		{
            result = result * values[index] / GreatestCommonDivisor((int)result, (int)values[index]);
        }
		
        return result;
    }

    /// <summary>
    /// 返回一组数值的最大公约数。
    /// </summary>
    internal static double GreatestCommonDivisorOfArray(double[] values)
	{
		// Needs at least one element. Values are truncated to int and folded pairwise through
		// GreatestCommonDivisor.
		int divisor = (int)values[0];
        for (int index = 1; index < values.Length; index++)
		{
            divisor = (int)GreatestCommonDivisor(divisor, (int)values[index]);
        }
		
        return divisor;
    }

    /// <summary>
    /// 返回两个整数的最大公约数。
    /// </summary>
    internal static double GreatestCommonDivisor(int first, int second)
	{
        // If either argument is zero, the other is returned.
        if (first == 0)
		{
            return second;
        }
		
        if (second == 0)
		{
            return first;
        }
		
        // Puts the larger value first before the Euclidean remainder loop, e.g. (12,18) → (18,12)
        // → (12,6) → (6,0), giving 6.
        if (first < second)
		{
            int temp = first;
            first = second;
            second = temp;
        }
		
        int remainder;
        while (second != 0)
		{
            remainder = first % second;
            first = second;
            second = remainder;
        }

        return first;
    }

    /// <summary>
    /// 获取整数的双阶乘。
    /// </summary>
    internal static double DoubleFactorial(int number)
	{
        double result = 1.0;
        // Multiplies n, n-2, … down to the last factor above 1, e.g. 7 gives 7*5*3 = 105. Inputs
        // of 1 or less give 1.
        for (int index = number; index > 1; index -= 2)
		{
            result *= index;
        }
		
        return result;
    }

    /// <summary>
    /// 获取整数的阶乘。
    /// </summary>
    internal static double Factorial(int number)
	{
        double result = 1.0;
        // Uses double to extend the range. Inputs below 2 give 1.
        for (int index = 2; index <= number; index++)
		{
            result *= index;
        }
		
        return result;
    }

    /// <summary>
    /// 计算组合数。
    /// </summary>
    internal static object BinomialCoefficient(double total, double chosen)
	{
        if ((total < 0.0) || (chosen < 0.0))
		{
            return ErrorValue3.Num;
        }
		
        // Both checks use the untruncated arguments. Truncation toward zero comes afterwards, so
        // total 5.9 with chosen 2 gives C(5,2) = 10.
        if (total < chosen)
		{
            return ErrorValue3.Num;
        }
		
		int count = (int)total;
        int selected = (int)chosen;
        return Factorial(count) / (Factorial(selected) * Factorial(count - selected));
    }
}
