/*
 * Represents a length as a number paired with one of five graphics units (point, inch, centimeter,
 * millimeter, presentation pixel) and converts it between them. Each InXxx getter converts from
 * the stored unit to its own, always through the ratios 72 points or 96 pixels per inch and 2.54
 * cm or 25.4 mm per inch. Each InXxx setter, the factories and the implicit conversions set the
 * number and unit directly. Text enters through the string conversion, which Parse reuses, and
 * leaves through ToString as the number followed by a unit suffix. A small list type for
 * LengthItem values follows.
 */
using System;
using System.Drawing;
using WelriTec;

internal struct GraphicsLength : IFormattable
{

    // Constants

    internal const double PointsPerPoint = (double)1.0;
    internal const double PointsPerInch = (double)72.0;
    /// <summary>
    /// Equals 72 / 25.4, the points in one inch divided by the millimeters in one inch; the
    /// centimeter constant is ten times this.
    /// </summary>
    internal const double PointsPerMillimeter = (double)2.834645669291339;
    internal const double PointsPerCentimeter = (double)28.346456692913385;
    /// <summary>
    /// Points per pixel follow from 72 points and 96 pixels per inch: 72 / 96 = 0.75, and its
    /// inverse 96 / 72 gives PixelsPerPoint.
    /// </summary>
    internal const double PointsPerPixel = (double)0.75;
    internal const double PixelsPerPoint = (double)1.3333333333333333;
    internal const double PixelsPerInch = (double)96.0;
    internal const double PixelsPerMillimeter = (double)3.7795275590551185;
    internal const double PixelsPerCentimeter = (double)37.79527559055118;
    internal const double OneUnit = (double)1.0;

    /// <seealso cref="UnitGraphics.Point"/>
    public static readonly GraphicsLength Empty;

    /// <summary>
    /// The number is meaningful only together with _unit; nothing normalizes it, so 1 inch and 72
    /// points are stored differently.
    /// </summary>
    private double _value;
    private UnitGraphics _unit;

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicsLength"/> struct.
    /// </summary>
    public GraphicsLength(double value)
    {
        this._value = value;
        this._unit = UnitGraphics.Point;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicsLength"/> struct.
    /// </summary>
    public GraphicsLength(double value, UnitGraphics unit)
    {
        // Only the two-argument constructor checks the unit; the factories and conversion
        // operators assign fields directly without this check.
        if (!Enum.IsDefined(typeof(UnitGraphics), unit))
            throw new System.ComponentModel.InvalidEnumArgumentException(@"unit");

        this._value = value;
        this._unit = unit;
    }

    public double Value
    {
        get { return this._value; }
    }

    /// <summary>
    /// Gets the units this <see cref="GraphicsLength"/> is measured in.
    /// </summary>
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public UnitGraphics Unit
    {
        get { return this._unit; }
    }

    /// <seealso cref="Unit"/>
    public double InPoints
    {
        get
        {
            // An inch is 72 points, so a centimeter is 72 / 2.54 points and a millimeter 72 /
            // 25.4; a pixel is 72 / 96 = 0.75 points. Example: 2.54 cm gives 2.54 * 72 / 2.54 =
            // 72.
            switch (this._unit)
            {
                case UnitGraphics.Point:
                    return this._value;
                case UnitGraphics.Inch:
                    return (double)(this._value * 72d);
                case UnitGraphics.Centimeter:
                    return (double)(this._value * 72d / 2.54d);
                case UnitGraphics.Millimeter:
                    return (double)(this._value * 72d / 25.4d);
                case UnitGraphics.Presentation:
                    return (double)(this._value * 72d / 96d);
                default:
                    // Reached only when _unit holds a value outside the five handled cases.
                    throw new InvalidCastException();
            }
        }
        // Assigning replaces the stored number and switches the unit to points without converting
        // the old value; use Convert to change the unit while keeping the length.
        set
        {
            this._value = value;
            this._unit = UnitGraphics.Point;
        }
    }

    /// <seealso cref="Unit"/>
    public double InInches
    {
        get
        {
            // Every case divides by the unit's count per inch, for example 96 pixels / 96 = 1
            // inch.
            switch (this._unit)
            {
                case UnitGraphics.Point:
                    return (double)(this._value / 72d);
                case UnitGraphics.Inch:
                    return this._value;
                case UnitGraphics.Centimeter:
                    return (double)(this._value / 2.54d);
                case UnitGraphics.Millimeter:
                    return (double)(this._value / 25.4d);
                case UnitGraphics.Presentation:
                    return (double)(this._value / 96d);
                default:
                    throw new InvalidCastException();
            }
        }
        // Sets the length to exactly this many inches, discarding the previous unit.
        set
        {
            this._value = value;
            this._unit = UnitGraphics.Inch;
        }
    }

    /// <seealso cref="Unit"/>
    public double InMillimeters
    {
        get
        {
            // Centimeters multiply by 10; the other units go through 25.4 mm per inch, so 72
            // points give 72 * 25.4 / 72 = 25.4 mm.
            switch (this._unit)
            {
                case UnitGraphics.Point:
                    return (double)(this._value * 25.4d / 72d);
                case UnitGraphics.Inch:
                    return (double)(this._value * 25.4d);
                case UnitGraphics.Centimeter:
                    return this._value * 10d;
                case UnitGraphics.Millimeter:
                    return this._value;
                case UnitGraphics.Presentation:
                    return (double)(this._value * 25.4d / 96d);
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            this._value = value;
            this._unit = UnitGraphics.Millimeter;
        }
    }

    /// <seealso cref="Unit"/>
    public double InCentimeters
    {
        get
        {
            switch (this._unit)
            {
                // Same inch-based ratios as the millimeter getter, but with 2.54 cm per inch;
                // millimeters divide by 10.
                case UnitGraphics.Point:
                    return (double)(this._value * 2.54d / 72d);
                case UnitGraphics.Inch:
                    return (double)(this._value * 2.54d);
                case UnitGraphics.Centimeter:
                    return this._value;
                case UnitGraphics.Millimeter:
                    return (double)(this._value / 10d);
                case UnitGraphics.Presentation:
                    return (double)(this._value * 2.54d / 96d);
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            this._value = value;
            this._unit = UnitGraphics.Centimeter;
        }
    }

    /// <seealso cref="Unit"/>
    /// <seealso cref="UnitGraphics.Point"/>
    public double InPresentation
    {
        get
        {
            switch (this._unit)
            {
                // One point is 96 / 72 pixels, so 72 points give 96 pixels and one centimeter
                // gives 96 / 2.54 (about 37.8) pixels.
                case UnitGraphics.Point:
                    return (double)(this._value * 96d / 72d);
                case UnitGraphics.Inch:
                    return (double)(this._value * 96d);
                case UnitGraphics.Centimeter:
                    return (double)(this._value * 96d / 2.54d);
                case UnitGraphics.Millimeter:
                    return (double)(this._value * 96d / 25.4d);
                case UnitGraphics.Presentation:
                    return this._value;
                default:
                    throw new InvalidCastException();
            }
        }
        set
        {
            this._value = value;
            this._unit = UnitGraphics.Presentation;
        }
    }

    public string ToString(IFormatProvider formatProvider)
    {
        // The suffix follows the number with no space, for example "2.5cm"; the provider affects
        // only the number part.
        return this._value.ToString(formatProvider) + ToStringMeasureName();
    }

    /// <summary>
    /// Explicit interface member, so it is reached only through IFormattable, for example by
    /// composite formatting with a format string; the format applies to the number only.
    /// </summary>
    string IFormattable.ToString(string format, IFormatProvider formatProvider)
    {
        return this._value.ToString(format, formatProvider) + ToStringMeasureName();
    }

    /// <seealso cref="Unit"/>
    public override string ToString()
    {
        // Invariant culture always writes a dot as decimal separator, which is the form the string
        // conversion reads back.
        return this._value.ToString(System.Globalization.CultureInfo.InvariantCulture) + ToStringMeasureName();
    }

    /// <seealso cref="Unit"/>
    private string ToStringMeasureName()
    {

        // The suffixes returned here are the same ones the string conversion accepts, so ToString
        // output for these units can be parsed back.
        switch (this._unit)
        {
            case UnitGraphics.Point:
                return @"pt";
            case UnitGraphics.Inch:
                return @"in";
            case UnitGraphics.Centimeter:
                return @"cm";
            case UnitGraphics.Millimeter:
                return @"mm";
            case UnitGraphics.Presentation:
                return "px";
            default:
                throw new InvalidCastException();
        }
    }

    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static GraphicsLength Point(double value)
    {
        // Fields are set one by one instead of calling a constructor; the struct is definitely
        // assigned once both fields are written.
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Point;
        return result;
    }
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static GraphicsLength Inch(double value)
    {
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Inch;
        return result;
    }
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static GraphicsLength Millimeter(double value)
    {
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Millimeter;
        return result;
    }
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static GraphicsLength Centimeter(double value)
    {
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Centimeter;
        return result;
    }
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static GraphicsLength Presentation(double value)
    {
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Presentation;
        return result;
    }

    /// <summary>
    /// Parses a <see cref="GraphicsLength"/> value written as string with the name of its unit <see cref="UnitGraphics"/> as suffix.
    /// </summary>
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static implicit operator GraphicsLength(string str)
    {
        // Trim leading and trailing whitespaces
        str = str.Trim();
        // Replace any comma decimal point by a dot (required for culture-independent number data fields (e.i. within XML-nodes))
        str = str.Replace(',', '.');

        int strLength = str.Length;
        int strSuffix = 0;
        char ch;

        // skip all digit/number characters
        while (strSuffix < strLength)
        {
            ch = str[strSuffix];
            // char.IsNumber also accepts Unicode numeric characters beyond ASCII digits; the
            // number text is still checked by double.Parse below.
            if ((!char.IsNumber(ch)) && (ch != '+') && (ch != '-') && (ch != '.'))
                break;
            ++strSuffix;
        }

        GraphicsLength result;
        try
        {
            // An empty number part, as in "cm", or a malformed one, as in "1.2.3pt", makes
            // double.Parse throw, which is rewrapped below.
            result._value = double.Parse(str.Substring(0, strSuffix).Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception ex)
        {
            result._value = 1d;
            string sMessage = string.Format("Cannot convert string \"{0}\" to PageSize value", str);
            // The original parse exception is kept as the inner exception.
            throw new System.ArgumentException(sMessage, ex);
        }
        // Suffix matching ignores case and surrounding spaces, so "2.5 CM" and "2.5cm" both give
        // centimeters.
        string s = str.Substring(strSuffix).Trim().ToLower();
        result._unit = UnitGraphics.Point;

        // There is no default unit: a bare number such as "12" leaves an empty suffix, which falls
        // to the default case and throws. Both "pt" and "point" select points.
        switch (s)
        {
            case @"cm":
                result._unit = UnitGraphics.Centimeter;
                break;
            case @"in":
                result._unit = UnitGraphics.Inch;
                break;
            case @"mm":
                result._unit = UnitGraphics.Millimeter;
                break;
            case @"point":
            case @"pt":
                result._unit = UnitGraphics.Point;
                break;
            case @"px":
                result._unit = UnitGraphics.Presentation;
                break;
            default:
                string sMessage = string.Concat("Unknwon measure unit indicator \"", s, "\" to convert to PageSize value");
                throw new System.ArgumentException(sMessage);
        }
        return result;
    }

    /// <summary>
    /// Plain numbers, int or double, convert implicitly and are always read as points.
    /// </summary>
    public static implicit operator GraphicsLength(int value)
    {
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Point;
        return result;
    }

    public static implicit operator GraphicsLength(double value)
    {
        GraphicsLength result;
        result._value = value;
        result._unit = UnitGraphics.Point;
        return result;
    }

    /// <summary>
    /// Always returns the length in points, whatever the stored unit, so a 1-inch value becomes 72.
    /// </summary>
    public static explicit operator double(GraphicsLength value)
    {
        return value.InPoints;
    }

    /// <summary>
    /// Equality operator.
    /// </summary>
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static bool operator ==(GraphicsLength a, GraphicsLength b)
    {
        // Compares unit and number as stored without converting, so 1 inch and 72 points are not
        // equal; doubles are compared exactly, so values after a Convert round trip may differ in
        // the last bits.
        if (a._unit == b._unit)
            return a._value == b._value;
        else
            return false;
    }

    /// <summary>
    /// Inequality operator.
    /// </summary>
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static bool operator !=(GraphicsLength a, GraphicsLength b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Equality method.
    /// </summary>
    /// <remarks>
    /// Overrides <see cref="object.Equals(object)"/>.
    /// </remarks>
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public override bool Equals(object value)
    {
        // A boxed GraphicsLength compares by the same unit-and-value rule; any other type, or
        // null, gives false.
        if (value is GraphicsLength)
            return this == ((GraphicsLength)value);
        else
            return false;
    }

    /// <summary>
    /// HashCode method.
    /// </summary>
    /// <remarks>
    /// Overrides <see cref="object.GetHashCode"/>.
    /// </remarks>
    public override int GetHashCode()
    {
        // Hashes the same two fields that equality compares, so equal values always produce equal
        // hash codes.
        return this._value.GetHashCode() ^ this._unit.GetHashCode();
    }

    /// <summary>
    /// Parses a <see cref="GraphicsLength"/> value written as string with the name of its unit <see cref="UnitGraphics"/> as suffix.
    /// </summary>
    /// <seealso cref="UnitGraphics.Centimeter"/>
    /// <seealso cref="UnitGraphics.Inch"/>
    /// <seealso cref="UnitGraphics.Millimeter"/>
    /// <seealso cref="UnitGraphics.Point"/>
    /// <seealso cref="UnitGraphics.Presentation"/>
    public static GraphicsLength Parse(string s)
    {
        // Delegates to the implicit string conversion, so it accepts the same input and throws the
        // same exceptions.
        GraphicsLength result = s;
        return result;
    }

    /// <summary>
    /// Std. Conversion method.
    /// </summary>
    public void Convert(UnitGraphics unit)
    {
        // Nothing happens when the unit already matches, so the stored number stays exactly as it
        // is.
        if (this._unit == unit)
            return;

        // convert this
        switch (unit)
        {
            case UnitGraphics.Point:
                this._value = this.InPoints;
                break;
            case UnitGraphics.Inch:
                this._value = this.InInches;
                break;
            case UnitGraphics.Centimeter:
                this._value = this.InCentimeters;
                break;
            case UnitGraphics.Millimeter:
                this._value = this.InMillimeters;
                break;
            case UnitGraphics.Presentation:
                this._value = this.InPresentation;
                break;
            default:
                // Reached for an undefined target unit; an undefined stored unit already throws
                // InvalidCastException from the getter above.
                throw new ArgumentException(string.Concat(@"Cannot convert PageSize value to unit ", unit, @"."));
        }

        // save the new unit
        this._unit = unit;
    }

} /* struct GraphicsLength */

/// <summary>
/// List of LengthItem values that adds no behavior beyond its indexer.
/// </summary>
internal class LengthItemList : System.Collections.Generic.List<LengthItem>
{
    public LengthItemList()
    {
    }

    /// <summary>
    /// Hides the base indexer with an internal one that only forwards, so the List range checks and
    /// their exceptions still apply.
    /// </summary>
    internal new LengthItem this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = value;
        }
    }

} /* class LengthItemList */
