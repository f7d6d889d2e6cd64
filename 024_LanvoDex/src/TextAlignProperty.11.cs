/*
 * Declares the text-align property as an enum property over TextAlign, with parsing left to
 * EnumPropertyBase. Besides the constructors and CreateInstance, it offers the CreateLeft and
 * CreateRight shortcuts, and each one wraps the TextAlign member it names.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextAlignProperty : EnumPropertyBase<TextAlign>
{
    internal TextAlignProperty(ComponentValue source, IList<ComponentValue> tokens)
        :
        base(PropertyType.TextAlign, source, tokens)
    {
    }
    internal TextAlignProperty(TextAlign value)
        :
        base(PropertyType.TextAlign, value)
    {
    }

    private TextAlignProperty()
        :
        base()
    {
    }
    protected override PropertyBase<EnumValue<TextAlign>> CreateInstance()
    {
        return new TextAlignProperty();
    }
    public static TextAlignProperty CreateLeft()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    public static TextAlignProperty CreateRight()
    {
        return new TextAlignProperty(TextAlign.Right);
    }

}
