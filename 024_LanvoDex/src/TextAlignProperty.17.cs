/*
 * Represents text-align as an enum-valued property. Token input goes through the EnumPropertyBase
 * base, while the TextAlign constructor and the CreateLeft and CreateRight factories wrap a fixed
 * alignment.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class TextAlignProperty
    : EnumPropertyBase<TextAlign>
{
    #region Construct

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

    #endregion

    /// <summary>
    /// Returns an empty instance through the private constructor, typed as the base
    /// PropertyBase&lt;EnumValue&lt;TextAlign&gt;&gt;.
    /// </summary>
    protected override PropertyBase<EnumValue<TextAlign>> Create()
    {
        return new TextAlignProperty();
    }

    #region Factory methods

    public static TextAlignProperty CreateLeft()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    public static TextAlignProperty CreateRight()
    {
        return new TextAlignProperty(TextAlign.Right);
    }

    #endregion
}
