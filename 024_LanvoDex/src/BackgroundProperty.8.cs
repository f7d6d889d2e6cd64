/*
 * Splits the value tokens of this shorthand into up to four sub-values by token type, and supplies
 * a default list. ParseItems sorts each token into one of four buckets and rejects any other token
 * type with a CssParseException2. It then adds one item per non-empty bucket. CreateDefaultItems
 * builds the same four kinds of item from their own defaults, and CreateDefaultValue returns a
 * bare instance to the base class.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


/// <summary>
/// Represents the background value.
/// </summary>
internal class BackgroundProperty : CssListProperty
{
    /// <summary>
    /// Initializes a new instance of the BackgroundProperty class.
    /// </summary>
    internal BackgroundProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.Background, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the BackgroundProperty class.
    /// </summary>
    private BackgroundProperty()
    {
    }

    /// <summary>
    /// Sets the tokens.
    /// </summary>
    protected override ComponentValueList ParseItems(IList<CssToken> tokens, ComponentValueList items)
    {
        // An empty list is rejected at once, and the error points at the property name token
        // because there is no value token to blame.
        if (tokens.Count == 0)
        {
            throw new CssParseException2(GetNameToken());
        }

        // Tokens are gathered per kind rather than emitted one by one, so repeated or scattered
        // tokens of one kind end up in a single item.
        List<CssToken> colorTokens = new List<CssToken>();
        List<CssToken> lineTokens = new List<CssToken>();
        List<CssToken> styleTokens = new List<CssToken>();
        List<CssToken> skipTokens = new List<CssToken>();
        for (int i = 0; i < tokens.Count; i++)
        {
            CssToken token = tokens[i];
            switch (token.GetTokenType())
            {
                case TokenType.Hexcolor:
                case TokenType.Ident:
                case TokenType.Color:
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

                // One unknown token aborts the whole parse, and items is left unchanged because
                // nothing is added until the loop ends.
                default:
                    throw new CssParseException2(token);
            }
        }

        // Items go in a fixed order of color, line, style, skip, whatever the token order:
        // "underline red dotted" yields the color item for red, then the border item for
        // underline, then the position item for dotted, and no decoration item.
        if (colorTokens.Count > 0)
        {
            items.Add(new TextDecorationColorProperty(GetNameToken(), colorTokens));
        }
        if (lineTokens.Count > 0)
        {
            items.Add(new CssBorderItem(GetNameToken(), lineTokens));
        }
        if (styleTokens.Count > 0)
        {
            items.Add(new CssPositionItem(GetNameToken(), styleTokens));
        }
        if (skipTokens.Count > 0)
        {
            items.Add(new CssDecorationItem(GetNameToken(), skipTokens));
        }

        return items;
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    protected override ComponentValueList CreateDefaultItems()
    {
        // Holds one item of each kind, in the same order ParseItems adds them.
        ComponentValueList ret = new ComponentValueList();
        ret.Add(TextDecorationColorProperty.CreateBlack());
        ret.Add(CssBorderItem.CreateDefault());
        ret.Add(CssPositionItem.CreateDefault());
        ret.Add(CssDecorationItem.CreateDefault());
        return ret;
    }


    /// <summary>
    /// Clones the property value.
    /// </summary>
    protected override CssPropertyBase2<CssValue3> CreateDefaultValue()
    {
        return new BackgroundProperty();
    }
}
