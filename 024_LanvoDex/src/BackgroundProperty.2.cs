/*
 * Splits a shorthand's tokens into up to four groups by token type, wraps each nonempty group in
 * its own item and appends it to a list the caller passes in. An empty token list, or any token of
 * an unlisted type, stops parsing with a TokenException. GetDefaultValues supplies one default
 * item per group, in the same order the parser appends them. CreateParser returns a blank instance
 * built through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the CSS background shorthand parser.
/// </summary>
internal class BackgroundProperty : CssListProperty
{
    #region Constructs

    internal BackgroundProperty(ComponentValue2 token, IList<ComponentValue2> group) :
        base(PropertyType.Background, token, group) { }

    private BackgroundProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Classifies all tokens in one pass, then appends the groups. For example, tokens red,
    /// underline and wavy give three items: a color item, a line item and a style item, with no
    /// skip item.
    /// </summary>
    protected override ComponentList ParseBackground(IList<ComponentValue2> tokens,
        ComponentList values)
    {
        // An empty list is rejected against the property's own token rather than returning the
        // values unchanged.
        if (tokens.Count == 0)
        {
            throw new TokenException(GetToken());
        }
        IList<ComponentValue2>
            colorTokens = new List<ComponentValue2>(),
            lineTokens = new List<ComponentValue2>(),
            styleTokens = new List<ComponentValue2>(),
            skipTokens = new List<ComponentValue2>();
        foreach (ComponentValue2 token in tokens)
        {
            switch (token.GetTokenType())
            {
                // Plain identifiers go into the color group together with color and hex-color
                // tokens.
                case TokenType.Color:
                case TokenType.Hexcolor:
                case TokenType.Ident:
                    colorTokens.Add(token);
                    break;
                case TokenType.KeywordNone:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink:
                    lineTokens.Add(token);
                    break;
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordWavy:
                    styleTokens.Add(token);
                    break;
                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordInk:
                case TokenType.KeywordEdges:
                    skipTokens.Add(token);
                    break;
                // Any other token type aborts the whole parse and reports the offending token, so
                // no partial groups are appended.
                default:
                    throw new TokenException(token);
            }
        }
        // Items are appended in the fixed order color, line, style, skip, whatever order the input
        // tokens came in. Tokens within each group keep their input order.
        if (colorTokens.Count != 0)
        {
            values.Add(new TextDecorationColorProperty(GetToken(), colorTokens));
        }
        if (lineTokens.Count != 0)
        {
            values.Add(new CssStyleItem(GetToken(), lineTokens));
        }
        if (styleTokens.Count != 0)
        {
            values.Add(new CssListItem(GetToken(), styleTokens));
        }
        if (skipTokens.Count != 0)
        {
            values.Add(new CssDecorationItem(GetToken(), skipTokens));
        }
        return values;
    }

    /// <summary>
    /// Builds a fresh list with one default item per group, in the same order the parser appends
    /// groups.
    /// </summary>
    protected override ComponentList GetDefaultValues()
    {
        ComponentList values = new ComponentList();
        values.Add(TextDecorationColorProperty.DefaultColor());
        values.Add(CssStyleItem.CreateDefault());
        values.Add(CssListItem.CreateDefault());
        values.Add(CssDecorationItem.CreateDefault());
        return values;
    }

    protected override PropertyBase<BackgroundValue2> CreateParser()
    {
        return new BackgroundProperty();
    }

    #endregion
}
