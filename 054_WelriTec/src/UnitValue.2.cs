/*
 * Holds a length as a double amount plus a UnitGraphics unit, and converts it on request among
 * points, inches, millimeters, centimeters and pixels. The stored pair is never normalized: each
 * getter such as Points or Inches computes from the current unit, while each setter and each From
 * method just stores an amount with a new unit. FromString, which Parse calls, splits text into a
 * leading number and a unit suffix. ConvertTo rewrites the stored pair in place by reading the
 * matching getter first. Equality compares the raw amount and unit, not the physical length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;

internal struct UnitValue : IFormattable
{
    /// <summary>
    /// These ratios match the factors the getters write inline: 72 points per inch, 25.4 mm per
    /// inch and 96 pixels per inch, so one pixel is 72/96 = 0.75 points and one point is 4/3 pixel.
    /// </summary>
    internal const double PointsPerPoint = 1.0;
    internal const double PointsPerInch = 72.0;
    internal const double PointsPerMillimeter = 2.834645669291339;
    internal const double PointsPerCentimeter = 28.346456692913385;
    internal const double PointsPerPixel = 0.75;
    internal const double PixelsPerPoint = 4.0 / 3.0;
    internal const double PixelsPerInch = 96.0;
    internal const double PixelsPerMillimeter = 3.7795275590551185;
    internal const double PixelsPerCentimeter = 37.79527559055118;
    internal const double PixelsPerPixel = 1.0;
    /// <summary>
    /// Default struct value: amount 0 and the UnitGraphics value numbered zero; the getters throw
    /// if that value is not one of their five handled units.
    /// </summary>
    public static readonly UnitValue Empty;
    private double amount;
    private UnitGraphics unit;

    /// <summary>
    /// A bare number is taken as points, the same default that FromString, FromInt32 and FromDouble
    /// use.
    /// </summary>
    public UnitValue(double A_0)
    {
        this.amount = A_0;
        this.unit = UnitGraphics.Point;
    }

    public UnitValue(double A_0, UnitGraphics A_1)
    {
        // Enum.IsDefined rejects any integer cast to UnitGraphics that is not a declared member.
        if (!Enum.IsDefined(typeof(UnitGraphics), A_1))
        {
            throw new System.ComponentModel.InvalidEnumArgumentException(BookmarkStart.b("વ઀ણৎ઄ଉબ୐", 15));
        }

        this.amount = A_0;
        this.unit = A_1;
    }

    public double Value
    {
        get
        {
            return this.amount;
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
    /// Converts through inches: 2 in gives 144 pt, 25.4 mm gives 72 pt and 96 pixels give 72 pt. A
    /// unit outside the five cases throws InvalidCastException, as in every getter below.
    /// </summary>
    public double Points
    {
        get
        {
            switch (this.unit)
            {
                case UnitGraphics.Point:
                    return this.amount;
                case UnitGraphics.Inch:
                    return this.amount * 72.0;
                case UnitGraphics.Millimeter:
                    return this.amount * 72.0 / 25.4;
                case UnitGraphics.Centimeter:
                    return this.amount * 72.0 / 2.54;
                case UnitGraphics.Presentation:
                    return this.amount * 72.0 / 96.0;
                default:
                    throw new System.InvalidCastException();
            }
        }
        // The setter does not convert: assigning 10 makes the value 10 points and discards the old
        // unit, and the other setters behave the same way for their units.
        set
        {
            this.amount = value;
            this.unit = UnitGraphics.Point;
        }
    }

    public double Inches
    {
        get
        {
            switch (this.unit)
            {
                case UnitGraphics.Point:
                    return this.amount / 72.0;
                case UnitGraphics.Inch:
                    return this.amount;
                case UnitGraphics.Millimeter:
                    return this.amount / 25.4;
                case UnitGraphics.Centimeter:
                    return this.amount / 2.54;
                case UnitGraphics.Presentation:
                    return this.amount / 96.0;
                default:
                    throw new System.InvalidCastException();
            }
        }
        set
        {
            this.amount = value;
            this.unit = UnitGraphics.Inch;
        }
    }

    public double Millimeters
    {
        get
        {
            switch (this.unit)
            {
                case UnitGraphics.Point:
                    return this.amount * 25.4 / 72.0;
                case UnitGraphics.Inch:
                    return this.amount * 25.4;
                case UnitGraphics.Millimeter:
                    return this.amount;
                case UnitGraphics.Centimeter:
                    return this.amount * 10.0;
                case UnitGraphics.Presentation:
                    return this.amount * 25.4 / 96.0;
                default:
                    throw new System.InvalidCastException();
            }
        }
        set
        {
            this.amount = value;
            this.unit = UnitGraphics.Millimeter;
        }
    }

    public double Centimeters
    {
        get
        {
            switch (this.unit)
            {
                case UnitGraphics.Point:
                    return this.amount * 2.54 / 72.0;
                case UnitGraphics.Inch:
                    return this.amount * 2.54;
                case UnitGraphics.Millimeter:
                    return this.amount / 10.0;
                case UnitGraphics.Centimeter:
                    return this.amount;
                case UnitGraphics.Presentation:
                    return this.amount * 2.54 / 96.0;
                default:
                    throw new System.InvalidCastException();
            }
        }
        set
        {
            this.amount = value;
            this.unit = UnitGraphics.Centimeter;
        }
    }

    /// <summary>
    /// At 96 pixels per inch, 1 in gives 96 px, 72 pt gives 96 px and 2.54 cm gives 96 px.
    /// </summary>
    public double Pixels
    {
        get
        {
            switch (this.unit)
            {
                case UnitGraphics.Point:
                    return this.amount * 96.0 / 72.0;
                case UnitGraphics.Inch:
                    return this.amount * 96.0;
                case UnitGraphics.Millimeter:
                    return this.amount * 96.0 / 25.4;
                case UnitGraphics.Centimeter:
                    return this.amount * 96.0 / 2.54;
                case UnitGraphics.Presentation:
                    return this.amount;
                default:
                    throw new System.InvalidCastException();
            }
        }
        // Stores the amount as Presentation, the unit that every pixel conversion here treats as
        // 96 per inch.
        set
        {
            this.amount = value;
            this.unit = UnitGraphics.Presentation;
        }
    }

    /// <summary>
    /// Only the amount is formatted with the given provider, and the unit suffix is appended; the
    /// parameterless ToString below uses the invariant culture, so its decimal separator is '.'.
    /// </summary>
    public string ToString(IFormatProvider A_0)
    {
        return this.amount.ToString(A_0) + this.GetUnitSuffix();
    }

    /// <summary>
    /// Reachable only through an IFormattable reference, for example a format item in
    /// string.Format; the format string applies to the amount alone.
    /// </summary>
    string IFormattable.ToString(string A_0, IFormatProvider A_1)
    {
        return this.amount.ToString(A_0, A_1) + this.GetUnitSuffix();
    }

    public override string ToString()
    {
        return this.amount.ToString(CultureInfo.InvariantCulture) + this.GetUnitSuffix();
    }

    /// <summary>
    /// Picks a suffix per unit; an unhandled unit throws, so every ToString overload fails for such
    /// a value.
    /// </summary>
    private string GetUnitSuffix()
    {
        switch (this.unit)
        {
            case UnitGraphics.Point:
                return BookmarkStart.b("ẝẜَّ٨وٌ₴Ɒⱱ", 10);
            case UnitGraphics.Inch:
                return BookmarkStart.b("ẝẜَّ٨وٌ₴Ɒⱱ", 10);
            case UnitGraphics.Millimeter:
                return BookmarkStart.b("ẝẜَّ٨وٌ₴Ɒⱱ", 10);
            case UnitGraphics.Centimeter:
                return BookmarkStart.b("ẝẜَّ٨وٌ₴Ɒⱱ", 10);
            case UnitGraphics.Presentation:
                return BookmarkStart.b("ẝẜَّ٨وٌ₴Ɒⱱ", 10);
            default:
                throw new System.InvalidCastException();
        }
    }

    /// <summary>
    /// The fields are set directly, skipping the enum check in the constructor; each From method
    /// stores a declared unit.
    /// </summary>
    public static UnitValue FromPoints(double A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Point;

        return result;
    }

    public static UnitValue FromInches(double A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Inch;

        return result;
    }

    public static UnitValue FromMillimeters(double A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Millimeter;

        return result;
    }

    public static UnitValue FromCentimeters(double A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Centimeter;

        return result;
    }

    public static UnitValue FromPixels(double A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Presentation;

        return result;
    }

    /// <summary>
    /// A_0 must not be null, because Trim is called on it before any check.
    /// </summary>
    public static UnitValue FromString(string A_0)
    {
        UnitValue result = default(UnitValue);

        // Trimming first and turning commas into dots lets "2,5cm" be read as 2.5 under the
        // invariant culture.
        A_0 = A_0.Trim();
        A_0 = A_0.Replace(',', '.');
        int length = A_0.Length;
        int index = 0;

        // Scans the longest prefix of '.', '-', '+' and digit characters: for "12.5 mm" index
        // stops at 4, giving number "12.5" and suffix "mm". An exponent such as "1e3" stops at
        // 'e', leaving "1" and the suffix "e3".
        while (true)
        {
            if (index < length)
            {
                char c = A_0[index];
                if (c == '.' || c == '-' || c == '+' || char.IsNumber(c))
                {
                    ++index;
                    continue;
                }
            }

            break;
        }

        string unitName;
        try
        {
            // An empty or malformed number, as in "cm" or "1.2.3", makes double.Parse throw; the
            // catch rethrows it as an ArgumentException with the original as inner exception.
            result.amount = double.Parse(A_0.Substring(0, index).Trim(), CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            result.amount = 1.0d;

            string mess = string.Format(BookmarkStart.b("શએૅ୅இ૖ñઇ౉\ueb35య໬ﾯݱ", 6), A_0);

            throw new ArgumentException(mess, e);
        }

        // The suffix is trimmed and lowercased before the lookup, so its case and the spacing
        // around it do not change the result.
        unitName = A_0.Substring(index).Trim().ToLower();

        result.unit = UnitGraphics.Point; // by default

        // Maps each accepted suffix to an index that the switch below turns into a unit; indices 3
        // and 4 both mean points.
        Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
        dictionary.Add(BookmarkStart.b("ⱡⱢᵣᵤℯↈ⍆⍇⍐⍑ᑋᑌງຈ\u0ee9\u0eea", 6), 0);
        dictionary.Add(BookmarkStart.b("ⱡⱢᵣᵤℯↈ⍆⍇⍐⍑ᑋᑌງຈ\u0ee9\u0eea", 6), 1);
        dictionary.Add(BookmarkStart.b("ⱡⱢᵣᵤℯↈ⍆⍇⍐⍑ᑋᑌງຈ\u0ee9\u0eea", 6), 2);
        dictionary.Add("", 3);
        dictionary.Add(BookmarkStart.b("ⱡⱢᵣᵤℯↈ⍆⍇⍐⍑ᑋᑌງຈ\u0ee9\u0eea", 6), 4);
        dictionary.Add(BookmarkStart.b("ⱡⱢᵣᵤℯↈ⍆⍇⍐⍑ᑋᑌງຈ\u0ee9\u0eea", 6), 5);

        int unitIndex;
        // A suffix that is not in the table throws an ArgumentException whose message contains
        // that suffix.
        if (!dictionary.TryGetValue(unitName, out unitIndex))
        {
            throw new ArgumentException(BookmarkStart.b("ⱼⱽᵾᶃἁἂἃἄἅ\x1c20∈∌⋍⋐①②", 6) + unitName + BookmarkStart.b("ⱼⱽᵾᶃἁἂἃἄἅ\x1c20∈∌⋍⋐①②", 6));
        }

        switch (unitIndex)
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
            case 4:
                result.unit = UnitGraphics.Point;
                break;
            case 5:
                result.unit = UnitGraphics.Presentation;
                break;
        }

        return result;
    }

    /// <summary>
    /// The integer is widened to double and stored as points.
    /// </summary>
    public static UnitValue FromInt32(int A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Point;

        return result;
    }

    public static UnitValue FromDouble(double A_0)
    {
        UnitValue result = new UnitValue();
        result.amount = A_0;
        result.unit = UnitGraphics.Point;

        return result;
    }

    /// <summary>
    /// The implicit conversion yields points, so a UnitValue used in double arithmetic contributes
    /// its length in points whatever its unit.
    /// </summary>
    public static implicit operator double(UnitValue A_0)
    {
        return A_0.Points;
    }

    /// <summary>
    /// Compares the unit and the exact amount, so 1 in and 72 pt are not equal; compare lengths by
    /// converting both to one unit with ConvertTo first.
    /// </summary>
    public static bool AreEqual(UnitValue A_0, UnitValue A_1)
    {
        if (A_0.unit == A_1.unit)
        {
            return A_0.amount == A_1.amount;
        }

        return false;
    }

    public static bool AreNotEqual(UnitValue A_0, UnitValue A_1)
    {
        return !AreEqual(A_0, A_1);
    }

    public override bool Equals(object A_0)
    {
        if (A_0 is UnitValue)
        {
            return AreEqual(this, (UnitValue)A_0);
        }

        return false;
    }

    /// <summary>
    /// XOR of the amount and unit hashes stays consistent with AreEqual, because values equal there
    /// share both fields.
    /// </summary>
    public override int GetHashCode()
    {
        return this.amount.GetHashCode() ^ this.unit.GetHashCode();
    }

    public static UnitValue Parse(string A_0)
    {
        return FromString(A_0);
    }

    /// <summary>
    /// Mutates this value in place, so calling it on a copy, such as a struct returned by a
    /// property, leaves the source unchanged.
    /// </summary>
    public void ConvertTo(UnitGraphics A_0)
    {
        if (this.unit == A_0)
        {
            return;
        }

        // Each branch reads the target getter while unit still holds the old unit, then switches
        // the unit; setting the unit first would keep the amount unchanged. For example, 5 cm to
        // Millimeter reads Millimeters = 50 and then stores Millimeter.
        switch (A_0)
        {
            case UnitGraphics.Point:
                this.amount = this.Points;
                this.unit = UnitGraphics.Point;
                break;
            case UnitGraphics.Inch:
                this.amount = this.Inches;
                this.unit = UnitGraphics.Inch;
                break;
            case UnitGraphics.Millimeter:
                this.amount = this.Millimeters;
                this.unit = UnitGraphics.Millimeter;
                break;
            case UnitGraphics.Centimeter:
                this.amount = this.Centimeters;
                this.unit = UnitGraphics.Centimeter;
                break;
            case UnitGraphics.Presentation:
                this.amount = this.Pixels;
                this.unit = UnitGraphics.Presentation;
                break;
            // Reached for an undefined target unit; an unhandled source unit is caught by the
            // getter called in the matching branch.
            default:
                throw new ArgumentException(BookmarkStart.b("⑱⑲ⅶ✀℀ↆↇↀ\u244b⑂⑃⍈ḫ", 10) + A_0 + BookmarkStart.b("⑱⑲ⅶ✀℀ↆↇↀ\u244b⑂⑃⍈ḫ", 10));
        }
    }
}
