/*
 * Wraps a TextAlign enum value as the text-align property, either parsed from tokens by the
 * EnumProperty base or set directly, with factories for left and right alignment.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
internal class TextAlignProperty : EnumProperty<TextAlign>
{
    internal TextAlignProperty(ComponentValue token, IList<ComponentValue> values)
        : base(PropertyType.TextAlign, token, values)
    {

    }
    internal TextAlignProperty(TextAlign align)
        : base(PropertyType.TextAlign, align)
    {

    }
    private TextAlignProperty()
    {

    }
    protected override PropertyBase<PropertyValue3<TextAlign>> CreateEmpty()
    {
        return new TextAlignProperty();
    }

    /// <summary>
    /// Each call returns a new instance, not a shared one.
    /// </summary>
    public static TextAlignProperty CreateLeftAlign()
    {
        return new TextAlignProperty(TextAlign.Left);
    }
    public static TextAlignProperty CreateRightAlign()
    {
        return new TextAlignProperty(TextAlign.Right);
    }
}
