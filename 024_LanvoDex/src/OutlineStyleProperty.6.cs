/*
 * Defines the outline-style property on the BorderStyle enum, reusing the border-style members; it
 * can be built from parsed tokens or from a BorderStyle, and its default is BorderStyle.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineStyleProperty : EnumProperty<BorderStyle>
{
    internal OutlineStyleProperty(CssValue3 name, IList<CssValue3> values) : base(PropertyType.OutlineStyle, name, values)
    {
    }

    internal OutlineStyleProperty(BorderStyle value) : base(PropertyType.OutlineStyle, value)
    {
    }

    private OutlineStyleProperty()
    {
    }

    protected override PropertyBase<EnumValue<BorderStyle>> CreateEmpty()
    {
        return new OutlineStyleProperty();
    }

    public static OutlineStyleProperty CreateDefault()
    {
        return new OutlineStyleProperty(BorderStyle.None);
    }
}
