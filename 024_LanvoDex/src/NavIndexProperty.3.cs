/*
 * Models nav-index as a PropertyValue holding a length. When parsing, only strictly positive
 * numbers are accepted.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavIndexProperty : PropertyBase<PropertyValue>
{
    internal NavIndexProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.NavIndex, term, terms)
    {
    }

    /// <summary>
    /// This constructor is private, so a ready value can only be supplied through CreateDefault.
    /// </summary>
    private NavIndexProperty(PropertyValue value) : base(PropertyType.NavIndex, value)
    {
    }

    private NavIndexProperty()
    {
    }

    internal override PropertyValue Parse(IList<CssTerm> terms)
    {
        ComponentValueReader reader = new ComponentValueReader(GetPropertyName(), terms);
        PropertyValue value = new PropertyValue(reader.GetCurrent());
        // Zero and negative values are rejected: 0 or -2 throws, while 1 is accepted.
        if (value.GetLength().GetValue() <= 0f)
        {
            throw new CssParseException(reader.GetCurrent());
        }
        return value;
    }

    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new NavIndexProperty();
    }

    internal static NavIndexProperty CreateDefault()
    {
        // The default pairs an empty term with CssLength2's default length.
        return new NavIndexProperty(new PropertyValue(CssTerm.CreateEmpty(), CssLength2.CreateDefault()));
    }
}
