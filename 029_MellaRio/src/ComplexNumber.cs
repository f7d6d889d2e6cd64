/*
 * Holds a complex number as real and imaginary doubles plus a units string that ToString writes
 * after the imaginary part, parses text into that form, and offers arithmetic and elementary
 * functions that each return a new instance. Text parsing runs GetSeparator, then GetUnits, then
 * ParseParts, which needs both results. Sqrt, Sin, Cos, Power and Exp fill this instance's own
 * units when empty before copying them into the result, Log and Conjugate pass units through, and
 * Add, Subtract, Multiply and Divide take result units from RecordTableEnumerator.b.
 */
using System;

internal class ComplexNumber
{
	private double real;

	private double imaginary;

	private string units;

	public double Real
	{
		get
		{
			return real;
		}
		set
		{
			real = value;
		}
	}

	public double Imaginary
	{
		get
		{
			return imaginary;
		}
		set
		{
			imaginary = value;
		}
	}

	public string Units
	{
		get
		{
			return units;
		}
	}

	public ComplexNumber()
	{
		int key = 11;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		real = 0.0;
		imaginary = 0.0;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}

	public ComplexNumber(double realPart, double imaginaryPart)
	{
		int key = 11;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		real = realPart;
		imaginary = imaginaryPart;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}

	public ComplexNumber(double realPart, double imaginaryPart, string unitSuffix)
	{
		int key = 0;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		real = realPart;
		imaginary = imaginaryPart;
		units = unitSuffix;
	}

	/// <summary>
	/// The units of other are not copied; units stays as the key 17 string.
	/// </summary>
	public ComplexNumber(ComplexNumber other)
	{
		int key = 17;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		real = other.real;
		imaginary = other.imaginary;
	}

	public ComplexNumber(string text)
	{
		int key = 6;
		units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		// ParseParts uses the separator and units together, so both must be found before it runs.
		string separator = GetSeparator(text);
		units = GetUnits(text);
		ParseParts(text, separator, units);
	}

	/// <summary>
	/// Returns the key 14 string when it occurs in text; otherwise index is -1 and the separator is
	/// empty, which makes ParseParts treat the text as having a single part.
	/// </summary>
	private string GetSeparator(string text)
	{
		int key = 14;
		int index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		if (index == -1 || index == 0)
		{
			return "";
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}

	/// <summary>
	/// Returns the key 8 string when text contains it, otherwise an empty string, which ParseParts
	/// reads as a purely real number.
	/// </summary>
	private string GetUnits(string text)
	{
		int key = 8;
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		return "";
	}

	/// <summary>
	/// Splits text by position: the unit is taken to be the last character, so it is cut off rather
	/// than searched for.
	/// </summary>
	private void ParseParts(string text, string separator, string unitSuffix)
	{
		int key = 9;
		int length = text.Length;
		if (separator.Length == 0)
		{
			if (unitSuffix.Length == 0)
			{
				// With neither separator nor units the whole text is the real part; double.Parse
				// uses the current culture and throws on malformed text.
				real = double.Parse(text);
				return;
			}
			// Drops the final unit character; if text is only the unit, the coefficient is empty
			// and the imaginary part becomes 1.
			string coefficient = text.Substring(0, length - 1);
			if (coefficient.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
			{
				imaginary = -1.0;
				return;
			}
			if (coefficient.Length == 0)
			{
				imaginary = 1.0;
				return;
			}
			imaginary = double.Parse(coefficient);
			return;
		}
		// For text of length 6 with the separator at index 2, realText is characters 0–1 and
		// imaginaryText is characters 3–4, since length − index − 2 = 2 skips the separator and
		// the trailing unit.
		int index = text.IndexOf(separator);
		string realText = text.Substring(0, index);
		string imaginaryText = text.Substring(index + 1, length - index - 2);
		if (imaginaryText.Length == 0)
		{
			imaginaryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		realText = realText.Trim();
		imaginaryText = imaginaryText.Trim();
		// An empty real part leaves real at its default 0.0.
		if (realText.Length != 0)
		{
			real = double.Parse(realText);
		}
		// When the separator equals the key 9 string, the parsed imaginary magnitude is negated.
		if (separator.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			imaginary = 0.0 - double.Parse(imaginaryText);
			return;
		}
		imaginary = double.Parse(imaginaryText);
	}

	/// <summary>
	/// Coefficients of 1 and -1 are omitted, a zero imaginary part prints the real part alone, and
	/// a negative imaginary part prints its absolute value after the key 3 string.
	/// </summary>
	public override string ToString()
	{
		int key = 3;
		if (real == 0.0)
		{
			if (imaginary == 0.0)
			{
				return real.ToString();
			}
			if (imaginary == -1.0)
			{
				return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), units);
			}
			if (imaginary == 1.0)
			{
				return units;
			}
			return string.Concat(imaginary.ToString(), units);
		}
		if (imaginary > 0.0)
		{
			if (imaginary == 1.0)
			{
				return string.Concat(real.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), units);
			}
			return string.Concat(real.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), imaginary.ToString(), units);
		}
		if (imaginary < 0.0)
		{
			if (imaginary == -1.0)
			{
				return string.Concat(real.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), units);
			}
			double absolute = -1.0 * imaginary;
			return string.Concat(real.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), absolute.ToString(), units);
		}
		// Reached when imaginary is 0.0 or NaN, since NaN fails both comparisons.
		return real.ToString();
	}

	public ComplexNumber Add(ComplexNumber other)
	{
		int key = 17;
		double sumReal = real + other.real;
		double sumImaginary = imaginary + other.imaginary;
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		if (other.units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		return new ComplexNumber(sumReal, sumImaginary, text);
	}

	public ComplexNumber Subtract(ComplexNumber other)
	{
		int key = 18;
		double differenceReal = real - other.real;
		double differenceImaginary = imaginary - other.imaginary;
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		if (other.units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		return new ComplexNumber(differenceReal, differenceImaginary, text);
	}

	public ComplexNumber Multiply(ComplexNumber other)
	{
		int key = 3;
		// (1+2i)(3+4i): real 3 − 8 = −5, imaginary 4 + 6 = 10, giving −5+10i.
		double productReal = real * other.real - imaginary * other.imaginary;
		double productImaginary = real * other.imaginary + imaginary * other.real;
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		if (other.units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		return new ComplexNumber(productReal, productImaginary, text);
	}

	/// <summary>
	/// Multiplies by the conjugate of other and divides by its squared magnitude: (1+2i)/(3+4i)
	/// gives numerator 11+2i over 25, so 0.44+0.08i; a zero divisor yields NaN or Infinity, not an
	/// exception.
	/// </summary>
	public ComplexNumber Divide(ComplexNumber other)
	{
		int key = 6;
		double numeratorReal = real * other.real + imaginary * other.imaginary;
		double numeratorImaginary = imaginary * other.real - real * other.imaginary;
		double denominator = other.real * other.real + other.imaginary * other.imaginary;
		double quotientReal = numeratorReal / denominator;
		double quotientImaginary = numeratorImaginary / denominator;
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		if (other.units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || units.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		return new ComplexNumber(quotientReal, quotientImaginary, text);
	}

	public double Magnitude()
	{
		// Squares before the root, so parts near double.MaxValue overflow to Infinity.
		return Math.Sqrt(real * real + imaginary * imaginary);
	}

	/// <summary>
	/// Principal logarithm: ln|z| plus the angle in (−π, π]; zero gives a real part of negative
	/// Infinity.
	/// </summary>
	public ComplexNumber Log()
	{
		double logMagnitude = Math.Log(Math.Sqrt(real * real + imaginary * imaginary));
		double angle = Math.Atan2(imaginary, real);
		return new ComplexNumber(logMagnitude, angle, units);
	}

	/// <summary>
	/// Principal root by halving the angle: −4 has magnitude 4 and angle π, giving 2cos(π/2) ≈ 0
	/// and 2sin(π/2) = 2, about 2i.
	/// </summary>
	public ComplexNumber Sqrt()
	{
		int key = 0;
		double magnitude = Math.Sqrt(real * real + imaginary * imaginary);
		double angle = Math.Atan2(imaginary, real);
		if (units.Length == 0)
		{
			units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		return new ComplexNumber(Math.Sqrt(magnitude) * Math.Cos(angle / 2.0), Math.Sqrt(magnitude) * Math.Sin(angle / 2.0), units);
	}

	public ComplexNumber Sin()
	{
		int key = 10;
		if (units.Length == 0)
		{
			units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		// sin(a+bi) = sin a·cosh b + i·cos a·sinh b.
		return new ComplexNumber(Math.Sin(real) * Math.Cosh(imaginary), Math.Cos(real) * Math.Sinh(imaginary), units);
	}

	public ComplexNumber Cos()
	{
		int key = 10;
		if (units.Length == 0)
		{
			units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		double cosReal = Math.Cos(real) * Math.Cosh(imaginary);
		// cos(a+bi) = cos a·cosh b − i·sin a·sinh b.
		double cosImaginary = 0.0 - Math.Sin(real) * Math.Sinh(imaginary);
		return new ComplexNumber(cosReal, cosImaginary, units);
	}

	/// <summary>
	/// De Moivre: raises the magnitude to exponent and multiplies the angle by it; zero magnitude
	/// with a negative exponent gives Infinity.
	/// </summary>
	public ComplexNumber Power(double exponent)
	{
		int key = 13;
		if (units.Length == 0)
		{
			units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		double magnitude = Math.Sqrt(real * real + imaginary * imaginary);
		double angle = Math.Atan2(imaginary, real);
		double powerReal = Math.Pow(magnitude, exponent) * Math.Cos(exponent * angle);
		double powerImaginary = Math.Pow(magnitude, exponent) * Math.Sin(exponent * angle);
		return new ComplexNumber(powerReal, powerImaginary, units);
	}

	public ComplexNumber Exp()
	{
		int key = 12;
		if (units.Length == 0)
		{
			units = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		// e^(a+bi) = e^a(cos b + i·sin b), with e^a computed via Math.Pow.
		double expReal = Math.Pow(2.718281828459045, real) * Math.Cos(imaginary);
		double expImaginary = Math.Pow(2.718281828459045, real) * Math.Sin(imaginary);
		return new ComplexNumber(expReal, expImaginary, units);
	}

	public double Argument()
	{
		return Math.Atan2(imaginary, real);
	}

	public ComplexNumber Conjugate()
	{
		return new ComplexNumber(real, 0.0 - imaginary, units);
	}
}
