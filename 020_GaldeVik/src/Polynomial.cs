/*
 * Represents a polynomial whose coefficients are elements of a GaloisField, stored highest power
 * first, and provides arithmetic on such polynomials. Every operation builds a new array and a new
 * Polynomial, routing each coefficient sum and product through the field. The constructor trims
 * leading zero coefficients, unless all of them are zero, so that Degree reflects the highest
 * non-zero term.
 */
using System;

internal sealed class Polynomial
{
	private GaloisField field;

	/// <summary>
	/// Index 0 holds the highest power, as Evaluate's Horner loop shows; Coefficients returns this
	/// array itself, not a copy.
	/// </summary>
	private int[] coefficients;

	internal int[] Coefficients()
	{
		return coefficients;
	}

	internal int Degree()
	{
		return coefficients.Length - 1;
	}

	/// <summary>
	/// Scans every coefficient because an all-zero array is kept untrimmed; for example, {0,0,0}
	/// stays length 3 with Degree 2.
	/// </summary>
	internal bool IsZero()
	{
		for (int i = 0; i < Coefficients().Length; i++)
		{
			if (Coefficients()[i] != 0)
			{
				return false;
			}
		}
		return true;
	}

	internal Polynomial(GaloisField field, int[] coefficients)
	{
		this.field = field;
		this.coefficients = coefficients;
		if (coefficients.Length > 1 && coefficients[0] == 0)
		{
			int first = 1;
			while (first < coefficients.Length && coefficients[first] == 0)
			{
				first++;
			}
			if (first != coefficients.Length)
			{
				this.coefficients = new int[coefficients.Length - first];
				Array.Copy(coefficients, first, this.coefficients, 0, this.coefficients.Length);
			}
		}
	}

	/// <summary>
	/// Applies Horner's rule, starting from the highest power: for {2,3} the result is
	/// field.Add(field.Multiply(x, 2), 3).
	/// </summary>
	internal int Evaluate(int x)
	{
		int result = coefficients[0];
		for (int i = 1; i <= Degree(); i++)
		{
			result = field.Add(field.Multiply(x, result), coefficients[i]);
		}
		return result;
	}

	internal Polynomial Negate()
	{
		int length = Coefficients().Length;
		int[] array = new int[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = field.Subtract(0, Coefficients()[i]);
		}
		return new Polynomial(field, array);
	}

	internal Polynomial Subtract(Polynomial other)
	{
		return Add(other.Negate());
	}

	internal Polynomial Add(Polynomial other)
	{
		int length = Coefficients().Length;
		// offset is how many more coefficients the longer operand has, and it lines up equal
		// powers. For example, this {a,b,c} plus other {d,e} gives offset 1, so the result is {a,
		// b+d, c+e}, with each sum taken in the field.
		int offset = Coefficients().Length - other.Coefficients().Length;
		if (other.Coefficients().Length > length)
		{
			length = other.Coefficients().Length;
			offset = other.Coefficients().Length - Coefficients().Length;
		}
		int[] array = new int[length];
		for (int i = 0; i < length; i++)
		{
			int power = length - 1 - i;
			if (power < Coefficients().Length && power < other.Coefficients().Length)
			{
				if (Coefficients().Length >= other.Coefficients().Length)
				{
					array[i] = field.Add(Coefficients()[i], other.Coefficients()[i - offset]);
				}
				else
				{
					array[i] = field.Add(Coefficients()[i - offset], other.Coefficients()[i]);
				}
			}
			else if (power < Coefficients().Length)
			{
				array[i] = Coefficients()[i];
			}
			else if (power < other.Coefficients().Length)
			{
				array[i] = other.Coefficients()[i];
			}
		}
		return new Polynomial(field, array);
	}

	internal Polynomial Multiply(Polynomial other)
	{
		// The product's length is the sum of both lengths minus one, and the product of each pair
		// of terms accumulates into index i+j.
		int[] array = new int[Coefficients().Length + other.coefficients.Length - 1];
		for (int i = 0; i < Coefficients().Length; i++)
		{
			for (int j = 0; j < other.coefficients.Length; j++)
			{
				array[i + j] = field.Add(array[i + j], field.Multiply(Coefficients()[i], other.coefficients[j]));
			}
		}
		return new Polynomial(field, array);
	}

	internal Polynomial Scale(int factor)
	{
		int[] array = new int[Coefficients().Length];
		for (int i = 0; i < Coefficients().Length; i++)
		{
			array[i] = field.Multiply(coefficients[i], factor);
		}
		return new Polynomial(field, array);
	}
}
