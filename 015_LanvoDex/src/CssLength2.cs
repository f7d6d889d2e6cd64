/*
 * Holds a CSS number with its unit, formats the pair as text and compares instances by unit and
 * number. Subclasses can change both fields through the protected setters, which changes equality
 * and the hash code of an existing instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Globalization;

internal class CssLength2
{
    private CssUnitType unit;
    private float numericValue;
    /// <summary>
    /// Shared with other types so that numbers are formatted with en-US rules, for example 1.5
    /// rather than 1,5, whatever the thread's culture is.
    /// </summary>
    internal static readonly CultureInfo culture = new CultureInfo("en-US");

    public CssLength2(float numericValue, CssUnitType unit)
    {
        this.numericValue = numericValue;
        this.unit = unit;
    }

    public CssUnitType Unit()
    {
        return this.unit;
    }

    protected void SetUnit(CssUnitType unit)
    {
        this.unit = unit;
    }

    public float NumericValue()
    {
        return this.numericValue;
    }

    protected void SetNumericValue(float numericValue)
    {
        this.numericValue = numericValue;
    }

    public override string ToString()
    {
        // Puts the number directly before the unit text from the registry, with no separator.
        return string.Format(culture, "{0}{1}", new object[] { this.NumericValue(), CssValueRegistry.umv<CssUnitType>().FormatValue(this.Unit()) });
    }

    public override bool Equals(object obj)
    {
        CssLength2 other;
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        if ((other = obj as CssLength2) == null)
        {
            return false;
        }
        return this.IsEqualTo(other);
    }

    /// <summary>
    /// Both the unit and the exact float must match. float.Equals treats NaN as equal to NaN, while
    /// 0.5 and 0.50001 count as different.
    /// </summary>
    public bool IsEqualTo(CssLength2 other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        if (!object.Equals(other.unit, this.unit))
        {
            return false;
        }
        return other.numericValue.Equals(this.numericValue);
    }

    public override int GetHashCode()
    {
        // Multiplies the unit hash by 0x18d (397) and XORs it with the number's hash, so instances
        // that IsEqualTo counts as equal hash alike.
        return ((this.unit.GetHashCode() * 0x18d) ^ this.numericValue.GetHashCode());
    }
}
