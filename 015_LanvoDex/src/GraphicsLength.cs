/*
 * Stores a length as a magnitude paired with a WPFGraphicsUnit and converts it between points,
 * inches, millimeters, centimeters and Presentation units, which are pixels at 96 per inch. A
 * value keeps its own unit. Each conversion getter computes its result on read from the stored
 * unit, and each setter replaces both fields. ConvertTo rewrites the stored pair by reading the
 * matching getter before it changes the unit. ParseCore splits text into a leading numeric part
 * and a trailing unit suffix. Equality compares unit and magnitude separately, so the same
 * physical length held in two different units is not equal.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using LanvoDex.General.Render.Graphics;

internal struct GraphicsLength : IFormattable
{
	internal const double OneScale = 1.0;

	internal const double PointsPerInch = 72.0;

	internal const double PointsPerMillimeter = 2.834645669291339;

	internal const double PointsPerCentimeter = 28.346456692913385;

	internal const double PixelsToPoints = 0.75;

	internal const double PointsToPixels = 1.3333333333333333;

	internal const double PixelsPerInch = 96.0;

	internal const double PixelsPerMillimeter = 3.7795275590551185;

	internal const double PixelsPerCentimeter = 37.79527559055118;

	internal const double UnitScale = 1.0;

	public static readonly GraphicsLength Empty;

	private double magnitude;

	private WPFGraphicsUnit unit;

	/// <summary>
	/// The one-argument form always means points and skips the enum check made by the two-argument
	/// constructor.
	/// </summary>
	public GraphicsLength(double value)
	{
		magnitude = value;
		unit = WPFGraphicsUnit.Point;
	}

	/// <summary>
	/// Rejects undefined enum values, such as an integer cast to WPFGraphicsUnit, so the conversion
	/// switches never receive an unknown unit from this constructor.
	/// </summary>
	public GraphicsLength(double value, WPFGraphicsUnit unit)
	{
		if (!Enum.IsDefined(typeof(WPFGraphicsUnit), unit))
		{
			throw new InvalidEnumArgumentException("");
		}
		magnitude = value;
		this.unit = unit;
	}

	public double Value
	{
		get
		{
			return magnitude;
		}
	}

	public WPFGraphicsUnit Unit
	{
		get
		{
			return unit;
		}
	}

	/// <summary>
	/// Every conversion goes through 72 points per inch. For example, 10 mm gives 10*72/25.4 ≈
	/// 28.35 pt, and Presentation uses 96 per inch, so 96 px gives 72 pt.
	/// </summary>
	public double Points
	{
		get
		{
			switch (unit)
			{
			case WPFGraphicsUnit.Point:
				return magnitude;
			case WPFGraphicsUnit.Inch:
				return magnitude * 72.0;
			case WPFGraphicsUnit.Millimeter:
				return magnitude * 72.0 / 25.4;
			case WPFGraphicsUnit.Centimeter:
				return magnitude * 72.0 / 2.54;
			case WPFGraphicsUnit.Presentation:
				return magnitude * 72.0 / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
		// The setter does not convert the existing value. It stores the new number and switches
		// the unit to Point, and the other unit setters behave the same way.
		set
		{
			magnitude = value;
			unit = WPFGraphicsUnit.Point;
		}
	}

	public double Inches
	{
		get
		{
			switch (unit)
			{
			case WPFGraphicsUnit.Point:
				return magnitude / 72.0;
			case WPFGraphicsUnit.Inch:
				return magnitude;
			case WPFGraphicsUnit.Millimeter:
				return magnitude / 25.4;
			case WPFGraphicsUnit.Centimeter:
				return magnitude / 2.54;
			case WPFGraphicsUnit.Presentation:
				return magnitude / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
		set
		{
			magnitude = value;
			unit = WPFGraphicsUnit.Inch;
		}
	}

	public double Millimeters
	{
		get
		{
			switch (unit)
			{
			case WPFGraphicsUnit.Point:
				return magnitude * 25.4 / 72.0;
			case WPFGraphicsUnit.Inch:
				return magnitude * 25.4;
			case WPFGraphicsUnit.Millimeter:
				return magnitude;
			case WPFGraphicsUnit.Centimeter:
				return magnitude * 10.0;
			case WPFGraphicsUnit.Presentation:
				return magnitude * 25.4 / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
		set
		{
			magnitude = value;
			unit = WPFGraphicsUnit.Millimeter;
		}
	}

	public double Centimeters
	{
		get
		{
			switch (unit)
			{
			case WPFGraphicsUnit.Point:
				return magnitude * 2.54 / 72.0;
			case WPFGraphicsUnit.Inch:
				return magnitude * 2.54;
			case WPFGraphicsUnit.Millimeter:
				return magnitude / 10.0;
			case WPFGraphicsUnit.Centimeter:
				return magnitude;
			case WPFGraphicsUnit.Presentation:
				return magnitude * 2.54 / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
		set
		{
			magnitude = value;
			unit = WPFGraphicsUnit.Centimeter;
		}
	}

	/// <summary>
	/// At 96 pixels and 72 points per inch, 1 pt gives 96/72 ≈ 1.333 px.
	/// </summary>
	public double Pixels
	{
		get
		{
			switch (unit)
			{
			case WPFGraphicsUnit.Point:
				return magnitude * 96.0 / 72.0;
			case WPFGraphicsUnit.Inch:
				return magnitude * 96.0;
			case WPFGraphicsUnit.Millimeter:
				return magnitude * 96.0 / 25.4;
			case WPFGraphicsUnit.Centimeter:
				return magnitude * 96.0 / 2.54;
			case WPFGraphicsUnit.Presentation:
				return magnitude;
			default:
				throw new InvalidCastException();
			}
		}
		set
		{
			magnitude = value;
			unit = WPFGraphicsUnit.Presentation;
		}
	}

	public string ToString5(IFormatProvider provider)
	{
		return magnitude.ToString(provider) + UnitSuffix();
	}

	string IFormattable.ToString(string format, IFormatProvider provider)
	{
		return magnitude.ToString(format, provider) + UnitSuffix();
	}

	/// <summary>
	/// Uses the invariant culture, so the decimal separator is always '.', which is the form
	/// ParseCore reads back.
	/// </summary>
	public override string ToString()
	{
		return magnitude.ToString(CultureInfo.InvariantCulture) + UnitSuffix();
	}

	private string UnitSuffix()
	{
		switch (unit)
		{
		case WPFGraphicsUnit.Point:
			return "";
		case WPFGraphicsUnit.Inch:
			return "";
		case WPFGraphicsUnit.Millimeter:
			return "";
		case WPFGraphicsUnit.Centimeter:
			return "";
		case WPFGraphicsUnit.Presentation:
			return "";
		default:
			throw new InvalidCastException();
		}
	}

	/// <summary>
	/// The From* factories write both fields directly and skip the enum validation done in the
	/// constructor.
	/// </summary>
	public static GraphicsLength FromPoints(double value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Point;
		return result;
	}

	public static GraphicsLength FromInches(double value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Inch;
		return result;
	}

	public static GraphicsLength FromMillimeters(double value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Millimeter;
		return result;
	}

	public static GraphicsLength FromCentimeters(double value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Centimeter;
		return result;
	}

	public static GraphicsLength FromPixels(double value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Presentation;
		return result;
	}

	public static GraphicsLength ParseCore(string s)
	{
		GraphicsLength result = default(GraphicsLength);
		// Commas become periods, so "2,5cm" parses as 2.5 cm. A grouped number such as "1,000"
		// becomes "1.000" and parses as 1.
		s = s.Trim();
		s = s.Replace(',', '.');
		int length = s.Length;
		int index = 0;
		// Takes the longest prefix made of digits, signs and periods. For "12.5 mm" the scan stops
		// at the space, so index is 4. char.IsNumber also accepts non-ASCII numeric characters,
		// and double.Parse may then reject them.
		while (index < length)
		{
			char c = s[index];
			if (c != '.' && c != '-' && c != '+' && !char.IsNumber(c))
			{
				break;
			}
			index++;
		}
		try
		{
			// An empty prefix or a malformed number such as "--3" makes double.Parse throw. That
			// exception is rethrown as an ArgumentException, with the parse error kept as the
			// inner exception.
			result.magnitude = double.Parse(s.Substring(0, index).Trim(), CultureInfo.InvariantCulture);
		}
		catch (Exception innerException)
		{
			result.magnitude = 1.0;
			string message = string.Format("  ", s);
			throw new ArgumentException(message, innerException);
		}
		// The remainder is trimmed and lowercased, so "12 MM", "12mm" and "12 mm" all match the
		// same case. ToLower here uses the current culture.
		string text = s.Substring(index).Trim().ToLower();
		result.unit = WPFGraphicsUnit.Point;
		switch (text)
		{
		case "cm":
			result.unit = WPFGraphicsUnit.Centimeter;
			break;
		case "in":
			result.unit = WPFGraphicsUnit.Inch;
			break;
		case "mm":
			result.unit = WPFGraphicsUnit.Millimeter;
			break;
		// A bare number with no suffix is read as points.
		case "":
		case "pt":
			result.unit = WPFGraphicsUnit.Point;
			break;
		case "px":
			result.unit = WPFGraphicsUnit.Presentation;
			break;
		default:
			throw new ArgumentException(string.Concat("", text, ""));
		}
		return result;
	}

	public static GraphicsLength FromInt(int value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Point;
		return result;
	}

	public static GraphicsLength FromDouble(double value)
	{
		GraphicsLength result;
		result.magnitude = value;
		result.unit = WPFGraphicsUnit.Point;
		return result;
	}

	/// <summary>
	/// Always returns points, whatever unit is stored.
	/// </summary>
	public static double ToDouble(GraphicsLength length)
	{
		return length.Points;
	}

	/// <summary>
	/// Compares the exact double values with no tolerance, and first requires the same unit. So 1
	/// in compared with 72 pt returns false.
	/// </summary>
	public static bool AreEqual(GraphicsLength left, GraphicsLength right)
	{
		if (left.unit != right.unit)
		{
			return false;
		}
		return left.magnitude == right.magnitude;
	}

	public static bool AreNotEqual(GraphicsLength left, GraphicsLength right)
	{
		return !AreEqual(left, right);
	}

	public override bool Equals(object obj)
	{
		if (obj is GraphicsLength)
		{
			return AreEqual(this, (GraphicsLength)obj);
		}
		return false;
	}

	/// <summary>
	/// Equal values share both the magnitude and the unit, so this XOR hash stays consistent with
	/// AreEqual.
	/// </summary>
	public override int GetHashCode()
	{
		return magnitude.GetHashCode() ^ unit.GetHashCode();
	}

	public static GraphicsLength Parse(string s)
	{
		return ParseCore(s);
	}

	/// <summary>
	/// The stored value changes in place. Calling this on a copy, such as a property result, leaves
	/// the original unchanged.
	/// </summary>
	public void ConvertTo(WPFGraphicsUnit targetUnit)
	{
		if (unit == targetUnit)
		{
			return;
		}
		switch (targetUnit)
		{
		case WPFGraphicsUnit.Point:
			// The getter runs while unit still holds the old unit, so the conversion is correct.
			// Assigning unit first would make the getter return the magnitude unconverted.
			magnitude = Points;
			unit = WPFGraphicsUnit.Point;
			break;
		case WPFGraphicsUnit.Inch:
			magnitude = Inches;
			unit = WPFGraphicsUnit.Inch;
			break;
		case WPFGraphicsUnit.Millimeter:
			magnitude = Millimeters;
			unit = WPFGraphicsUnit.Millimeter;
			break;
		case WPFGraphicsUnit.Centimeter:
			magnitude = Centimeters;
			unit = WPFGraphicsUnit.Centimeter;
			break;
		case WPFGraphicsUnit.Presentation:
			magnitude = Pixels;
			unit = WPFGraphicsUnit.Presentation;
			break;
		default:
			throw new ArgumentException(string.Concat("", targetUnit, ""));
		}
	}
}
