/*
 * Holds a length as a raw number plus the unit it was given in, and converts only when read: each
 * unit property switches on the stored unit and scales through inches, taking one inch as 72
 * points, 25.4 millimeters, 2.54 centimeters or 96 presentation units. The unit setters and the
 * From factories store a number without converting it, while ConvertTo rewrites the stored pair
 * into another unit. Parse turns text such as "12,5 mm" into a value and keeps its table of unit
 * names in the shared UnitNames.hq dictionary after first use. Text output appends a short unit
 * suffix, and equality compares the stored pair rather than the physical length.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using WelriTec.Utility;
using Spire.DorveLioer;

/// <summary>
/// Unit struct
/// </summary>
internal struct Measure : System.IFormattable 
{
	/// <summary>
	/// Ratios between units; the millimeter and centimeter ones equal 72 or 96 divided by 25.4 or
	/// 2.54, e.g. 72 / 25.4 ≈ 2.8346 points per millimeter.
	/// </summary>
	internal const double	OneInch				= 1.0;
	internal const double	PointsPerInch		= 72.0;
	internal const double	PointsPerMillimeter	= 2.834645669291339;
	internal const double	PointsPerCentimeter	= 28.346456692913385;
	internal const double	PointsPerPixel		= 0.75;
	internal const double	PixelsPerPoint		= 1.3333333333333333;
	internal const double	PixelsPerInch		= 96.0;
	internal const double	PixelsPerMillimeter	= 3.7795275590551185;
	internal const double	PixelsPerCentimeter	= 37.79527559055118;
	internal const double	UnitScale			= 1.0;

	/// <summary>
	/// Default value: a zero number with the enum's default unit.
	/// </summary>
	public static readonly Measure Empty;

	private double						 value;
	private GraphicsUnit				 unit;

	/// <summary>
	/// A bare number is taken as points.
	/// </summary>
	public Measure(double value)
	{
		this.value			= value;
		this.unit			= GraphicsUnit.Point;
	}

	/// <summary>
	/// Only defined enum members are accepted, so an arbitrary integer cast to the enum throws. A
	/// defined unit other than the five handled by the getters is still stored, and those getters
	/// then throw InvalidCastException.
	/// </summary>
	public Measure(double value, GraphicsUnit unit)
	{
		if (!Enum.IsDefined(typeof(GraphicsUnit), (object) unit))
		{
			throw new System.ComponentModel.InvalidEnumArgumentException("unit");
		}
		this.value			= value;
		this.unit			= unit;
	}
    
  
	public double						 Value
	{
		get { return this.value; }
	}
    
	public GraphicsUnit					 Unit
	{
		get { return this.unit; }
	}

	/// <summary>
	/// Converts the stored number to points; e.g. 10 millimeters give 10 * 72 / 25.4 ≈ 28.35, and
	/// 96 presentation units give 72.
	/// </summary>
	public double						 Point
	{
		get
		{
			switch (this.unit)
			{
				case GraphicsUnit.Point:
					return this.value;
				case GraphicsUnit.Inch:
					return this.value * PointsPerInch;
				case GraphicsUnit.Millimeter:
					return ((this.value * PointsPerInch) / 25.4);
				case GraphicsUnit.Centimeter:
					return ((this.value * PointsPerInch) / 2.54);
				case GraphicsUnit.Presentation:
					return ((this.value * PointsPerInch) / PixelsPerInch);
			}
			throw new InvalidCastException();
		}
		// Replaces both fields rather than converting: assigning 12 makes this 12 points whatever
		// the previous unit was.
		set
		{
			this.value = value;
			this.unit = GraphicsUnit.Point;
		}
	}
    

	/// <summary>
	/// Divides down to inches; e.g. 36 points give 0.5 and 5.08 centimeters give 2.
	/// </summary>
	public double						 Inch
	{
		get
		{
			switch (this.unit)
			{
				case GraphicsUnit.Point:
					return (this.value / PointsPerInch);
				case GraphicsUnit.Inch:
					return this.value;
				case GraphicsUnit.Millimeter:
					return (this.value / 25.4);
				case GraphicsUnit.Centimeter:
					return (this.value / 2.54);
				case GraphicsUnit.Presentation:
					return (this.value / PixelsPerInch);
			}
			throw new InvalidCastException();
		}
		set
		{
			this.value = value;
			this.unit = GraphicsUnit.Inch;
		}
	}

	/// <summary>
	/// e.g. 1 inch gives 25.4 and 3 centimeters give 30.
	/// </summary>
	public double						 Millimeter
	{
		get
		{
			switch (this.unit)
			{
				case GraphicsUnit.Point:
					return ((this.value / PointsPerInch) * 25.4);
				case GraphicsUnit.Inch:
					return (this.value * 25.4);
				case GraphicsUnit.Millimeter:
					return this.value;
				case GraphicsUnit.Centimeter:
					return (this.value * 10.0);
				case GraphicsUnit.Presentation:
					return ((this.value / PixelsPerInch) * 25.4);
			}
			throw new InvalidCastException();
		}
		set
		{
			this.value = value;
			this.unit = GraphicsUnit.Millimeter;
		}
	}

	/// <summary>
	/// e.g. 72 points give 2.54 and 15 millimeters give 1.5.
	/// </summary>
	public double						 Centimeter
	{
		get
		{
			switch (this.unit)
			{
				case GraphicsUnit.Point:
					return (this.value * 2.54 / PointsPerInch);
				case GraphicsUnit.Inch:
					return this.value * 2.54;
				case GraphicsUnit.Millimeter:
					return (this.value / 10.0);
				case GraphicsUnit.Centimeter:
					return this.value;
				case GraphicsUnit.Presentation:
					return this.value * 2.54 / PixelsPerInch;
			}
			throw new InvalidCastException();
		}
		set
		{
			this.value = value;
			this.unit = GraphicsUnit.Centimeter;
		}
	}
    
	/// <summary>
	/// e.g. 72 points give 96 and 25.4 millimeters give 96.
	/// </summary>
	public double						 Presentation
	{
		get
		{
			switch (this.unit)
			{
				case GraphicsUnit.Point:
					return (this.value / PointsPerInch) * 96.0;
				case GraphicsUnit.Inch:
					return (this.value * 96.0);
				case GraphicsUnit.Millimeter:
					return this.value * 96.0 / 25.4;
				case GraphicsUnit.Centimeter:
					return (this.value * 96.0 / 2.54);
				case GraphicsUnit.Presentation:
					return (this.value);
			}
			throw new InvalidCastException();
		}
        
		set
		{
			this.value = value;
			this.unit = GraphicsUnit.Presentation;
            
		}
	}

	/// <summary>
	/// Uses the provider's number formatting; the suffix follows with no space, and points get no
	/// suffix, so 12 points print as "12".
	/// </summary>
	public string Format(IFormatProvider provider)
	{
		return this.value.ToString(provider) + this.UnitSuffix();
	}

	/// <summary>
	/// Explicit interface member, reached through composite formatting such as string.Format; the
	/// format string applies to the number only.
	/// </summary>
	string IFormattable.ToString(string format, IFormatProvider provider)
	{
		return this.value.ToString(format, provider) + this.UnitSuffix();
	}
	/// <summary>
	/// Culture-independent, so the decimal separator is always a dot.
	/// </summary>
	public override string ToString()
	{
		return this.value.ToString(CultureInfo.InvariantCulture) + this.UnitSuffix();
	}

	private string UnitSuffix()
	{
		switch (this.unit)
		{
			case GraphicsUnit.Point:
				return "";
			case GraphicsUnit.Inch:
				return "in";
			case GraphicsUnit.Millimeter:
				return "mm";
			case GraphicsUnit.Centimeter:
				return "cm";
			case GraphicsUnit.Presentation:
				return "px";
		}
		throw new InvalidCastException();
	}

	/// <summary>
	/// Each factory sets both fields directly and skips the constructor's enum check, since its
	/// unit is a fixed member.
	/// </summary>
	public static Measure FromPoints(double value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Point;
		return item;
	}

	public static Measure FromInches(double value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Inch;
		return item;
	}

	public static Measure FromMillimeters(double value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Millimeter;
		return item;
	}

	public static Measure FromCentimeters(double value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Centimeter;
		return item;
	}

	public static Measure FromPresentation(double value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Presentation;
		return item;
	}

	/// <summary>
	/// Trace: "12,5 mm" is trimmed and its comma made a dot, the scan stops at the space (index 4),
	/// "12.5" is parsed, and "mm" selects Millimeter. Because every comma becomes a dot, a comma is
	/// read only as a decimal separator.
	/// </summary>
	public static Measure Parse(string text)
	{
		Measure measure = new Measure();
		text				= text.Trim();
		text				= text.Replace(',', '.');
		int	length			= text.Length;
		int index			= 0x00;
		int unitIndex;
		char	ch;
		// Collects the longest leading run of digits, signs and dots, so the number must come
		// first; char.IsNumber also admits other Unicode numeric characters.
		while(index < length)
		{
			ch				= text[index];
			if (((!char.IsNumber(ch)) && (ch != '-')) && ((ch != '+') && (ch != '.')))
			{
				break;
			}
			index++;
		}

		try
		{
			// An empty or malformed number, as from " mm" or "1.2.3", makes double.Parse throw,
			// and that is rewrapped as an ArgumentException whose message includes the text.
			measure.value = double.Parse (text.Substring(0, index).Trim(), CultureInfo.InvariantCulture);
		}
		catch(Exception exception)
		{
			measure.value = 1.0;
			string message = string.Format(PrintHelper.GetString("ec"), text);
			throw new ArgumentException(message, exception);
		}

        
		// Lower-cased so unit names match regardless of case, e.g. "MM" as "mm".
		string unitText = text.Substring(index).Trim().ToLower();
		measure.unit = GraphicsUnit.Point;
		
		// The name table is built on the first call and reused by later calls through the shared
		// field.
		if (UnitNames.hq == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add("cm", 0);
			dictionary.Add("in", 1);
			dictionary.Add("mm", 2);
			// Empty unit text, a bare number, selects Point.
			dictionary.Add("", 3);
			dictionary.Add("px", 4);
			dictionary.Add("pt", 5);
			UnitNames.hq = dictionary;
		}
		if (UnitNames.hq.TryGetValue(unitText, out unitIndex))
		{
			switch (unitIndex)
			{
				case 0x00:
					measure.unit = GraphicsUnit.Centimeter;
					return measure;

				case 0x01:
					measure.unit = GraphicsUnit.Inch;
					return measure;

				case 0x02:
					measure.unit = GraphicsUnit.Millimeter;
					return measure;

				case 0x03:
				case 0x04:
					measure.unit = GraphicsUnit.Point;
					return measure;

				case 0x05:
					measure.unit = GraphicsUnit.Presentation;
					return measure;
			}
		}
		// Reached when the unit text is not in the table, e.g. "12 ft".
		throw new ArgumentException(PrintHelper.GetString("ed") + unitText + PrintHelper.GetString("ee"));
	}

	/// <summary>
	/// Integer arguments bind to this overload; the int widens to double exactly.
	/// </summary>
	public static Measure FromPoints(int value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Point;
		return item;
	}

	public static Measure FromPoints2(double value)
	{
		Measure item;
		item.value = value;
		item.unit = GraphicsUnit.Point;
		return item;
	}

	public static double ToPoints(Measure measure)
	{
		return measure.Point;
	}

	/// <summary>
	/// Compares the stored pair, not the length: 72 points and 1 inch are not equal.
	/// </summary>
	public static bool AreEqual(Measure left, Measure right)
	{
		if (left.unit == right.unit)
		{
			return (left.value == right.value);
		}
		return false;
	}

	public static bool AreNotEqual(Measure left, Measure right)
	{
		return !AreEqual(left, right);
	}

	public override bool Equals(object obj)
	{
		if (obj is Measure)
		{
			return AreEqual(this, (Measure) obj);
		}
		return false;
	}
	/// <summary>
	/// Combines the same two fields that Equals compares, so equal values hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return (this.value.GetHashCode() ^ this.unit.GetHashCode());
	}

	public static Measure FromString(string text)
	{
		Measure item = Parse(text);
		return item;
	}

	/// <summary>
	/// Mutates this instance; called on a copy, such as a struct returned from a property, it
	/// leaves the original unchanged.
	/// </summary>
	public void ConvertTo(GraphicsUnit targetUnit)
	{
		if (this.unit == targetUnit)
		{
			return;
		}
		switch (targetUnit)
		{
			
			case GraphicsUnit.Point:
			{
				// The getter reads the old unit, so the number must be converted before the unit
				// field is overwritten; e.g. 1 inch becomes 72 and only then is marked Point.
				// Swapping the two steps would leave 1 point.
				this.value			= this.Point;
				this.unit			= GraphicsUnit.Point;
			}
			return;

			case GraphicsUnit.Inch:
			{
				this.value			= this.Inch;
				this.unit			= GraphicsUnit.Inch;
			}
			return;

			case GraphicsUnit.Millimeter:
			{
				this.value		= this.Millimeter;
				this.unit		= GraphicsUnit.Millimeter;
			}
			return;

			case GraphicsUnit.Centimeter:
			{
				this.value		= this.Centimeter;
				this.unit		= GraphicsUnit.Centimeter;
			} 
			return;

			case GraphicsUnit.Presentation:
			{
				this.value		= this.Presentation;
				this.unit		= GraphicsUnit.Presentation;
			}
			return;
		}
		// Reached for a target unit other than the five handled here; the stored pair is left as
		// it was.
		throw new ArgumentException(PrintHelper.GetString("eb") + targetUnit + PrintHelper.GetString("ee"));
	}
}
