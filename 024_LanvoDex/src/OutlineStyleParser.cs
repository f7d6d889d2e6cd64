/*
 * Treats the outline style property as a keyword property whose values come from the BorderStyle
 * enum. Instance presets BorderStyle.None, and CreateEmpty returns a blank parser.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class OutlineStyleParser : KeywordProperty<BorderStyle>
{
    internal OutlineStyleParser(TokenReader css, IList<TokenReader> list)
        : base(PropertyType.OutlineStyle, css, list)
    {
    }

    internal OutlineStyleParser(BorderStyle value)
        : base(PropertyType.OutlineStyle, value)
    {
    }

    private OutlineStyleParser()
        : base()
    {
    }

    protected override TypedProperty<KeywordValue<BorderStyle>> CreateEmpty()
    {
        return new OutlineStyleParser();
    }

    public static OutlineStyleParser Instance()
    {
        return new OutlineStyleParser(BorderStyle.None);
    }
}
