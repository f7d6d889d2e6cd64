/*
 * Holds a length as a number plus a UnitGraphics unit, with Point used whenever no unit is given.
 * The Points, Inches, Millimeters, Centimeters and Pixels getters convert on read from the stored
 * unit, using 72 points and 96 pixels per inch and 25.4 mm per inch. The Set and From methods
 * store a value and unit exactly as given, and only SetUnit converts the stored value. ToString
 * and ParseUnit share the suffixes pt, in, mm, cm and px, so text such as 12.5mm from ToString
 * parses back to the same unit. Equality compares value and unit exactly, without converting.
 */
using WelriTec;
using WelriTec.Collections;
using System;
using System.ComponentModel;
using System.Globalization;

internal struct Measure : IFormattable
{
    internal const double PointsPerPoint = 1d;
    internal const double PointsPerInch = 72d;
    internal const double PointsPerMillimeter = 2.834645669291339;
    internal const double PointsPerCentimeter = 28.346456692913385;
    internal const double PointsPerPixel = 0.75;
    internal const double PixelsPerPoint = 1.3333333333333333;
    internal const double PixelsPerInch = 96d;
    internal const double PixelsPerMillimeter = 3.7795275590551185;
    internal const double PixelsPerCentimeter = 37.79527559055118;
    internal const double DefaultScale = 1d;

    public static readonly Measure Empty;
    private double value;
    private UnitGraphics unit;

    /// <summary>
    /// Takes the value as points; unlike the two-argument constructor there is no enum check, since
    /// the unit is fixed.
    /// </summary>
    public Measure(double value)
    {
        this.value = value;
        this.unit = UnitGraphics.Point;
    }

    public Measure(double value, UnitGraphics unit)
    {
        //validate for enum
        if (!Enum.IsDefined(typeof(UnitGraphics), unit))
        {
            throw new InvalidEnumArgumentException("EnumNotValid");
        }

        this.value = value;
        this.unit = unit;
    }

    #region properties
    public double Value
    {
        get { return value; }
    }

    public UnitGraphics Unit
    {
        get { return unit; }
    }

    public double Points
    {
        get
        {
            // Each conversion goes through inches: 2 in gives 144, 25.4 mm gives 72, and 96 px
            // (Presentation) gives 72. Any other unit value throws InvalidCastException, as in the
            // other getters and getParsingInfo.
            switch (unit)
            {
                case (UnitGraphics.Point):
                    return value;
                case (UnitGraphics.Inch):
                    return value * 72d;
                case (UnitGraphics.Millimeter):
                    return value * 72d / 25.4;
                case (UnitGraphics.Centimeter):
                    return value * 72d / 2.54;
                case (UnitGraphics.Presentation):
                    return value * 72d / 96d;
                default:
                    throw new InvalidCastException();
            }
        }
    }

    /// <summary>
    /// Overwrites value and unit with no conversion: on a 10 mm measure, SetPoints(3) gives 3 pt,
    /// not 10 mm expressed in points; SetUnit is the converting call.
    /// </summary>
    public void SetPoints(double value)
    {
        this.value = value;
        this.unit = UnitGraphics.Point;
    }

    public double Inches
    {
        get
        {
            // For example 144 pt, 50.8 mm and 192 px each give 2.
            switch (unit)
            {
                case (UnitGraphics.Point):
                    return value / 72d;
                case (UnitGraphics.Inch):
                    return value;
                case (UnitGraphics.Millimeter):
                    return value / 25.4;
                case (UnitGraphics.Centimeter):
                    return value / 2.54;
                case (UnitGraphics.Presentation):
                    return value / 96d;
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

    public double Millimeters
    {
        get
        {
            // For example 72 pt gives 25.4 and 3 cm gives 30.
            switch (unit)
            {
                case (UnitGraphics.Point):
                    return value * 25.4 / 72d;
                case (UnitGraphics.Inch):
                    return value * 25.4;
                case (UnitGraphics.Millimeter):
                    return value;
                case (UnitGraphics.Centimeter):
                    return value * 10d;
                case (UnitGraphics.Presentation):
                    return value * 25.4 / 96d;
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
            // For example 72 pt gives 2.54 and 15 mm gives 1.5.
            switch (unit)
            {
                case (UnitGraphics.Point):
                    return value * 2.54 / 72d;
                case (UnitGraphics.Inch):
                    return value * 2.54;
                case (UnitGraphics.Millimeter):
                    return value / 10d;
                case (UnitGraphics.Centimeter):
                    return value;
                case (UnitGraphics.Presentation):
                    return value * 2.54 / 96d;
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

    public double Pixels
    {
        get
        {
            // Presentation is the pixel unit and is returned unchanged; 72 pt and 1 in each give
            // 96.
            switch (unit)
            {
                case (UnitGraphics.Point):
                    return value * 96d / 72d;
                case (UnitGraphics.Inch):
                    return value * 96d;
                case (UnitGraphics.Millimeter):
                    return value * 96d / 25.4;
                case (UnitGraphics.Centimeter):
                    return value * 96d / 2.54;
                case (UnitGraphics.Presentation):
                    return value;
                default:
                    throw new InvalidCastException();
            }
        }
    }

    /// <summary>
    /// Same effect as SetPoints: replaces the value and sets the unit to Point without converting.
    /// </summary>
    public void ResetToPoints(double value)
    {
        this.value = value;
        this.unit = UnitGraphics.Point;
    }

    #endregion

    #region method
    /// <summary>
    /// Formats the number with the caller's provider. With a comma-decimal culture, 12.5 mm becomes
    /// 12,5mm, which ParseUnit still reads because it turns commas into dots.
    /// </summary>
    public string ToString3(IFormatProvider provider)
    {
        string text = value.ToString(provider) + this.getParsingInfo();
        return text;
    }

    string IFormattable.ToString(string format, IFormatProvider provider)
    {
        // Passes format and provider to double.ToString, then appends the unit suffix.
        string text = value.ToString(format, provider) + this.getParsingInfo();
        return text;
    }

    public override string ToString()
    {
        // Invariant culture keeps a dot as the decimal mark, so 12.5 in millimeters gives 12.5mm
        // on any machine.
        string text = value.ToString(CultureInfo.InvariantCulture) + this.getParsingInfo();
        return text;
    }

    private string getParsingInfo()
    {
        // Suffixes match the unit names ParseUnit accepts; Presentation is written as px.
        switch (unit)
        {
            case (UnitGraphics.Point):
                return "pt";
            case (UnitGraphics.Inch):
                return "in";
            case (UnitGraphics.Millimeter):
                return "mm";
            case (UnitGraphics.Centimeter):
                return "cm";
            case (UnitGraphics.Presentation):
                return "px";
            default:
                throw new InvalidCastException();
        }
    }

    #endregion

    #region factory

    public static Measure FromPoints(double value)
    {
        // Assigning both fields leaves the uninitialized local fully set, so no constructor or
        // enum check is involved.
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Point;
        return measure;
    }

    public static Measure FromInches(double value)
    {
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Inch;
        return measure;
    }

    public static Measure FromMillimeters(double value)
    {
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Millimeter;
        return measure;
    }

    public static Measure FromCentimeters(double value)
    {
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Centimeter;
        return measure;
    }

    public static Measure FromPixels(double value)
    {
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Presentation;
        return measure;
    }

    public static Measure ParseUnit(string s)
    {
        Measure measure = default(Measure);
        int length;
        int index;
        string unitName;
        // A null s throws here, before the try below. Trimming and turning commas into dots make
        // "3,5 cm" and "3.5 cm" parse alike.
        s = s.Trim();
        s = s.Replace(',', '.');
        length = s.Length;
        index = 0;
        // Scans the numeric prefix, taking digits, dots and signs in any order. For "3.5 CM" the
        // scan stops at the space (index 3), giving number 3.5 and unit text cm. An exponent such
        // as 1e3pt stops at e, so the unit text e3pt is rejected below.
        while (index < length)
        {
            char c = s[index];
            if (c != '.' && c != '-' && c != '+' && !char.IsNumber(c))
            {
                break;
            }
            index++;
        }
        // Any parse failure, such as the empty prefix from "mm" or a misplaced sign as in "1-2mm",
        // is rethrown as ArgumentException with the original as its inner exception.
        try
        {
            measure.value = double.Parse(s.Substring(0, index).Trim(), CultureInfo.InvariantCulture);
        }
        catch (Exception exception)
        {
            measure.value = 1.0;
            string str = "ParserInvalidValue";
            string message = string.Format(str, s);
            throw new ArgumentException(message, exception);
        }
        // Spaces between the number and the unit are trimmed, and lower-casing makes CM and cm the
        // same.
        unitName = s.Substring(index).Trim().ToLower();
        measure.unit = UnitGraphics.Point;
        switch (unitName)
        {
            case "cm":
                measure.unit = UnitGraphics.Centimeter;
                break;
            case "in":
                measure.unit = UnitGraphics.Inch;
                break;
            case "mm":
                measure.unit = UnitGraphics.Millimeter;
                break;
            // No suffix, as in "12", means points.
            case "":
            case "pt":
                measure.unit = UnitGraphics.Point;
                break;
            case "px":
                measure.unit = UnitGraphics.Presentation;
                break;
            // An unknown suffix throws rather than falling back to points.
            default:
                throw new ArgumentException("ParserInvalidValue" + unitName + "EntryPoint");
        }
        return measure;
    }

    public static Measure FromInt32(int value)
    {
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Point;
        return measure;
    }

    public static Measure FromDouble(double value)
    {
        Measure measure;
        measure.value = value;
        measure.unit = UnitGraphics.Point;
        return measure;
    }

    /// <summary>
    /// Always yields points, whatever the stored unit: 1 in gives 72.
    /// </summary>
    public static double ToDouble(Measure measure)
    {
        return measure.Points;
    }

    public static bool operator ==(Measure left, Measure right)
    {
        // No conversion is done, so 1 in and 72 pt are unequal. A NaN value never compares equal,
        // even to itself, and Equals behaves the same way.
        if (left.unit == right.unit)
        {
            return left.value == right.value;
        }
        return false;
    }

    public static bool operator !=(Measure left, Measure right)
    {
        return !(left == right);
    }

    public override bool Equals(object obj)
    {
        if (obj is Measure)
        {
            return this == (Measure)obj;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Uses the same two fields that == compares.
        return value.GetHashCode() ^ unit.GetHashCode();
    }

    public static Measure Parse(string s)
    {
        return ParseUnit(s);
    }

    public void SetUnit(UnitGraphics targetUnit)
    {
        // The same unit returns early, leaving the value untouched.
        if (this.unit == targetUnit)
        {
            return;
        }

        // Each case reads the conversion getter while unit is still the old one, then sets the new
        // unit; reversing the two steps would convert from the wrong unit. For example, 2 in
        // converted to Millimeter gives 50.8 mm. An undefined target throws ArgumentException, and
        // an undefined current unit makes the getter throw InvalidCastException.
        switch (targetUnit)
        {
            case (UnitGraphics.Point):
                this.value = this.Points;
                this.unit = UnitGraphics.Point;
                break;
            case (UnitGraphics.Inch):
                this.value = this.Inches;
                this.unit = UnitGraphics.Inch;
                break;
            case (UnitGraphics.Millimeter):
                this.value = this.Millimeters;
                this.unit = UnitGraphics.Millimeter;
                break;
            case (UnitGraphics.Centimeter):
                this.value = this.Centimeters;
                this.unit = UnitGraphics.Centimeter;
                break;
            case (UnitGraphics.Presentation):
                this.value = this.Pixels;
                this.unit = UnitGraphics.Presentation;
                break;
            default:
                throw new ArgumentException("EnumNotValid" + targetUnit + "graphics unit to use to print");
        }
    }

    #endregion
}
