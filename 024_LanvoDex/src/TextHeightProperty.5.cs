/*
 * Defines the text-height property on EnumPropertyBase, so its value is held as a
 * TypedValue<TextHeight> and token handling is left to the base. Initial() starts at
 * TextHeight.Auto, and CreateEmpty supplies a blank instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightProperty : EnumPropertyBase<TextHeight>
{
    #region ctors

    internal TextHeightProperty(CssToken unparsed, IList<CssToken> tokens)
        : base(PropertyType.TextHeight, unparsed, tokens)
    {
    }

    internal TextHeightProperty(TextHeight value)
        : base(PropertyType.TextHeight, value)
    {
    }

    private TextHeightProperty()
    {
    }

    #endregion

    protected override PropertyBase<TypedValue<TextHeight>> CreateEmpty()
    {
        return new TextHeightProperty();
    }

    #region static

    public static TextHeightProperty Initial()
    {
        return new TextHeightProperty(TextHeight.Auto);
    }

    #endregion

}
