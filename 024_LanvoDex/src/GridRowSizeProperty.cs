/*
 * Holds the grid row sizing property as a CssValue2 wrapped around a single token, without
 * checking what kind of token it is.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class GridRowSizeProperty : PropertyBase<CssValue2>
{
    internal GridRowSizeProperty(CssValue3 name, IList<CssValue3> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing, name, values)
    {
    }

    private GridRowSizeProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing, value)
    {
    }

    private GridRowSizeProperty()
    {
    }

    internal override CssValue2 ParseValue(IList<CssValue3> values)
    {
        // Whatever reader.acdd() returns is wrapped unchanged, and no token type is checked here.
        ValueReader reader = new ValueReader(ivg(), values);
        return new CssValue2(reader.acdd());
    }

    protected override PropertyBase<CssValue2> CreateInstance()
    {
        return new GridRowSizeProperty();
    }

    [SpecialName]
    internal static GridRowSizeProperty Default()
    {
        // Default pairs CssValue3.xoi() with DefaultNumeric.ajij() through the private value
        // constructor, which only this class can call.
        return new GridRowSizeProperty(new CssValue2(CssValue3.xoi(), DefaultNumeric.ajij()));
    }
}
