/*
 * Holds the text-wrap CSS property as a TextWrap value, parsed by the base class from tokens or
 * set directly; Normal is the default.
 */
using System.Collections.Generic;

internal class TextWrapProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TextWrap>
{
    internal TextWrapProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextWrap, rule, values)
    {
    }

    internal TextWrapProperty(LanvoDex.General.Paper.Css.Model.TextWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextWrap, value) { }

    private TextWrapProperty() { ; }

    /// <summary>
    /// Supplies the base class with a blank TextWrapProperty from the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextWrap>> CreateInstance()
    {
        return new TextWrapProperty();
    }
  
    /// <summary>
    /// Return default value: Normal
    /// </summary>
    public static TextWrapProperty CreateDefault
    {
        get { return new TextWrapProperty(LanvoDex.General.Paper.Css.Model.TextWrap.Normal); }
    }
}
