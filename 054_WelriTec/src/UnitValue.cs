/*
 * Immutable-looking but mutable struct pairing a double amount with a UnitGraphics unit, for
 * lengths in inches, millimetres, centimetres, points and pixels. Each Get method converts the
 * stored amount through 72 points or 96 pixels per inch, with 25.4 mm and 2.54 cm per inch,
 * without changing the stored value. ConvertTo and the Set methods overwrite it in place.
 * FromString parses a number with an optional unit suffix, and ToString writes the amount in the
 * invariant culture followed by a short suffix.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using WelriTec;

internal struct UnitValue : IFormattable
{
	/// <summary>
	/// Holds the default value: amount 0 and the enum's zero value as its unit.
	/// </summary>
	public static readonly UnitValue Empty;

	private double amount;

	private UnitGraphics unit;

	internal const double PointsPerPoint = 1d;

	internal const double PointsPerInch = 72d;

	/// <summary>
	/// Equals 72 / 25.4, so 10 mm is about 28.35 points.
	/// </summary>
	internal const double PointsPerMillimeter = 2.834645669291339;

	internal const double PointsPerCentimeter = 28.346456692913385;

	internal const double PointsPerPixel = 0.75;

	/// <summary>
	/// Equals 96 / 72, the inverse of PointsPerPixel.
	/// </summary>
	internal const double PixelsPerPoint = 1.3333333333333333;

	internal const double PixelsPerInch = 96d;

	internal const double PixelsPerMillimeter = 3.7795275590551185;

	internal const double PixelsPerCentimeter = 37.79527559055118;

	internal const double PixelsPerPixel = 1d;

	public double GetValue()
	{
		return amount;
	}

	public UnitGraphics GetUnit()
	{
		return unit;
	}

	public UnitValue(double value)
	{
		amount = value;
		unit = UnitGraphics.Point;
	}

	public UnitValue(double value, UnitGraphics unitGraphics)
	{
		// Rejects casts of integers that are not named UnitGraphics members. Without this check,
		// the later switches would reach their default branches and throw.
		if (!Enum.IsDefined(typeof(UnitGraphics), unitGraphics))
		{
			throw new InvalidEnumArgumentException("");
		}
		amount = value;
		unit = unitGraphics;
	}

	public double GetPoints()
	{
		switch (unit)
		{
		case UnitGraphics.Inch:
			return amount * 72.0;
		case UnitGraphics.Millimeter:
			// 25.4 mm gives 25.4 * 72 / 25.4 = 72 points, one inch.
			return amount * 72.0 / 25.4;
		case UnitGraphics.Centimeter:
			return amount * 72.0 / 2.54;
		case UnitGraphics.Presentation:
			// Presentation counts as 96 per inch, so 96 of them become 72 points.
			return amount * 72.0 / 96.0;
		case UnitGraphics.Point:
			return amount;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetPoints(double value)
	{
		amount = value;
		unit = UnitGraphics.Point;
	}

	public double GetInches()
	{
		switch (unit)
		{
		case UnitGraphics.Inch:
			return amount;
		case UnitGraphics.Millimeter:
			return amount / 25.4;
		case UnitGraphics.Centimeter:
			return amount / 2.54;
		case UnitGraphics.Presentation:
			return amount / 96.0;
		case UnitGraphics.Point:
			return amount / 72.0;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetInches(double value)
	{
		amount = value;
		unit = UnitGraphics.Inch;
	}

	public double GetMillimeters()
	{
		switch (unit)
		{
		case UnitGraphics.Inch:
			return amount * 25.4;
		case UnitGraphics.Centimeter:
			return amount * 10.0;
		case UnitGraphics.Presentation:
			return amount * 25.4 / 96.0;
		case UnitGraphics.Point:
			return amount * 25.4 / 72.0;
		case UnitGraphics.Millimeter:
			return amount;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetMillimeters(double value)
	{
		amount = value;
		unit = UnitGraphics.Millimeter;
	}

	public double GetCentimeters()
	{
		switch (unit)
		{
		case UnitGraphics.Inch:
			return amount * 2.54;
		case UnitGraphics.Millimeter:
			return amount / 10.0;
		case UnitGraphics.Presentation:
			return amount * 2.54 / 96.0;
		case UnitGraphics.Point:
			return amount * 2.54 / 72.0;
		case UnitGraphics.Centimeter:
			return amount;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetCentimeters(double value)
	{
		amount = value;
		unit = UnitGraphics.Centimeter;
	}

	public double GetPixels()
	{
		switch (unit)
		{
		case UnitGraphics.Inch:
			return amount * 96.0;
		case UnitGraphics.Centimeter:
			return amount * 96.0 / 2.54;
		case UnitGraphics.Point:
			return amount * 96.0 / 72.0;
		case UnitGraphics.Millimeter:
			return amount * 96.0 / 25.4;
		case UnitGraphics.Presentation:
			return amount;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetPixels(double value)
	{
		amount = value;
		unit = UnitGraphics.Point;
	}

	public string ToString(IFormatProvider provider)
	{
		return amount.ToString(provider) + this.GetUnitSuffix();
	}

	string IFormattable.ToString(string format, IFormatProvider provider)
	{
		return amount.ToString(format, provider) + this.GetUnitSuffix();
	}

	/// <summary>
	/// Uses the invariant culture, so 12.5 mm always prints as "12.5mm", with no space, regardless
	/// of the thread's culture.
	/// </summary>
	public override string ToString()
	{
		return amount.ToString(CultureInfo.InvariantCulture) + this.GetUnitSuffix();
	}

	private string GetUnitSuffix()
	{
		switch (unit)
		{
		case UnitGraphics.Inch:
			return "in";
		case UnitGraphics.Centimeter:
			return "cm";
		case UnitGraphics.Presentation:
			return "pt";
		case UnitGraphics.Point:
			return "";
		case UnitGraphics.Millimeter:
			return "mm";
		default:
			throw new InvalidCastException();
		}
	}

	public static UnitValue FromPoints(double value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Point;
		return result;
	}

	public static UnitValue FromInches(double value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Inch;
		return result;
	}

	public static UnitValue FromMillimeters(double value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Millimeter;
		return result;
	}

	public static UnitValue FromCentimeters(double value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Centimeter;
		return result;
	}

	public static UnitValue FromPixels(double value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Presentation;
		return result;
	}

	/// <summary>
	/// Trace: "  12,5 MM " is trimmed to "12,5 MM", becomes "12.5 MM", the scan stops at the space
	/// (index 4), the amount parses as 12.5, and the suffix "mm" selects Millimeter. A null text
	/// throws NullReferenceException at Trim.
	/// </summary>
	public static UnitValue FromString(string text)
	{
		UnitValue result = default(UnitValue);
		text = text.Trim();
		// Treats a comma as a decimal point so both "2,5" and "2.5" parse. A value with a
		// thousands separator, such as "1,000.5", turns into "1.000.5" and fails to parse.
		text = text.Replace(',', '.');
		int length = text.Length;
		int num = 0;
		while (num < length)
		{
			char c = text[num];
			// The scan keeps only digits, dots and signs. An exponent such as "1e3" stops at 'e',
			// and the unknown suffix "e3" then throws.
			if (!char.IsNumber(c) && c != '.' && c != '+' && c != '-')
			{
				break;
			}
			num++;
		}
		try
		{
			// An empty or sign-only prefix, as in "cm", makes double.Parse throw. That error is
			// wrapped in an ArgumentException.
			result.amount = double.Parse(text.Substring(0, num).Trim(), CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			result.amount = 1.0;
			string message = string.Format("", text);
			throw new ArgumentException(message, ex);
		}
		string suffix = text.Substring(num).Trim().ToLower();
		result.unit = UnitGraphics.Point;
		switch (suffix)
		{
		case "cm":
			result.unit = UnitGraphics.Centimeter;
			break;
		case "in":
			result.unit = UnitGraphics.Inch;
			break;
		case "mm":
			result.unit = UnitGraphics.Millimeter;
			break;
		case "":
		case "pt":
			result.unit = UnitGraphics.Point;
			break;
		case "px":
			result.unit = UnitGraphics.Presentation;
			break;
		default:
			throw new ArgumentException("" + suffix + "");
		}
		return result;
	}

	public static UnitValue FromInt32(int value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Point;
		return result;
	}

	public static UnitValue FromDouble(double value)
	{
		UnitValue result = default(UnitValue);
		result.amount = value;
		result.unit = UnitGraphics.Point;
		return result;
	}

	public static double ToDouble(UnitValue value)
	{
		return value.GetPoints();
	}

	/// <summary>
	/// Equality requires the same unit and the exact same amount, so 1 inch and 72 points are
	/// unequal. Compare GetPoints results to test physical length.
	/// </summary>
	public static bool AreEqual(UnitValue left, UnitValue right)
	{
		if (left.unit == right.unit)
		{
			return left.amount == right.amount;
		}
		return false;
	}

	public static bool AreNotEqual(UnitValue left, UnitValue right)
	{
		return !AreEqual(left, right);
	}

	public override bool Equals(object obj)
	{
		if (obj is UnitValue)
		{
			return AreEqual(this, (UnitValue)obj);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Equal values share amount and unit, so they always produce the same hash, which keeps
		// this consistent with Equals.
		return amount.GetHashCode() ^ unit.GetHashCode();
	}

	public static UnitValue Parse(string text)
	{
		return FromString(text);
	}

	/// <summary>
	/// Rewrites this struct in place. Calling it on a copy, such as a value returned from a
	/// property, leaves the original unchanged. A value already in the target unit returns early
	/// without any conversion. Example: 2 inches converted to Millimeter becomes 50.8.
	/// </summary>
	public void ConvertTo(UnitGraphics target)
	{
		if (unit == target)
		{
			return;
		}
		switch (target)
		{
		case UnitGraphics.Inch:
			// The conversion reads the old unit, so the amount must be computed before the unit
			// field is overwritten.
			amount = this.GetInches();
			unit = UnitGraphics.Inch;
			break;
		case UnitGraphics.Millimeter:
			amount = this.GetMillimeters();
			unit = UnitGraphics.Millimeter;
			break;
		case UnitGraphics.Centimeter:
			amount = this.GetCentimeters();
			unit = UnitGraphics.Centimeter;
			break;
		case UnitGraphics.Presentation:
			amount = this.GetPixels();
			unit = UnitGraphics.Presentation;
			break;
		case UnitGraphics.Point:
			amount = this.GetPoints();
			unit = UnitGraphics.Point;
			break;
		default:
			throw new ArgumentException("" + target + "");
		}
	}
}
