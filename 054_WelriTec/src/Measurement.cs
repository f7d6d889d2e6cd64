/*
 * Holds a length as a number paired with a UnitGraphics unit, and converts it on demand between
 * points, inches, millimeters, centimeters and presentation units, using 72 points and 96
 * presentation units per inch. Values come from the constructors, the From* factories or Parse,
 * which reads text such as "12.5 mm". The per-unit getters convert without changing the stored
 * pair, while the Set* methods and ConvertTo overwrite it. Formatting appends a unit suffix to the
 * number. Equality compares the stored value and unit exactly, so 1in and 72pt are not equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using WelriTec;

internal struct Measurement : IFormattable
{
	internal const double Identity = 1.0;

	internal const double PointsPerInch = 72.0;

	internal const double MillimetersPerPoint = 2.834645669291339;

	internal const double PointsPerCentimeter = 28.346456692913385;

	internal const double PointsPerPixel = 0.75;

	internal const double PixelsPerPoint = 1.3333333333333333;

	internal const double PixelsPerInch = 96.0;

	internal const double PixelsPerMillimeter = 3.7795275590551185;

	internal const double PixelsPerCentimeter = 37.79527559055118;

	internal const double PicasPerPica = 1.0;

	/// <summary>
	/// Left at its default, so it is 0 with unit Point, the enum's first member.
	/// </summary>
	public static readonly Measurement Empty;

	private double value;

	private UnitGraphics unit;

	/// <summary>
	/// Always stores the value as points, so the unit needs no check here.
	/// </summary>
	public Measurement(double value)
	{
		this.value = value;
		this.unit = UnitGraphics.Point;
	}

	public Measurement(double value, UnitGraphics unit)
	{
		// Rejects casts such as (UnitGraphics)9, which would otherwise make every getter, ToString
		// and ConvertTo throw.
		bool flag = !Enum.IsDefined(typeof(UnitGraphics), unit);
		if (flag)
		{
			throw new InvalidEnumArgumentException("unit");
		}
		this.value = value;
		this.unit = unit;
	}

	public double Value
	{
		get
		{
			return this.value;
		}
	}

	public UnitGraphics Unit
	{
		get
		{
			return this.unit;
		}
	}

	/// <summary>
	/// Converts through inches: 2.54cm gives 2.54*72/2.54 = 72 points, and 96 presentation units
	/// give 72 points.
	/// </summary>
	public double Points
	{
		get
		{
			switch (this.Unit)
			{
			case UnitGraphics.Point:
				return this.Value;
			case UnitGraphics.Inch:
				return this.Value * 72.0;
			case UnitGraphics.Millimeter:
				return this.Value * 72.0 / 25.4;
			case UnitGraphics.Centimeter:
				return this.Value * 72.0 / 2.54;
			case UnitGraphics.Presentation:
				return this.Value * 72.0 / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
	}

	/// <summary>
	/// Same effect as SetPoints: it replaces both value and unit, so the previous unit is
	/// discarded, not converted.
	/// </summary>
	public void SetValue(double value)
	{
		this.value = value;
		this.unit = UnitGraphics.Point;
	}

	public double Inches
	{
		get
		{
			switch (this.Unit)
			{
			case UnitGraphics.Point:
				return this.Value / 72.0;
			case UnitGraphics.Inch:
				return this.Value;
			case UnitGraphics.Millimeter:
				return this.Value / 25.4;
			case UnitGraphics.Centimeter:
				return this.Value / 2.54;
			case UnitGraphics.Presentation:
				return this.Value / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
	}

	public void SetInches(double value)
	{
		this.value = value;
		this.unit = UnitGraphics.Inch;
	}

	/// <summary>
	/// Example: 72pt gives 72*25.4/72 = 25.4mm, and 1cm gives 10mm.
	/// </summary>
	public double Millimeters
	{
		get
		{
			switch (this.Unit)
			{
			case UnitGraphics.Point:
				return this.Value * 25.4 / 72.0;
			case UnitGraphics.Inch:
				return this.Value * 25.4;
			case UnitGraphics.Millimeter:
				return this.Value;
			case UnitGraphics.Centimeter:
				return this.Value * 10.0;
			case UnitGraphics.Presentation:
				return this.Value * 25.4 / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
	}

	public void SetMillimeters(double value)
	{
		this.value = value;
		this.unit = UnitGraphics.Millimeter;
	}

	public double Centimeters
	{
		get
		{
			switch (this.Unit)
			{
			case UnitGraphics.Point:
				return this.Value * 2.54 / 72.0;
			case UnitGraphics.Inch:
				return this.Value * 2.54;
			case UnitGraphics.Millimeter:
				return this.Value / 10.0;
			case UnitGraphics.Centimeter:
				return this.Value;
			case UnitGraphics.Presentation:
				return this.Value * 2.54 / 96.0;
			default:
				throw new InvalidCastException();
			}
		}
	}

	public void SetCentimeters(double value)
	{
		this.value = value;
		this.unit = UnitGraphics.Centimeter;
	}

	/// <summary>
	/// Presentation units are returned unchanged, so they count as pixels at 96 per inch; 3pt gives
	/// 3*96/72 = 4.
	/// </summary>
	public double Pixels
	{
		get
		{
			switch (this.Unit)
			{
			case UnitGraphics.Point:
				return this.Value * 96.0 / 72.0;
			case UnitGraphics.Inch:
				return this.Value * 96.0;
			case UnitGraphics.Millimeter:
				return this.Value * 96.0 / 25.4;
			case UnitGraphics.Centimeter:
				return this.Value * 96.0 / 2.54;
			case UnitGraphics.Presentation:
				return this.Value;
			default:
				throw new InvalidCastException();
			}
		}
	}

	public void SetPoints(double value)
	{
		this.value = value;
		this.unit = UnitGraphics.Point;
	}

	/// <summary>
	/// Formats only the number with the provider; the suffix is appended with no space, as in
	/// 12.5mm.
	/// </summary>
	public string FormatWith(IFormatProvider provider)
	{
		return this.value.ToString(provider) + this.GetUnitSuffix();
	}

	string IFormattable.ToString(string format, IFormatProvider provider)
	{
		return this.value.ToString(format, provider) + this.GetUnitSuffix();
	}

	/// <summary>
	/// Uses the invariant culture, so the decimal separator is always a period, which Parse reads
	/// back.
	/// </summary>
	public override string ToString()
	{
		return this.value.ToString(CultureInfo.InvariantCulture) + this.GetUnitSuffix();
	}

	/// <summary>
	/// Supplies the suffix used by all three formatting methods, and throws for a unit value
	/// outside the enum.
	/// </summary>
	private string GetUnitSuffix()
	{
		switch (this.Unit)
		{
		case UnitGraphics.Point:
			return "pt";
		case UnitGraphics.Inch:
			return "in";
		case UnitGraphics.Millimeter:
			return "mm";
		case UnitGraphics.Centimeter:
			return "cm";
		case UnitGraphics.Presentation:
			return "pres";
		default:
			throw new InvalidCastException();
		}
	}

	public static Measurement FromPoints(double value)
	{
		return new Measurement(value, UnitGraphics.Point);
	}

	public static Measurement FromInches(double value)
	{
		return new Measurement(value, UnitGraphics.Inch);
	}

	public static Measurement FromMillimeters(double value)
	{
		return new Measurement(value, UnitGraphics.Millimeter);
	}

	public static Measurement FromCentimeters(double value)
	{
		return new Measurement(value, UnitGraphics.Centimeter);
	}

	public static Measurement FromPresentation(double value)
	{
		return new Measurement(value, UnitGraphics.Presentation);
	}

	/// <summary>
	/// Reads a leading number, then a unit name. Example: " 1,5 CM " is trimmed, the comma becomes
	/// a period, the scan stops at the space after "1.5", and "cm" is the lowercased remainder.
	/// </summary>
	public static Measurement Parse(string text)
	{
		text = text.Trim();
		// A comma is read as the decimal point by the invariant-culture parse below, the same as a
		// period.
		text = text.Replace(',', '.');
		int length = text.Length;
		int position = 0;
		// Only digits, periods and signs are scanned, so the number must come first; an exponent
		// letter, as in 1e3, ends the scan.
		while (position < length && (char.IsNumber(text[position]) || text[position] == '.' || text[position] == '+' || text[position] == '-'))
		{
			position++;
		}
		Measurement result = default(Measurement);
		try
		{
			// An empty prefix, as in "mm" alone, or a malformed one such as "1.2.3" fails here and
			// is rethrown as ArgumentException with the original as inner exception.
			result.value = double.Parse(text.Substring(0, position).Trim(), CultureInfo.InvariantCulture);
		}
		catch (Exception exception)
		{
			throw new ArgumentException(string.Format("Unable to parse measurement: {0}", text), exception);
		}
		// A unit is required: an empty remainder, as for "12", is not in the table and throws
		// below.
		string unitText = text.Substring(position).Trim().ToLower();
		result.unit = UnitGraphics.Point;
		// The name-to-index table is built on first use and kept in a shared static field for
		// later calls.
		if (LookupTables.ahzw == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add("pt", 0);
			dictionary.Add("in", 1);
			dictionary.Add("mm", 2);
			dictionary.Add("cap", 3);
			dictionary.Add("cm", 4);
			dictionary.Add("pres", 5);
			LookupTables.ahzw = dictionary;
		}
		int index;
		if (!LookupTables.ahzw.TryGetValue(unitText, out index))
		{
			throw new ArgumentException("Unable to parse unit: " + unitText);
		}
		switch (index)
		{
		case 0:
			result.unit = UnitGraphics.Centimeter;
			break;
		case 1:
			result.unit = UnitGraphics.Inch;
			break;
		case 2:
			result.unit = UnitGraphics.Millimeter;
			break;
		case 3:
			result.unit = UnitGraphics.Point;
			break;
		case 4:
			result.unit = UnitGraphics.Point;
			break;
		case 5:
			result.unit = UnitGraphics.Presentation;
			break;
		default:
			throw new ArgumentException("Unable to parse unit: " + unitText);
		}
		return result;
	}

	public static Measurement FromInt(int value)
	{
		return new Measurement(value, UnitGraphics.Point);
	}

	public static Measurement FromValue(double value)
	{
		return new Measurement(value, UnitGraphics.Point);
	}

	public static double ToPoints(Measurement measurement)
	{
		return measurement.Points;
	}

	/// <summary>
	/// Compares both fields exactly with no unit conversion; a NaN value never equals itself here.
	/// </summary>
	public static bool AreEqual(Measurement left, Measurement right)
	{
		return left.unit == right.unit && left.value == right.value;
	}

	public static bool AreNotEqual(Measurement left, Measurement right)
	{
		return !Measurement.AreEqual(left, right);
	}

	public override bool Equals(object obj)
	{
		bool flag = !(obj is Measurement);
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			result = Measurement.AreEqual(this, (Measurement)obj);
		}
		return result;
	}

	public override int GetHashCode()
	{
		return this.value.GetHashCode() ^ this.unit.GetHashCode();
	}

	public static Measurement Create(string text)
	{
		return Measurement.Parse(text);
	}

	/// <summary>
	/// Mutates this instance; on a copy, such as one read from a property or a readonly field, only
	/// the copy changes.
	/// </summary>
	public void ConvertTo(UnitGraphics targetUnit)
	{
		// Returns early when already in the target unit, leaving the value untouched.
		bool flag = this.unit == targetUnit;
		if (flag)
		{
			return;
		}
		switch (targetUnit)
		{
		case UnitGraphics.Point:
			// The getter reads the old unit, so the value must be computed before the unit is
			// overwritten; 1in becomes 72 with unit Point.
			this.value = this.Points;
			this.unit = UnitGraphics.Point;
			return;
		case UnitGraphics.Inch:
			this.value = this.Inches;
			this.unit = UnitGraphics.Inch;
			return;
		case UnitGraphics.Millimeter:
			this.value = this.Millimeters;
			this.unit = UnitGraphics.Millimeter;
			return;
		case UnitGraphics.Centimeter:
			this.value = this.Centimeters;
			this.unit = UnitGraphics.Centimeter;
			return;
		case UnitGraphics.Presentation:
			// Presentation values come from Pixels, so 1in becomes 96pres.
			this.value = this.Pixels;
			this.unit = UnitGraphics.Presentation;
			return;
		default:
			throw new ArgumentException("Unable to convert to unknown unit type: " + targetUnit);
		}
	}
}
