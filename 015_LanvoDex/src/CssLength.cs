using LanvoDex.General.Paper.Css.Model;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591

internal class CssLength
{
    private CssUnitType unit;

    private float value;

    internal static readonly CultureInfo Culture;

    public CssLength(float value, CssUnitType unit)
    {
        this.value = value;
        this.unit = unit;
    }

    [SpecialName]
    public CssUnitType Unit()
    {
        return unit;
    }

    [SpecialName]
    protected void Unit(CssUnitType unit)
    {
        this.unit = unit;
    }

    [SpecialName]
    public float Value()
    {
        return value;
    }

    [SpecialName]
    protected void Value(float value)
    {
        this.value = value;
    }

#if LANVODEX_CSS_WORD_GROUP // ToString: the unit names come from the CSS converter registry 015 CssConverterRegistry, out with the CSS engine (LanvoDex.Layout.props); without it the length prints as its type name
    public override string ToString()
    {
        IEnumConverter<CssUnitType> converter = CssConverterRegistry.GetConverter<CssUnitType>();
        return string.Format(Culture, "{0}{1}", new object[]
        { Value(), converter.Format(Unit()) });
    }
#endif

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        CssLength other = obj as CssLength;
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        return this.Equals(other);
    }

    public bool Equals(CssLength other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        return object.Equals(other.unit, this.unit) && other.value.Equals(this.value);
    }

    public int GetHashCode8()
    {
        return this.unit.GetHashCode() * 397 ^ this.value.GetHashCode();
    }

    static CssLength()
    {
        Culture = new CultureInfo("en-GB");
    }
}
