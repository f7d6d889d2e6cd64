/*
 * Splits a text made of a number followed by an optional unit suffix into its numeric value and
 * the unit text, then reports which units match and converts the value. The constructor does the
 * only parsing. Every other member reads the three fields it sets, so an instance never changes
 * after construction. GetPoints feeds ToEmu and ToMeasure. The Is… predicates decide whether
 * ToTwipsValue and ToFixedValue return a rounded number or 0.
 */
using WelriTec;
using System.Collections.Generic;

internal class PositionValue
{
    private readonly string text;
    private readonly double value;
    /// <summary>
    /// False on empty input and whenever parsing the numeric part gave NaN; every Is… predicate
    /// requires it.
    /// </summary>
    private readonly bool hasValue;
    /// <summary>
    /// The initializer keeps the unit empty for an empty input, which returns before the split.
    /// </summary>
    private readonly string unit = "";

    internal PositionValue(string text)
    {
        this.text = text;
        // Only the empty string returns early; a null text would fail at text.Length just below.
        if (text == string.Empty)
            return;
        // Scans back from the end to the last digit or dot, and everything after it is the unit.
        // For "12.5ab" the index stops at 3, giving number "12.5" and unit "ab". With no digit at
        // all, the index ends at -1, the number is empty and the whole text becomes the unit.
        int index = text.Length - 1;
        while (index >= 0)
        {
            char ch = text[index];
            if (ch >= '0' && ch <= '9' || ch == '.')
                break;
            index--;
        }
        string number = text.Substring(0, index + 1);
        // A NaN result marks an unparsable numeric part, and the next line records that in
        // hasValue.
        this.value = ValueConverter.ades(number);
        this.hasValue = !double.IsNaN(this.value);
        this.unit = text.Substring(index + 1, text.Length - index - 1);
    }

    internal bool IsUnitless() => this.hasValue && this.HasNoUnit();

    internal bool IsInch() => this.hasValue && (this.unit == BookmarkStart.b("", 3) || this.HasNoUnit());

    internal bool IsCentimeter() => this.hasValue && (this.unit == BookmarkStart.b("J", 7) || this.unit == BookmarkStart.b("J>K", 7) || this.unit == BookmarkStart.b("JH)", 7) || this.unit == BookmarkStart.b("JH9J", 7) || this.unit == BookmarkStart.b("J", 7) || this.HasNoUnit() || this.IsZeroWithoutUnit());

    internal bool IsPoint() => this.hasValue && (this.unit == BookmarkStart.b("J", 9) || this.HasNoUnit());

    internal bool IsPica() => this.hasValue && (this.unit == BookmarkStart.b("H", 8) || this.IsZeroWithoutUnit());

    private bool IsZeroWithoutUnit() => this.value == 0.0 && this.HasNoUnit();

    private bool HasNoUnit() => this.unit == string.Empty;

    /// <summary>
    /// Scales the GetPoints result by 12700 and rounds, so 2.5 gives 31750.
    /// </summary>
    internal int ToEmu() => MathUtil.RoundToInt(this.GetPoints() * 12700.0);

    internal double GetPoints()
    {
        string unitKey = this.unit;
        if (unitKey == null)
            return 0.0;
        // The table from unit text to case number is built once into a shared static field on
        // first use and reused afterwards.
        if (LookupTables.ahyr == null)
        {
            LookupTables.ahyr = new Dictionary<string, int>(6)
            {
                {
                    "",
                    0
                },
                {
                    BookmarkStart.b("J", 18),
                    1
                },
                {
                    BookmarkStart.b("J", 18),
                    2
                },
                {
                    BookmarkStart.b("J", 18),
                    3
                },
                {
                    BookmarkStart.b("J", 18),
                    4
                },
                {
                    BookmarkStart.b("J", 18),
                    5
                }
            };
        }
        int num;
        // A unit missing from the table gives 0.0 instead of throwing.
        if (!LookupTables.ahyr.TryGetValue(unitKey, out num))
            return 0.0;
        switch (num)
        {
            // The empty unit returns the value unchanged.
            case 0:
                return this.value;
            case 1:
                return UnitConverter3.abnx(this.value);
            case 2:
                return this.value;
            case 3:
                return UnitConverter3.aboa(this.value);
            case 4:
                return UnitConverter3.aboc(this.value);
            case 5:
                return UnitConverter3.aboj(this.value);
            default:
                return 0.0;
        }
    }

    internal CoordinateValue ToMeasure() => new CoordinateValue(UnitConverter3.aboo(this.GetPoints()), false);

    internal int ToFixedPoint16()
    {
        string unitKey = this.unit;
        if (unitKey == null)
            return 0;
        // Only this unit and the empty unit give a result. The suffixed value is rounded as it is,
        // while a bare number is scaled by 65536, so "1.5" gives 98304.
        if (unitKey == BookmarkStart.b("", 12))
            return MathUtil.RoundToInt(this.value);
        if (unitKey == "")
            return MathUtil.RoundToInt(this.value * 65536.0);
        return 0;
    }

    /// <summary>
    /// IsPica also accepts a bare zero, which rounds to 0 either way.
    /// </summary>
    internal int ToTwipsValue() => this.IsPica() ? MathUtil.RoundToInt(this.value) : 0;

    internal int ToFixedValue()
    {
        if (!this.IsPoint())
            return 0;
        // Once IsPoint has passed, the unit is either the suffix it accepts or empty. A suffixed
        // value is rounded as it is, and a bare number is scaled by 65536, so "2" gives 131072.
        if (!this.IsUnitless())
            return MathUtil.RoundToInt(this.value);
        return MathUtil.RoundToInt(this.value * 65536.0);
    }
}
