/*
 * Represents the inline-box-align CSS property as an AutoKeywordStyle, built from tokens or from a
 * value given directly, with a default taken from AutoKeywordStyle.
 */
using System.Collections.Generic;

internal class InlineBoxAlignProperty : CssPropertyValue<AutoKeywordStyle>
{
    internal InlineBoxAlignProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.InlineBoxAlign, rule, values)
    {
    }

    private InlineBoxAlignProperty() { ; }

    internal InlineBoxAlignProperty(AutoKeywordStyle value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.InlineBoxAlign, value) { }

    /// <summary>
    /// Only the first value token is wrapped into the AutoKeywordStyle; this method does not read
    /// later tokens.
    /// </summary>
    internal override AutoKeywordStyle ParseValue(IList<Token> values)
    {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        return new AutoKeywordStyle(declaration.FirstValue);
    }

    protected override CssPropertyValue<AutoKeywordStyle> CreateInstance()
    {
        return new InlineBoxAlignProperty();
    }
    
    /// <summary>
    /// Return default value
    /// </summary>
    public static InlineBoxAlignProperty CreateDefault
    {
        // Each access builds a new property around AutoKeywordStyle.CreateDefault.
        get { return new InlineBoxAlignProperty(AutoKeywordStyle.CreateDefault); }
    }
}
