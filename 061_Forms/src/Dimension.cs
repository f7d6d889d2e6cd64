/*
 * Holds a length as a number plus a GraphicsUnit and converts it between points, inches,
 * millimeters, centimeters and Presentation units, where a Presentation unit is a pixel at 96 per
 * inch. Each To* method switches on the stored unit and scales through the inch (72 points, 25.4
 * mm, 2.54 cm, 96 pixels) without changing the instance. ConvertTo and the Set* methods rewrite
 * both fields instead. Parse reads a leading number and an optional unit suffix, and the string
 * methods write the number followed by the same suffix.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Spire.OfficobvoVia.Forms;

internal struct Dimension : IFormattable
{
	internal const double OnePoint = 1.0;

	internal const double PointsPerInch = 72.0;

	internal const double PointsPerMillimeter = 2.834645669291339;

	internal const double PointsPerCentimeter = 28.346456692913385;

	internal const double PointsPerPixel = 0.75;

	internal const double PixelsPerPoint = 1.3333333333333333;

	internal const double DotsPerInch = 96.0;

	internal const double PixelsPerMillimeter = 3.7795275590551185;

	internal const double PixelsPerCentimeter = 37.79527559055118;

	internal const double OnePixel = 1.0;

	/// <summary>
	/// Empty is default(Dimension): value 0 and the enum's zero value as unit. The To* methods and
	/// GetUnitSuffix throw if that zero value is not one of the five handled units.
	/// </summary>
	public static readonly Dimension Empty;

	private double value;

	private GraphicsUnit unit;

	/// <summary>
	/// Skips the enum check because Point is always valid.
	/// </summary>
	public Dimension(double value)
	{
		this.value = value;
		unit = GraphicsUnit.Point;
	}

	public Dimension(double value, GraphicsUnit unit)
	{
		// IsDefined only rejects values outside the enum, so a defined unit other than the five
		// handled ones passes here and throws InvalidCastException later in any conversion or
		// ToString.
		if (!Enum.IsDefined(typeof(GraphicsUnit), unit))
		{
			throw new InvalidEnumArgumentException("type");
		}
		this.value = value;
		this.unit = unit;
	}

	public double GetValue()
	{
		return value;
	}

	public GraphicsUnit GetUnit()
	{
		return unit;
	}

	/// <summary>
	/// Example: 25.4 mm gives 25.4 * 72 / 25.4 = 72 pt, and 96 Presentation units give 72 pt.
	/// </summary>
	public double ToPoints()
	{
		switch (unit)
		{
		case GraphicsUnit.Point:
			return value;
		case GraphicsUnit.Inch:
			return value * 72.0;
		case GraphicsUnit.Millimeter:
			return value * 72.0 / 25.4;
		case GraphicsUnit.Centimeter:
			return value * 72.0 / 2.54;
		case GraphicsUnit.Presentation:
			return value * 72.0 / 96.0;
		default:
			throw new InvalidCastException();
		}
	}

	/// <summary>
	/// Replaces both fields without converting the old value, so 2 cm followed by SetPoints(5)
	/// becomes 5 pt.
	/// </summary>
	public void SetPoints(double newValue)
	{
		value = newValue;
		unit = GraphicsUnit.Point;
	}

	public double ToInches()
	{
		switch (unit)
		{
		case GraphicsUnit.Point:
			return value / 72.0;
		case GraphicsUnit.Inch:
			return value;
		case GraphicsUnit.Millimeter:
			return value / 25.4;
		case GraphicsUnit.Centimeter:
			return value / 2.54;
		case GraphicsUnit.Presentation:
			return value / 96.0;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetInch(double newValue)
	{
		value = newValue;
		unit = GraphicsUnit.Inch;
	}

	public double ToMillimeters()
	{
		switch (unit)
		{
		case GraphicsUnit.Point:
			return value * 25.4 / 72.0;
		case GraphicsUnit.Inch:
			return value * 25.4;
		case GraphicsUnit.Millimeter:
			return value;
		case GraphicsUnit.Centimeter:
			return value * 10.0;
		case GraphicsUnit.Presentation:
			return value * 25.4 / 96.0;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetMillimeter(double newValue)
	{
		value = newValue;
		unit = GraphicsUnit.Millimeter;
	}

	public double ToCentimeters()
	{
		switch (unit)
		{
		case GraphicsUnit.Point:
			return value * 2.54 / 72.0;
		case GraphicsUnit.Inch:
			return value * 2.54;
		case GraphicsUnit.Millimeter:
			return value / 10.0;
		case GraphicsUnit.Centimeter:
			return value;
		case GraphicsUnit.Presentation:
			return value * 2.54 / 96.0;
		default:
			throw new InvalidCastException();
		}
	}

	public void SetCentimeter(double newValue)
	{
		value = newValue;
		unit = GraphicsUnit.Centimeter;
	}

	/// <summary>
	/// Pixels here are Presentation units at 96 per inch, so 1 cm gives 96 / 2.54 ≈ 37.8.
	/// </summary>
	public double ToPixels()
	{
		switch (unit)
		{
		case GraphicsUnit.Point:
			return value * 96.0 / 72.0;
		case GraphicsUnit.Inch:
			return value * 96.0;
		case GraphicsUnit.Millimeter:
			return value * 96.0 / 25.4;
		case GraphicsUnit.Centimeter:
			return value * 96.0 / 2.54;
		case GraphicsUnit.Presentation:
			return value;
		default:
			throw new InvalidCastException();
		}
	}

	public void ResetToPoints(double newValue)
	{
		value = newValue;
		unit = GraphicsUnit.Point;
	}

	/// <summary>
	/// The provider may write a comma as the decimal separator; Parse accepts that because it turns
	/// commas into points.
	/// </summary>
	public string FormatWith(IFormatProvider provider)
	{
		return value.ToString(provider) + GetUnitSuffix();
	}

	string IFormattable.ToString(string format, IFormatProvider formatProvider)
	{
		return value.ToString(format, formatProvider) + GetUnitSuffix();
	}

	public override string ToString()
	{
		// Invariant culture keeps a dot as the decimal separator whatever the thread culture is.
		return value.ToString(CultureInfo.InvariantCulture) + GetUnitSuffix();
	}

	private string GetUnitSuffix()
	{
		switch (unit)
		{
		case GraphicsUnit.Point:
			return "pt";
		case GraphicsUnit.Inch:
			return "in";
		case GraphicsUnit.Millimeter:
			return "mm";
		case GraphicsUnit.Centimeter:
			return "cm";
		case GraphicsUnit.Presentation:
			return "pu";
		default:
			throw new InvalidCastException();
		}
	}

	/// <summary>
	/// Unlike the other factories, this one converts: it stores points at 0.75 per pixel, so 4
	/// pixels become 3 pt rather than a Presentation value.
	/// </summary>
	public static Dimension FromPixels(double amount)
	{
		Dimension result = default(Dimension);
		result.value = amount * PointsPerPixel;
		result.unit = GraphicsUnit.Point;
		return result;
	}

	public static Dimension FromInches(double amount)
	{
		Dimension result = default(Dimension);
		result.value = amount;
		result.unit = GraphicsUnit.Inch;
		return result;
	}

	public static Dimension FromMillimeters(double amount)
	{
		Dimension result = default(Dimension);
		result.value = amount;
		result.unit = GraphicsUnit.Millimeter;
		return result;
	}

	public static Dimension FromCentimeters(double amount)
	{
		Dimension result = default(Dimension);
		result.value = amount;
		result.unit = GraphicsUnit.Centimeter;
		return result;
	}

	public static Dimension FromPresentation(double amount)
	{
		Dimension result = default(Dimension);
		result.value = amount;
		result.unit = GraphicsUnit.Presentation;
		return result;
	}

	/// <summary>
	/// Example: " 12,5 mm " is trimmed and becomes "12.5 mm". The scan stops at the space at index
	/// 4, so the number is 12.5 and the unit is Millimeter.
	/// </summary>
	public static Dimension Parse(string text)
	{
		Dimension result = default(Dimension);
		text = text.Trim();
		text = text.Replace(',', '.');
		int length = text.Length;
		int index = 0;
		while (index < length)
		{
			char c = text[index];
			// Only dots, signs and digits extend the numeric prefix, so an exponent such as
			// "1E3pt" stops at 'E' and "E3pt" then fails as an unknown unit.
			if (c == '.' || c == '-' || c == '+' || char.IsNumber(c))
			{
				index++;
				continue;
			}
			break;
		}
		try
		{
			// An empty or malformed prefix, such as "cm" or "1.2.3", makes double.Parse fail; the
			// failure is rethrown as ArgumentException with the original as its inner exception.
			result.value = double.Parse(text.Substring(0, index).Trim(), CultureInfo.InvariantCulture);
		}
		catch (Exception innerException)
		{
			result.value = 1.0;
			throw new ArgumentException($"String '{text}' is not a valid value for structure 'XUnit'.", innerException);
		}
		string unitText = text.Substring(index).Trim().ToLower();
		result.unit = GraphicsUnit.Point;
		// A missing suffix means points, so "10" parses as 10 pt.
		switch (unitText)
		{
		case "cm":
			result.unit = GraphicsUnit.Centimeter;
			break;
		case "in":
			result.unit = GraphicsUnit.Inch;
			break;
		case "mm":
			result.unit = GraphicsUnit.Millimeter;
			break;
		case "":
		case "pt":
			result.unit = GraphicsUnit.Point;
			break;
		case "pu":
			result.unit = GraphicsUnit.Presentation;
			break;
		default:
			throw new ArgumentException("Unknown unit type: '" + unitText + "'");
		}
		return result;
	}

	public static Dimension FromPoints(int amount)
	{
		Dimension result = default(Dimension);
		result.value = amount;
		result.unit = GraphicsUnit.Point;
		return result;
	}

	public static Dimension FromPoints(double amount)
	{
		Dimension result = default(Dimension);
		result.value = amount;
		result.unit = GraphicsUnit.Point;
		return result;
	}

	public static double ToPointValue(Dimension dimension)
	{
		return dimension.ToPoints();
	}

	/// <summary>
	/// Comparison is exact and unit-sensitive: 1 in and 72 pt are unequal even though ToPoints
	/// gives 72 for both.
	/// </summary>
	public static bool operator ==(Dimension left, Dimension right)
	{
		if (left.unit != right.unit)
		{
			return false;
		}
		return left.value == right.value;
	}

	public static bool operator !=(Dimension left, Dimension right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (obj is Dimension)
		{
			return this == (Dimension)obj;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Equal value and unit always give equal hashes, which is what == requires.
		return value.GetHashCode() ^ unit.GetHashCode();
	}

	public static Dimension FromString(string text)
	{
		return Parse(text);
	}

	/// <summary>
	/// Each branch calls the To* method before overwriting unit, because that method switches on
	/// the old unit. Example: 2.54 cm with target Inch gives 1.0 in.
	/// </summary>
	public void ConvertTo(GraphicsUnit target)
	{
		if (unit == target)
		{
			return;
		}
		switch (target)
		{
		case GraphicsUnit.Point:
			value = ToPoints();
			unit = GraphicsUnit.Point;
			break;
		case GraphicsUnit.Inch:
			value = ToInches();
			unit = GraphicsUnit.Inch;
			break;
		case GraphicsUnit.Millimeter:
			value = ToMillimeters();
			unit = GraphicsUnit.Millimeter;
			break;
		case GraphicsUnit.Centimeter:
			value = ToCentimeters();
			unit = GraphicsUnit.Centimeter;
			break;
		// Presentation is filled from ToPixels, since that method returns Presentation units.
		case GraphicsUnit.Presentation:
			value = ToPixels();
			unit = GraphicsUnit.Presentation;
			break;
		default:
			throw new ArgumentException("Unknown unit type: '" + target + "'");
		}
	}
}
