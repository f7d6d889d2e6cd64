/*
 * Holds a length as a raw number together with the unit it was given in, and converts only when
 * asked: each To* method switches on the stored unit and scales by 72 points per inch, 96 pixels
 * per inch and 25.4 millimeters per inch. The constructors, From* factories, Set* methods and
 * Parse store the number unchanged with a unit, and only ConvertTo rewrites the stored pair. Text
 * output appends a unit suffix (pt, in, mm, cm, pi) that Parse reads back, and equality compares
 * the stored number and unit, not the physical length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using WelriTec;

internal struct Length2 : IFormattable
{
    /// <summary>
    /// Ratios between units, derived from 72 points and 96 pixels per inch and 25.4 mm per inch;
    /// for example, PointsPerMillimeter is 72 / 25.4.
    /// </summary>
    internal const double PointsPerPoint = 1d;
    internal const double PointsPerInch = 72d;
    internal const double PointsPerMillimeter = 2.834645669291339;
    internal const double PointsPerCentimeter = 28.346456692913385;
    internal const double PointsPerPixel = 0.75;
    internal const double PixelsPerPoint = 1.3333333333333333;
    internal const double PixelsPerInch = 96d;
    internal const double PixelsPerMillimeter = 3.7795275590551185;
    internal const double PixelsPerCentimeter = 37.79527559055118;
    internal const double One = 1d;
    /// <summary>
    /// Never assigned, so it holds the default value 0 together with the zero value of
    /// UnitGraphics.
    /// </summary>
    public static readonly Length2 Empty;
    private double m_Value;
    private UnitGraphics m_Unit;

    /// <summary>
    /// A bare number is taken as points.
    /// </summary>
    public Length2(double value)
    {
        m_Value = value;
        m_Unit = UnitGraphics.Point;
    }

    /// <summary>
    /// Rejects unit values that UnitGraphics does not define, so the To* switches can handle every
    /// unit stored through this constructor.
    /// </summary>
    public Length2(double value, UnitGraphics unit)
    {
        if (!Enum.IsDefined(typeof(UnitGraphics), unit))
            throw new InvalidEnumArgumentException("unit");
        m_Value = value;
        m_Unit = unit;
    }

    public double Value
    {
        get { return m_Value; }
        // Assigning a number also resets the unit to Point without converting, so a length of 2 in
        // becomes 5 pt after Value = 5.
        set
        {
            m_Value = value;
            m_Unit = UnitGraphics.Point;
        }
    }

    public UnitGraphics Unit
    {
        get { return m_Unit; }
    }

    /// <summary>
    /// Each case scales the stored number from its own unit into points; for example, 10 mm gives
    /// 10 * 72 / 25.4 ≈ 28.35 pt.
    /// </summary>
    public double ToPoints()
    {
        switch (m_Unit)
        {
            case UnitGraphics.Point:
                return m_Value;

            case UnitGraphics.Inch:
                return m_Value * 72;

            case UnitGraphics.Millimeter:
                return m_Value * 72 / 25.4;

            case UnitGraphics.Centimeter:
                return m_Value * 72 / 2.54;

            // Presentation units are 96 per inch, so 96 of them give 72 pt.
            case UnitGraphics.Presentation:
                return m_Value * 72 / 96;

            // Reached only when the stored unit is none of the five handled here.
            default:
                throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Stores the number as points, replacing the unit without converting the old value.
    /// </summary>
    public void SetPoints(double value)
    {
        m_Value = value;
        m_Unit = UnitGraphics.Point;
    }

    /// <summary>
    /// Divides by the number of stored units per inch, for example 144 pt / 72 = 2 in.
    /// </summary>
    public double ToInches()
    {
        switch (m_Unit)
        {
            case UnitGraphics.Point:
                return m_Value / 72;

            case UnitGraphics.Inch:
                return m_Value;

            case UnitGraphics.Millimeter:
                return m_Value / 25.4;

            case UnitGraphics.Centimeter:
                return m_Value / 2.54;

            case UnitGraphics.Presentation:
                return m_Value / 96;

            default:
                throw new InvalidCastException();
        }
    }

    public void SetInches(double value)
    {
        m_Value = value;
        m_Unit = UnitGraphics.Inch;
    }

    public double ToMillimeters()
    {
        switch (m_Unit)
        {
            case UnitGraphics.Point:
                return m_Value * 25.4 / 72;

            case UnitGraphics.Inch:
                return m_Value * 25.4;

            case UnitGraphics.Millimeter:
                return m_Value;

            case UnitGraphics.Centimeter:
                return m_Value * 10;

            case UnitGraphics.Presentation:
                return m_Value * 25.4 / 96;

            default:
                throw new InvalidCastException();
        }
    }

    public void SetMillimeters(double value)
    {
        m_Value = value;
        m_Unit = UnitGraphics.Millimeter;
    }

    public double ToCentimeters()
    {
        switch (m_Unit)
        {
            case UnitGraphics.Point:
                return m_Value * 2.54 / 72;

            case UnitGraphics.Inch:
                return m_Value * 2.54;

            case UnitGraphics.Millimeter:
                return m_Value / 10;

            case UnitGraphics.Centimeter:
                return m_Value;

            case UnitGraphics.Presentation:
                return m_Value * 2.54 / 96;

            default:
                throw new InvalidCastException();
        }
    }

    public void SetCentimeters(double value)
    {
        m_Value = value;
        m_Unit = UnitGraphics.Centimeter;
    }

    /// <summary>
    /// Returns the length in Presentation units at 96 per inch, so 1 cm gives 96 / 2.54 ≈ 37.8.
    /// </summary>
    public double ToPixels()
    {
        switch (m_Unit)
        {
            case UnitGraphics.Point:
                return m_Value * 96 / 72;

            case UnitGraphics.Inch:
                return m_Value * 96;

            case UnitGraphics.Millimeter:
                return m_Value * 96 / 25.4;

            case UnitGraphics.Centimeter:
                return m_Value * 96 / 2.54;

            case UnitGraphics.Presentation:
                return m_Value;

            default:
                throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Formats the number with the given provider, so a comma-decimal culture yields "2,5in"; Parse
    /// still accepts that because it replaces commas with dots.
    /// </summary>
    public string FormatWithUnit(IFormatProvider provider)
    {
        return m_Value.ToString(provider) + GetStringOfUnit();
    }

    string IFormattable.ToString(string format, IFormatProvider provider)
    {
        return m_Value.ToString(format, provider) + GetStringOfUnit();
    }

    /// <summary>
    /// Uses the invariant culture, so 2.5 inches always prints as "2.5in".
    /// </summary>
    public override string ToString()
    {
        return m_Value.ToString(CultureInfo.InvariantCulture) + GetStringOfUnit();
    }

    /// <summary>
    /// Gives the suffix that Parse maps back to the same unit.
    /// </summary>
    private string GetStringOfUnit()
    {
        switch (m_Unit)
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
                return "pi";

            default:
                throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Factories fill both fields directly with a fixed unit, so they need no enum check.
    /// </summary>
    public static Length2 FromPoints(double point)
    {
        Length2 result;

        result.m_Value = point;
        result.m_Unit = UnitGraphics.Point;
        return result;
    }

    public static Length2 FromInches(double inch)
    {
        Length2 result;

        result.m_Value = inch;
        result.m_Unit = UnitGraphics.Inch;
        return result;
    }

    public static Length2 FromMillimeters(double millimeter)
    {
        Length2 result;

        result.m_Value = millimeter;
        result.m_Unit = UnitGraphics.Millimeter;
        return result;
    }

    public static Length2 FromCentimeters(double centimeter)
    {
        Length2 result;

        result.m_Value = centimeter;
        result.m_Unit = UnitGraphics.Centimeter;
        return result;
    }

    public static Length2 FromPixels(double presentation)
    {
        Length2 result;

        result.m_Value = presentation;
        result.m_Unit = UnitGraphics.Presentation;
        return result;
    }

    /// <summary>
    /// Splits the text into a leading number and a unit suffix; for example, " 12,5 MM " becomes
    /// "12.5 MM", the scan stops at index 4, the value is 12.5 and "mm" selects Millimeter.
    /// </summary>
    public static Length2 Parse(string s)
    {
        UnitGraphics uinit;
        double value;
        string sOnlyUnit;
        int calcUnit;
        Length2 result;

        const string cExcCanNotUnit = "В строке: '{0}' неверное указание единиц измерения.";
        const string cExcCanNotValue = "Невозможно перевести значение толщины в тип double. Исходная строка '{0}'.";

        s = s.Trim();
        // Commas become dots before parsing, so a thousands separator such as "1,000.5" turns into
        // "1.000.5" and fails.
        s = s.Replace(',', '.');
        int i = s.Length;
        int index = 0;
        // Takes the longest leading run of number characters, signs and dots; an exponent letter
        // such as the e in "1e3" ends the number and becomes part of the suffix, which is then
        // rejected.
        while (index < i)
        {
            char c = s[index];
            if (char.IsNumber(c) || (c == '+') || (c == '-') || (c == '.'))
                index++;
            else
                break;
        }
        try
        {
            // An empty number part, as in "pt", fails here and is rethrown as an ArgumentException
            // carrying the parse error as its inner exception.
            value = double.Parse(s.Substring(0, index).Trim(), CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            value = One;
            string str = string.Format(cExcCanNotValue, s);
            throw new ArgumentException(str, e);
        }
        // The suffix is compared in lower case, so "PT" and "pt" both match.
        sOnlyUnit = s.Substring(index).Trim().ToLower();
        uinit = UnitGraphics.Point;

        if (sOnlyUnit == null)
            throw new ArgumentException(cExcCanNotUnit + sOnlyUnit + cExcCanNotUnit);

        // The suffix table is built on the first call and then reused from LookupTables.ahza by
        // later calls.
        if (LookupTables.ahza == null)
        {
            Dictionary<string, int> units = new Dictionary<string, int>(6);
            units.Add("cm", 0);
            units.Add("in", 1);
            units.Add("mm", 2);
            // An empty suffix maps to the same code family as "pt", so a bare number parses as
            // points.
            units.Add("", 3);
            units.Add("pt", 4);
            units.Add("pi", 5);
            LookupTables.ahza = units;
        }

        // Any suffix not in the table, such as "px", makes the parse fail.
        if (!LookupTables.ahza.TryGetValue(sOnlyUnit, out calcUnit))
            throw new ArgumentException(cExcCanNotUnit + sOnlyUnit + cExcCanNotUnit);

        switch (calcUnit)
        {
            case 0:
                uinit = UnitGraphics.Centimeter;
                break;
            case 1:
                uinit = UnitGraphics.Inch;
                break;
            case 2:
                uinit = UnitGraphics.Millimeter;
                break;
            case 3:
            case 4:
                uinit = UnitGraphics.Point;
                break;
            case 5:
                uinit = UnitGraphics.Presentation;
                break;
            default:
                throw new ArgumentException(cExcCanNotUnit + sOnlyUnit + cExcCanNotUnit);
        }
        result.m_Value = value;
        result.m_Unit = uinit;

        return result;
    }

    /// <summary>
    /// Despite the parameter name, the integer is stored as points, so FromInt(10) is 10 pt, not 10
    /// pixels.
    /// </summary>
    public static Length2 FromInt(int pix)
    {
        Length2 result;

        result.m_Value = pix;
        result.m_Unit = UnitGraphics.Point;
        return result;
    }

    /// <summary>
    /// Like FromInt, the number is stored as points.
    /// </summary>
    public static Length2 FromDouble(double pix)
    {
        Length2 result;

        result.m_Value = pix;
        result.m_Unit = UnitGraphics.Point;
        return result;
    }

    /// <summary>
    /// Converts to points whatever unit is stored.
    /// </summary>
    public static double ToDouble(Length2 length)
    {
        return length.ToPoints();
    }

    /// <summary>
    /// Compares the stored pair only, so 1 in and 72 pt are not equal even though they describe the
    /// same length.
    /// </summary>
    public static bool Equal(Length2 length1, Length2 length2)
    {
        if (length1.m_Unit == length2.m_Unit)
            return length1.m_Value == length2.m_Value;
        return false;
    }

    public static bool NotEqual(Length2 length1, Length2 length2)
    {
        return !Equal(length1, length2);
    }

    public override bool Equals(object obj)
    {
        if (obj is Length2)
            return Equal(this, (Length2)obj);
        return false;
    }

    /// <summary>
    /// Hashes the same two fields that Equal compares, so equal values always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return m_Value.GetHashCode() ^ m_Unit.GetHashCode();
    }

    public static Length2 FromString(string s)
    {
        return Parse(s);
    }

    /// <summary>
    /// Rewrites this value in place by reading the current length in the target unit; for example,
    /// 1 in becomes 25.4 mm. Called on a copy of the struct, it changes only that copy.
    /// </summary>
    public void ConvertTo(UnitGraphics unit)
    {
        // Leaves the number untouched when the unit already matches, avoiding a round trip through
        // a conversion.
        if (m_Unit == unit)
            return;

        switch (unit)
        {
            case UnitGraphics.Point:
                m_Value = ToPoints();
                m_Unit = UnitGraphics.Point;
                break;

            case UnitGraphics.Inch:
                m_Value = ToInches();
                m_Unit = UnitGraphics.Inch;
                break;

            case UnitGraphics.Millimeter:
                m_Value = ToMillimeters();
                m_Unit = UnitGraphics.Millimeter;
                break;

            case UnitGraphics.Centimeter:
                m_Value = ToCentimeters();
                m_Unit = UnitGraphics.Centimeter;
                break;

            case UnitGraphics.Presentation:
                m_Value = ToPixels();
                m_Unit = UnitGraphics.Presentation;
                break;

            default:
                // An undefined target unit throws before either field is changed.
                throw new ArgumentException("Unsupported unit '" + unit + "'.");
        }
    }
}
