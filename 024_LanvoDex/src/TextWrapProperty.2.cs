/*
 * Holds text wrapping as a TextWrap enum, from source tokens via the enum base or from a given
 * value, with Normal as its starting value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class TextWrapProperty : EnumPropertyBase<TextWrap>
{
    internal TextWrapProperty(CssToken token, IList<CssToken> values) : base(PropertyType.TextWrap, token, values) { }

    internal TextWrapProperty(TextWrap enumValue) : base(PropertyType.TextWrap, enumValue) { }

    private TextWrapProperty() { }

    /// <summary>
    /// Hands the base a blank instance of this concrete type.
    /// </summary>
    protected override PropertyBase<TypedValue<TextWrap>> CreateInstance()
    {
        return new TextWrapProperty();
    }

    public static TextWrapProperty InitialValue()
    {
        return new TextWrapProperty(TextWrap.Normal);
    }
}
