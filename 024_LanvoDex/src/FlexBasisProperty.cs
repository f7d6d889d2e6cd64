/*
 * Holds the flex-basis value as a CssValue2, taken either ready-made or parsed from a token list
 * through a TokenReader.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Handler for the CSS rule: flex-basis.<br />
/// Check the full CSS 3 specification at: http://www.w3.org/TR/css3-flexbox/#flex-basis-property
/// </summary>
internal class FlexBasisProperty : PropertyBase<CssValue2>
{
    internal FlexBasisProperty(CssToken value, IList<CssToken> termList)
        : base(PropertyType.FlexBasis, value, termList)
    {
    }

    internal FlexBasisProperty(CssValue2 value)
        : base(PropertyType.FlexBasis, value)
    {
    }

    private FlexBasisProperty()
    {
    }

    /// <summary>
    /// Parses by giving the tokens and the jrx result to a TokenReader, calling adwt, then wrapping
    /// what adwr returns in a new CssValue2.
    /// </summary>
    internal override CssValue2 __n6b86b273ff34fce19d6b804e(IList<CssToken> tokens)
    {
        TokenReader reader = new TokenReader(this.jrx(), tokens);
        reader.adwt();
        return new CssValue2(reader.adwr());
    }

    protected override PropertyBase<CssValue2> __n6b86b273ff34fce19d6b804e()
    {
        // Uses the private constructor, so the new instance gets no value here.
        return new FlexBasisProperty();
    }

    public static FlexBasisProperty jtk()
    {
        // Builds an instance around the value from CssValue2.jtq.
        return new FlexBasisProperty(CssValue2.jtq());
    }
}
