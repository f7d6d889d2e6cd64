/*
 * Declares the hanging-punctuation property on top of CssStructValue, which does the parsing. This
 * class supplies the property type, a bare-instance factory and the None default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationDeclaration : CssStructValue<HangingPunctuation>
{
    internal HangingPunctuationDeclaration(Token name, IList<Token> tokens) : base(PropertyType.HangingPunctuation, name, tokens)
    {
    }

    internal HangingPunctuationDeclaration(HangingPunctuation value) : base(PropertyType.HangingPunctuation, value)
    {
    }

    private HangingPunctuationDeclaration()
    {
    }

    /// <summary>
    /// The private constructor leaves all state to be set by the base class after creation.
    /// </summary>
    protected override CssPropertyValue<StructValue<HangingPunctuation>> CreateInstance()
    {
        return new HangingPunctuationDeclaration();
    }

    public static HangingPunctuationDeclaration CreateDefault()
    {
        return new HangingPunctuationDeclaration(HangingPunctuation.None);
    }
}
