/*
 * Declares text-align as an enum property over TextAlign, with no parsing of its own beyond
 * EnumPropertyBase. It adds two factories: Initial() gives Left and RightAligned() gives Right.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class TextAlignProperty : EnumPropertyBase<TextAlign>
{
    internal TextAlignProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.TextAlign, firstValue, nextValues) { }

    internal TextAlignProperty(TextAlign value) : base(PropertyType.TextAlign, value) { }

    private TextAlignProperty() { }

    protected override PropertyBase<EnumValue<TextAlign>> CreateDefault()
    {
        return new TextAlignProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty Initial()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    /// <summary>
    /// Like Initial(), this goes through the TextAlign constructor, so each call returns a new
    /// instance.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty RightAligned()
    {
        return new TextAlignProperty(TextAlign.Right);
    }

}
