/*
 * Holds text-align as an enum value through EnumProperty. Parsing is not declared here and comes
 * from the base classes. AlignLeft and AlignRight build ready values without any parsing, and
 * CreateEmpty gives the base a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TextAlignProperty : EnumProperty<TextAlign>
{
    internal TextAlignProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.TextAlign, nameTerm, terms)
    {
    }

    internal TextAlignProperty(TextAlign value) : base(PropertyType.TextAlign, value)
    {
    }

    private TextAlignProperty()
    {
    }

    protected override CssProperty<CssValue2<TextAlign>> CreateEmpty()
    {
        return new TextAlignProperty();
    }

    public static TextAlignProperty AlignLeft()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    public static TextAlignProperty AlignRight()
    {
        return new TextAlignProperty(TextAlign.Right);
    }
}
