/*
 * Holds the border-bottom-style value as a BorderStyle struct, built from declaration tokens or
 * directly from a BorderStyle. CreateNone supplies the BorderStyle.None value that BorderParser
 * uses as this side's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderBottomStyleValue : CssStructValue<BorderStyle>
{
    internal BorderBottomStyleValue(Token important, IList<Token> values)
        :base(PropertyType.BorderBottomStyle, important, values)
    {
    }

    BorderBottomStyleValue()
        : base(PropertyType.BorderBottomStyle)
    {
    }

    internal BorderBottomStyleValue(BorderStyle value)
        :base(PropertyType.BorderBottomStyle, value)
    {
    }

    protected override CssPropertyValue<StructValue<BorderStyle>> CreateInstance()
    {
        return new BorderBottomStyleValue();
    }

    public static BorderBottomStyleValue CreateNone()
    {
        return new BorderBottomStyleValue(BorderStyle.None);
    }
}
