/*
 * Models text-align as an enum-backed property, built either from terms or directly from a
 * TextAlign member.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextAlignProperty : EnumPropertyBase<TextAlign>
{
    internal TextAlignProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.TextAlign, term, terms)
    {
    }

    internal TextAlignProperty(TextAlign align) : base(PropertyType.TextAlign, align)
    {
    }

    private TextAlignProperty()
    {
    }

    protected override PropertyBase<PropertyValue2<TextAlign>> CreateInstance()
    {
        return new TextAlignProperty();
    }

    /// <summary>
    /// Fixed-value factories for left and right alignment. This class has no single CreateDefault.
    /// </summary>
    public static TextAlignProperty CreateLeftAligned()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    public static TextAlignProperty CreateRightAligned()
    {
        return new TextAlignProperty(TextAlign.Right);
    }
}
