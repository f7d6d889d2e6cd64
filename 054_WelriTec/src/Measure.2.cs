using System.ComponentModel;
using System;
using System.Globalization;
using Spire.CompoundFile.Doc;
using WelriTec;

/// <summary>
/// Represents a single measurement: value + quantify
/// </summary>
internal struct Measure : IFormattable  
{
	#region Constants
	
	/// <summary>
	/// Default value
	/// </summary>
	internal const double One	= 1;

	/// <summary>
	/// Points in an inch
	/// </summary>
	internal const double PointsPerInch		= 72;
	
	/// <summary>
	/// Points in a millimeter.
	/// </summary>
	internal const double MillimetersPerPoint				= 2.834645669291339;

	/// <summary>
	/// Points in a Cm.
	/// </summary>
	internal const double PointsPerCentimeter			= 28.346456692913385;

	/// <summary>
	/// Points in a pixel
	/// </summary>
	internal const double PointsPerPixel			= 0.75;

	/// <summary>
	/// Pixels in a point
	/// </summary>
	internal const double PixelsPerPoint			= 1.3333333333333333;

	/// <summary>
	/// Pixels in an inch
	/// </summary>
	internal const double PixelsPerInch		= 96;

	/// <summary>
	/// Presentation units in a millimeter.
	/// </summary>
	internal const double PixelsPerMillimeter = 3.7795275590551185;

	/// <summary>
	/// Presentation units in a centimeter.
	/// </summary>
	internal const double PixelsPerCentimeter = 37.79527559055118;

	/// <summary>
	/// Unity
	/// </summary>
	internal const double Unity = 1;
	
	#endregion
    
	#region Type field
	
	/// <summary>
	/// Zero measurement
	/// </summary>
	public static readonly Measure	Zero;

	#endregion  
	#region Member variables

	private double		_value;

	private UnitGraphics	_quantify;
	#endregion

	#region Class constructor
	/// <summary>
	/// Default class constructor
	/// </summary>
	/// <param name="value"></param>
	public Measure(double value)
	{
		_value		= value;
		_quantify	= UnitGraphics.Point;
	}

	/// <summary>
	/// Default class constructor
	/// </summary>
	/// <param name="value"></param>
	/// <param name="quantify"></param>
	public Measure(double value, UnitGraphics quantify)
	{
		if (!Enum.IsDefined(typeof (UnitGraphics), quantify))
		{
			throw new InvalidEnumArgumentException(ClipboardData.b("\u0093", 1));
		}
		_value			= value;
		_quantify		= quantify;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Qty: value; setting it switches the quantify to Points
	/// </summary>
	public double Points
	{
		get
		{
			return _value;
		}
		set
		{
			_value		= value;
			_quantify	= UnitGraphics.Point;
		}
	}

	/// <summary>
	/// Qty: UnitGraphics quantify 
	/// </summary>
	public UnitGraphics Unit
	{
		get
		{
			return _quantify;
		}
	}

	/// <summary>
	/// Qty: Value, downgraded to Points if a mixed type
	/// </summary>
	public double InPoints
	{
		get
		{
			switch (_quantify)
			{
				case UnitGraphics.Point:
					return _value;
				case UnitGraphics.Inch:
					return _value*Measure.PointsPerInch;
				case UnitGraphics.Millimeter:
					return _value * Measure.PointsPerInch / 25.4;
				case UnitGraphics.Centimeter:
					return _value * Measure.PointsPerInch / 2.54;
				case UnitGraphics.Presentation:
					return _value * Measure.PointsPerInch / Measure.PixelsPerInch;
			}
			throw new InvalidCastException();
		}
	}

	/// <summary>
	/// Qty: Value, downgraded to inches if a mixed type
	/// </summary>
	public double InInches
	{
		get
		{
			switch (_quantify)
			{
					case UnitGraphics.Point:
						return _value/Measure.PointsPerInch; 
					case UnitGraphics.Inch:
						return _value;
					case UnitGraphics.Millimeter:
						return _value / 25.4;
					case UnitGraphics.Centimeter:
						return _value / 2.54;
					case UnitGraphics.Presentation:
						return _value/Measure.PixelsPerInch;
			}
			throw new InvalidCastException();
		}
	}

	/// <summary>
	/// Sets the value in inches
	/// </summary>
	public double Inches
	{
		set
		{
			_value		= value;
			_quantify	= UnitGraphics.Inch;
		}
	}

    /// <summary>
    /// Qty: Value, downgraded to Millimeter if a mixed type
    /// </summary>
    public double InMillimeters
    {
        get
        {
            switch (_quantify)
            {
                case UnitGraphics.Point:
                    return _value * 25.4 / Measure.PointsPerInch;
                case UnitGraphics.Inch:
                    return _value * 25.4;
                case UnitGraphics.Millimeter:
                    return _value;
                case UnitGraphics.Centimeter:
                    return _value * 10;
                case UnitGraphics.Presentation:
                    return _value * 25.4 / Measure.PixelsPerInch;
            }
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Sets the value in millimeters
    /// </summary>
    public double Millimeters
    {
        set
        {
            _value = value;
            _quantify = UnitGraphics.Millimeter;
        }
    }

    /// <summary>
    /// Qty: Value, downgraded to Centimeter if a mixed type
    /// </summary>
    public double InCentimeters
    {
        get
        {
            switch (_quantify)
            {
                case UnitGraphics.Point:
                    return _value * 2.54 / Measure.PointsPerInch;
                case UnitGraphics.Inch:
                    return _value * 2.54;
                case UnitGraphics.Millimeter:
                    return _value / 10;
                case UnitGraphics.Centimeter:
                    return _value;
                case UnitGraphics.Presentation:
                    return _value * 2.54 / Measure.PixelsPerInch;
            }
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Sets the value in centimeters
    /// </summary>
    public double Centimeters
    {
        set
        {
            _value = value;
            _quantify = UnitGraphics.Centimeter;
        }
    }

	/// <summary>
	/// Qty: Value, downgraded to Presentation if a mixed type
	/// </summary>
	public double InPixels
	{
		get
		{
			switch (_quantify)
			{
				case UnitGraphics.Point:
					return _value * Measure.PixelsPerInch / Measure.PointsPerInch;
				case UnitGraphics.Inch:
					return _value * Measure.PixelsPerInch;
				case UnitGraphics.Millimeter:
					return _value * Measure.PixelsPerInch / 25.4;
				case UnitGraphics.Centimeter:
					return _value * Measure.PixelsPerInch / 2.54;
				case UnitGraphics.Presentation:
					return _value;
			}
			throw new InvalidCastException();
		}
	}

	/// <summary>
	/// Sets the value in Presentation units
	/// </summary>
	public double Pixels
	{
		set
		{
			_value		= value;
			_quantify	= UnitGraphics.Presentation;
		}
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Formats the value with the specified provider.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <returns></returns>
	public string FormatValue(IFormatProvider provider)
	{
		return _value.ToString(provider) + this.EnumToString();
	}
	/// <summary>
	/// Formats the value with the specified format and provider.
	/// </summary>
	/// <returns></returns>
	string IFormattable.ToString(string format, IFormatProvider provider)
	{
		return _value.ToString(format, provider) + this.EnumToString();
	}
	/// <summary>
	/// Formats the value with the invariant culture.
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		return _value.ToString(CultureInfo.InvariantCulture) + this.EnumToString();
	}
	private string EnumToString()
	{
		switch (_quantify)
		{
			case UnitGraphics.Point:
				return ClipboardData.b("\u00a9", 16);
			case UnitGraphics.Inch:
				return ClipboardData.b("\u00a9", 16);
			case UnitGraphics.Millimeter:
				return ClipboardData.b("\u00a9", 16);
			case UnitGraphics.Centimeter:
				return ClipboardData.b("\u00a9", 16);
			case UnitGraphics.Presentation:
				return ClipboardData.b("\u00a9", 16);
		}
		throw new InvalidCastException();
		
	}

	/// <summary>
	/// Static method to construct a Measure whos Qty is given in Points.	
	/// </summary>
	/// <param name="points"></param>
	/// <returns></returns>
	public static Measure FromPoints(double points)
	{
		Measure d;
		
		d._value	= points;
		d._quantify	= UnitGraphics.Point;
		
		return d;
	}
	
	/// <summary>
	/// Constructor with the Qty supplied as Inches	
	/// </summary>
	/// <param name="inches"></param>
	/// <returns></returns>
	public static Measure FromInches(double inches)
	{
		Measure d;
		
		d._value	= inches;
		d._quantify	= UnitGraphics.Inch;
		
		return d;
	}
    /// <summary>
    /// Constructor with the Qty supplied as Millimeter
    /// </summary>
    /// <param name="Millimeter"></param>
    /// <returns></returns>
    public static Measure FromMillimeters(double Millimeter)
    {
        Measure d;

        d._value = Millimeter;
        d._quantify = UnitGraphics.Millimeter;

        return d;
    }

    /// <summary>
    /// Constructor with the Qty supplied as Centimeter
    /// </summary>
    /// <param name="Centimeter"></param>
    /// <returns></returns>
    public static Measure FromCentimeters(double Centimeter)
    {
        Measure d;

        d._value = Centimeter;
        d._quantify = UnitGraphics.Centimeter;

        return d;
    }

	/// <summary>
	/// Constructor with the Qty supplied as Presentation units	
	/// </summary>
	/// <param name="pres"></param>
	/// <returns></returns>
	public static Measure FromPixels(double pres)
	{
		Measure d;
		
		d._value	= pres;
		d._quantify	= UnitGraphics.Presentation;
		
		return d;
	}
	/// <summary>
	/// Parse the string, creating a Measure from the supplied value
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static Measure Parse(string value)
	{
		Measure result;
		
		value	= value.Trim();
		value	= value.Replace(',', '.');
		
		int length	= value.Length;
		int charPos	= 0;
		
		for(;charPos < length;charPos++)
		{
			char c		= value[charPos];
			
			if (char.IsNumber(c) || c == '-' || c == '+' || c == '.')
				continue;
			
			break;
		}

		try
		{
			result._value = double.Parse(value.Substring(0, charPos).Trim(), CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			result._value = 1;
			string message = string.Format(ClipboardData.b("┤", 10), value);
			throw new ArgumentException(message, ex);
		}

		string measure;
		measure	= value.Substring(charPos).Trim().ToLower();
		result._quantify = UnitGraphics.Point;
		if (measure.Length == 0 || measure == ClipboardData.b("┤", 10))
		{
			result._quantify = UnitGraphics.Point;
		}
		else if (measure == ClipboardData.b("┤", 10))
		{
			result._quantify = UnitGraphics.Inch;
		}
		else if (measure == ClipboardData.b("┤", 10))
		{
			result._quantify = UnitGraphics.Millimeter;
		}
		else if (measure == ClipboardData.b("┤", 10))
		{
			result._quantify = UnitGraphics.Centimeter;
		}
		else if (measure == ClipboardData.b("┤", 10))
		{
			result._quantify = UnitGraphics.Presentation;
		}
		else
		{
			throw new ArgumentException(ClipboardData.b("┤", 10) + measure + ClipboardData.b("┤", 10));
		}
		return result;
	}

	#endregion

	#region Operators
	/// <summary>
	/// Explicit cast operator from int to Measure in Point
	/// </summary>
	/// <param name="from"></param>
	/// <returns></returns>
	public static explicit operator Measure(int from)
	{
		Measure result;
		
		result._value	= from;
		result._quantify	= UnitGraphics.Point;

		return result;
	}

	/// <summary>
	/// Explicit cast operator from double to Measure in Point
	/// </summary>
	/// <param name="from"></param>
	/// <returns></returns>
	public static explicit operator Measure(double from)
	{
		Measure result;

		result._value	= from;
		result._quantify	= UnitGraphics.Point;

		return result;
	}

	/// <summary>
	/// Explicit cast operator from Measure to double in POint (double)result is equivalent to result.InPoints
	/// </summary>
	/// <param name="from"></param>
	/// <returns></returns>
	public static explicit operator double(Measure from)
	{
		return from.InPoints;
	}

	/// <summary>
	/// equivalency operator
	/// </summary>
	/// <param name="left">left operand</param>
	/// <param name="right">right operand</param>
	/// <returns></returns>
	public static bool operator == (Measure left, Measure right)
	{
		if (left._quantify == right._quantify)
			return left._value == right._value;
		
		return false;
	}

	public static bool operator != (Measure left, Measure right)
	{
		return !(left==right);
	}

	public override bool Equals (object obj)
	{
		if (!(obj is Measure))
			return false;

		return this == (Measure)obj;
	}

	public override int GetHashCode()
	{
		return _value.GetHashCode() ^ _quantify.GetHashCode();
	}

	public static Measure FromText(string value)
	{
		return Parse(value);
	}
	
	/// <summary>
	/// Converts the value to the supplied UnitGraphics and switches the quantify to it.
	/// </summary>
	/// <param name="quantify"></param>
	public void ConvertTo(UnitGraphics quantify)
	{
		if (_quantify == quantify)
			return;
		switch (quantify)
		{
			case UnitGraphics.Point:
				_value = this.InPoints;
				break;
			case UnitGraphics.Inch:
				_value	= this.InInches;
				break;
			case UnitGraphics.Millimeter:
				_value = this.InMillimeters;
				break;
			case UnitGraphics.Centimeter:
				_value = this.InCentimeters;
				break;
			case UnitGraphics.Presentation:
				_value	= this.InPixels;
				break;
			default:
				throw new ArgumentException(ClipboardData.b("\u0093", 1) + quantify + ClipboardData.b("\u0093", 1));
		}
		_quantify = quantify;
	}

	#endregion
}
