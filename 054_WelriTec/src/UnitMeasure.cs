using System;
using System.Globalization;
using WelriTec;

internal struct UnitMeasure : IFormattable
{

    #region fields

    internal const double PointScale = 1d;
    internal const double PointsPerInch = 72d;
    internal const double PointsPerMillimeter = 2.834645669291339;
    internal const double PointsPerCentimeter = 28.346456692913385;
    internal const double PixelsToPoints = 0.75;
    internal const double PointsToPixels = 1.3333333333333333;
    internal const double PixelsPerInch = 96d;
    internal const double PixelsPerMillimeter = 3.7795275590551185;
    internal const double PixelsPerCentimeter = 37.79527559055118;
    internal const double IdentityScale = 1d;

    private double _value;
    private UnitGraphics _units;
    #endregion

    #region constructors

    /// <summary>
    /// An empty measure.
    /// </summary>
    public static readonly UnitMeasure Empty;
    /// <summary>
    /// Instantiates a new instance of the UnitMeasure structure as measured in points.
    /// </summary>
    /// <param name="value">Specifies the length of the object.</param>
    public UnitMeasure(double value)
    {
        _value = value;
        _units = UnitGraphics.Point;
    }

    /// <summary>
    /// Instantiates a new instance of the UnitMeasure structure.
    /// </summary>
    /// <param name="value">Specifies the length of the object.</param>
    /// <param name="units">Specifies the UnitGraphics used to measure length of the object.</param>
    /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
    ///   The<paramref name="units" /> parameter is not an enumerator of type UnitGraphics.
    ///   </exception>
    public UnitMeasure(double value, UnitGraphics units)
    {
        if (!Enum.IsDefined(typeof(UnitGraphics), units))
            throw new System.ComponentModel.InvalidEnumArgumentException("units");
        _value = value;
        _units = units;
    }

    #endregion

    #region properties

    #region point

    /// <summary>
    /// Gets the length value; setting it measures the object in points.
    /// </summary>
    public double Value
    {
        get { return _value; }
        set
        {
            _value = value;
            _units = UnitGraphics.Point;
        }
    }

    /// <summary>
    /// Gets the unit the length is measured in.
    /// </summary>
    public UnitGraphics Unit
    {
        get { return _units; }
    }

    /// <summary>
    /// Gets the length of the object in points.
    /// </summary>
    /// <exception cref="T:System.InvalidCastException">The unit is not supported.</exception>
    public double Points
    {
        get
        {
            switch (_units)
            {
                case UnitGraphics.Point:
                    return _value;
                case UnitGraphics.Inch:
                    return _value * PointsPerInch;
                case UnitGraphics.Millimeter:
                    return _value * PointsPerInch / 25.4;
                case UnitGraphics.Centimeter:
                    return _value * PointsPerInch / 2.54;
                case UnitGraphics.Presentation:
                    return _value * PointsPerInch / PixelsPerInch;
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            _value = value;
            _units = UnitGraphics.Point;
        }
    }

    #endregion

    #region inch

    /// <summary>
    /// Gets the length of the object in inches.
    /// </summary>
    /// <exception cref="T:System.InvalidCastException">The unit is not supported.</exception>
    public double Inches
    {
        get
        {
            switch (_units)
            {
                case UnitGraphics.Point:
                    return _value / PointsPerInch;
                case UnitGraphics.Inch:
                    return _value;
                case UnitGraphics.Millimeter:
                    return _value / 25.4;
                case UnitGraphics.Centimeter:
                    return _value / 2.54;
                case UnitGraphics.Presentation:
                    return _value / PixelsPerInch;
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            _value = value;
            _units = UnitGraphics.Inch;
        }
    }

    #endregion

    #region millimeter

    /// <summary>
    /// Gets the length of the object in millimeters.
    /// </summary>
    /// <exception cref="T:System.InvalidCastException">The unit is not supported.</exception>
    public double Millimeters
    {
        get
        {
            switch (_units)
            {
                case UnitGraphics.Point:
                    return _value * 25.4 / PointsPerInch;
                case UnitGraphics.Inch:
                    return _value * 25.4;
                case UnitGraphics.Millimeter:
                    return _value;
                case UnitGraphics.Centimeter:
                    return _value * 10d;
                case UnitGraphics.Presentation:
                    return _value * 25.4 / PixelsPerInch;
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            _value = value;
            _units = UnitGraphics.Millimeter;
        }
    }

    #endregion

    #region centimeter

    /// <summary>
    /// Gets the length of the object in centimeters.
    /// </summary>
    /// <exception cref="T:System.InvalidCastException">The unit is not supported.</exception>
    public double Centimeters
    {
        get
        {
            switch (_units)
            {
                case UnitGraphics.Point:
                    return _value * 2.54 / PointsPerInch;
                case UnitGraphics.Inch:
                    return _value * 2.54;
                case UnitGraphics.Millimeter:
                    return _value / 10d;
                case UnitGraphics.Centimeter:
                    return _value ;
                case UnitGraphics.Presentation:
                    return _value * 2.54 / PixelsPerInch;
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            _value = value;
            _units = UnitGraphics.Centimeter;
        }
    }

    #endregion

    #region pixels

    /// <summary>
    /// Gets the length of the object in pixels.
    /// </summary>
    /// <exception cref="T:System.InvalidCastException">The unit is not supported.</exception>
    public double Pixels
    {
        get
        {
            switch (_units)
            {
                case UnitGraphics.Point:
                    return _value * PixelsPerInch / PointsPerInch;
                case UnitGraphics.Inch:
                    return _value * PixelsPerInch;
                case UnitGraphics.Millimeter:
                    return _value * PixelsPerInch / 25.4;
                case UnitGraphics.Centimeter:
                    return _value * PixelsPerInch / 2.54;
                case UnitGraphics.Presentation:
                    return _value;
                default:
                    throw new InvalidCastException();
            }
        }
    }
    #endregion

    #endregion

    #region operators

    /// <summary>
    /// Returns a UnitMeasure structure that is initialized with the specified number of points.
    /// </summary>
    /// <param name="value">Specifies the length of the object in points.</param>
    /// <returns></returns>
    public static UnitMeasure FromPoints(double value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Point;
        return graphicsUnit;
    }

    #region inch

    /// <summary>
    /// Returns a UnitMeasure structure that is initialized with the specified number of inchs.
    /// </summary>
    /// <param name="value">Specifies the length of the object in inch.</param>
    /// <returns></returns>
    public static UnitMeasure FromInches(double value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Inch;
        return graphicsUnit;
    }
    #endregion

    #region millimeter

    /// <summary>
    /// Returns a UnitMeasure structure that is initialized with the specified number of millimeters.
    /// </summary>
    /// <param name="value">Specifies the length of the object in millimeter.</param>
    /// <returns></returns>
    public static UnitMeasure FromMillimeters(double value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Millimeter;
        return graphicsUnit;
    }

    #endregion

    #region centimeter

    /// <summary>
    /// Returns a UnitMeasure structure that is initialized with the specified number of centimeters.
    /// </summary>
    /// <param name="value">Specifies the length of the object in centimeters.</param>
    /// <returns></returns>
    public static UnitMeasure FromCentimeters(double value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Centimeter;
        return graphicsUnit;
    }

    #endregion

    /// <summary>
    /// Returns a UnitMeasure structure that is initialized with the specified number of pixels.
    /// </summary>
    /// <param name="value">Specifies the length of the object in pixel.</param>
    /// <returns></returns>
    public static UnitMeasure FromPixels(double value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Presentation;
        return graphicsUnit;
    }
    #endregion

    #region FromString

    /// <summary>
    /// Converts the specified graphics string to its equivalent UnitMeasure value.
    /// </summary>
    /// <param name="text"></param>
    /// <returns>Graphics Unit value.</returns>
    public static UnitMeasure Parse(string text)
    {
        text = text.Trim();
        text = text.Replace(',', '.');

        int count = text.Length;
        int numCount = 0;
        UnitMeasure graphicsUnit;
        graphicsUnit._value = 0.0;
        graphicsUnit._units = UnitGraphics.Point;
        for (; numCount < count; numCount++)
        {
            char num = text[numCount];
            if ((num != '.') && (num != '-') && (num != '+') && !char.IsNumber(num))
                break;
        }
        try
        {
            graphicsUnit._value = double.Parse(text.Substring(0, numCount).Trim(), CultureInfo.InvariantCulture);
        }
        catch (Exception exception)
        {
            graphicsUnit._value = 1.0;
            string message = String.Format("Wrong unit format '{0}'", text);
            throw new ArgumentException(message, exception);
        }
        string str = text.Substring(numCount).Trim().ToLower();
        graphicsUnit._units = UnitGraphics.Point;
        switch (str)
        {
            case "cm":
                graphicsUnit._units = UnitGraphics.Centimeter;
                break;
            case "in":
                graphicsUnit._units = UnitGraphics.Inch;
                break;
            case "mm":
                graphicsUnit._units = UnitGraphics.Millimeter;
                break;
            case "":
            case "pt":
                graphicsUnit._units = UnitGraphics.Point;
                break;
            case "dm":
                graphicsUnit._units = UnitGraphics.Presentation;
                break;
            default:
                throw new ArgumentException("Wrong unit '" + str + "'");
        }
        return graphicsUnit;
    }

    #endregion

    #region operator

    /// <summary>
    /// Converts the specified double number to its equivalent UnitMeasure value.
    /// </summary>
    /// <param name="value">Specifies the length of the object in point.</param>
    /// <returns>Graphics Unit value.</returns>
    public static implicit operator UnitMeasure(double value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Point;
        return graphicsUnit;
    }
    /// <summary>
    /// Converts the specified number to its equivalent UnitMeasure value.
    /// </summary>
    /// <param name="value">Specifies the length of the object in point.</param>
    /// <returns>Graphics Unit value.</returns>
    public static implicit operator UnitMeasure(int value)
    {
        UnitMeasure graphicsUnit;
        graphicsUnit._value = value;
        graphicsUnit._units = UnitGraphics.Point;
        return graphicsUnit;
    }

    /// <summary>
    /// Converts the specified UnitMeasure to the equivalent number of points.
    /// </summary>
    /// <param name="gu">A UnitMeasure structure.</param>
    /// <returns></returns>
    public static explicit operator double(UnitMeasure gu)
    {
        return gu.Points;
    }

    /// <summary>
    /// Determines if two UnitMeasure structures are equal.
    /// </summary>
    /// <param name="gu1"></param>
    /// <param name="gu2"></param>
    /// <returns>This method returns true if the two UnitMeasure structures are equal; otherwise, false.</returns>
    public static bool operator ==(UnitMeasure gu1, UnitMeasure gu2)
    {
        if (gu1._units != gu2._units)
            return false;
        return (gu1._value == gu2._value);
    }

    /// <summary>
    /// Determines if two UnitMeasure structures are different.
    /// </summary>
    /// <param name="gu1"></param>
    /// <param name="gu2"></param>
    /// <returns>This method returns true if the two UnitMeasure structures are different; otherwise, false.</returns>
    public static bool operator !=(UnitMeasure gu1, UnitMeasure gu2)
    {
        return (!(gu1 == gu2));
    }

    #endregion

    #region override methods

    /// <summary>
    /// Determines if two UnitMeasure structures are equal.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>This method returns true if the two UnitMeasure structures are equal; otherwise, false.</returns>
    public override bool Equals(object obj)
    {
        if (!(obj is UnitMeasure))
            return false;
        return (this == ((UnitMeasure)obj));
    }

    /// <summary>
    /// Returns the hash code
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        return _value.GetHashCode() ^ _units.GetHashCode();
    }

    /// <summary>
    /// Converts the specified graphics string to its equivalent UnitMeasure value.
    /// </summary>
    /// <param name="text">The Graphics string to convert.</param>
    /// <returns>Graphics Unit value.</returns>
    public static UnitMeasure FromString(string text)
    {
        return Parse(text);
    }

    /// <summary>
    /// Converts the value to the specified unit.
    /// </summary>
    /// <param name="unit"></param>
    public void ConvertTo(UnitGraphics unit)
    {
        if (_units == unit)
            return;
        switch (unit)
        {
            case UnitGraphics.Inch:
                {
                    _value = Inches;
                    _units = UnitGraphics.Inch;
                }; break;
            case UnitGraphics.Millimeter:
                {
                    _value = Millimeters;
                    _units = UnitGraphics.Millimeter;
                    break;
                }
            case UnitGraphics.Centimeter:
                {
                    _value = Centimeters;
                    _units = UnitGraphics.Centimeter;
                }; break;

            case UnitGraphics.Presentation:
                {
                    _value = Pixels;
                    _units = UnitGraphics.Presentation;
                }; break;
            case UnitGraphics.Point:
                {
                    _value = Points;
                    _units = UnitGraphics.Point;
                }; break;
            default:
                throw new ArgumentException("Wrong unit '" +unit.ToString() + "'");
        }
    }

    #region IFormattable Members
    /// <summary>
    /// Converts the value of the current UnitMeasure structure to its equivalent string representation using the specified culture-specific format information.
    /// </summary>
    /// <param name="provider">An System.IFormatProvider that supplies culture-specific format information.</param>
    /// <returns>A string representation of UnitValue.</returns>
    public string ToString2(IFormatProvider provider)
    {
        return _value.ToString(provider) + StringUnit;
    }

    string IFormattable.ToString(string format, IFormatProvider provider)
    {
        return _value.ToString(format, provider) + StringUnit;
    }

    /// <summary>
    /// Converts the value of the current UnitMeasure structure to its equivalent string representation.
    /// </summary>
    /// <returns> A string representation of UnitMeasure.</returns>
    public override string ToString()
    {
        return _value.ToString(CultureInfo.InvariantCulture) + StringUnit;
    }


    private string StringUnit
    {
        get
        {
            switch (_units)
            {
                case UnitGraphics.Point: return "pt";
                case UnitGraphics.Inch: return "in";
                case UnitGraphics.Millimeter: return "mm";
                case UnitGraphics.Centimeter: return "cm";
                case UnitGraphics.Presentation: return "dm";
                default:
                    throw new InvalidCastException();
            }
           
        }
    }
    #endregion

    #endregion
}
