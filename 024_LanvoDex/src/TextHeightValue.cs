/*
 * Ties the text-height property to the shared enum-property base: one constructor hands name and
 * tokens to the base, another wraps a chosen TextHeight, and CreateDefault gives Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextHeightValue : EnumPropertyBase<TextHeight>
{
    internal TextHeightValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.TextHeight, name, tokens)
    {
    }

    internal TextHeightValue(TextHeight value)
        : base(PropertyType.TextHeight, value)
    {
    }

    private TextHeightValue()
    {
    }

    /// <summary>
    /// Gives the base a blank instance of this exact property type.
    /// </summary>
    protected override CssPropertyBase<EnumValue<TextHeight>> CreateEmpty()
    {
        return new TextHeightValue();
    }

    public static TextHeightValue CreateDefault()
    {
        // Auto is the default text height.
        return new TextHeightValue(TextHeight.Auto);
    }
}
