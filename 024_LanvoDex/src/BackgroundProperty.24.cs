// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Shorthand property that sorts its tokens into four groups by token type and builds one component
/// value from each group that is not empty.
/// </summary>
internal class BackgroundProperty : ShorthandPropertyBase
{
    internal BackgroundProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.Background, token, tokens)
    {
    }

    private BackgroundProperty()
    {
    }
    
    /// <summary>
    /// Walks the tokens once, and each group keeps its tokens in their input order. Components are
    /// appended afterwards in a fixed order (color, line, style, skip), whatever the input order
    /// was. For example, tokens typed KeywordDotted, Ident and KeywordUnderline add a
    /// TextDecorationColorProperty holding the Ident, then a BorderValue holding the underline
    /// token, then a DecorationStyleValue holding the dotted token. The list passed in is the one
    /// returned.
    /// </summary>
    protected override ComponentValueList ParseValues(IList<CssToken> tokens, ComponentValueList list)
    {
        // An empty token list is rejected using the property's own token, because otherwise the
        // list would come back with nothing added.
        if (tokens.Count == 0)
        {
            throw new CssParseException(GetToken());
        }

        List<CssToken> colors = new List<CssToken>();
        List<CssToken> lines = new List<CssToken>();
        List<CssToken> styles = new List<CssToken>();
        List<CssToken> skips = new List<CssToken>();

        for (var i = 0; i < tokens.Count; i++)
        {
            var token = tokens[i];
            switch (token.GetTokenType())
            {
                case TokenType.Color:
                case TokenType.Hexcolor:
                // Any token typed Ident goes to the color group along with the Color and Hexcolor
                // tokens.
                case TokenType.Ident:
                    colors.Add(token);
                    break;
                case TokenType.KeywordNone:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink:
                    lines.Add(token);
                    break;
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordWavy:
                    styles.Add(token);
                    break;
                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordInk:
                case TokenType.KeywordEdges:
                    skips.Add(token);
                    break;
                // Any other token type aborts the parse with that token. Because nothing is added
                // until the loop ends, list is left untouched on failure.
                default:
                    throw new CssParseException(token);
            }
        }

        // Each component receives the shorthand's own token together with all the tokens of its
        // group, so several tokens of one group make a single component.
        if (colors.Count != 0)
        {
            list.Add(new TextDecorationColorProperty(GetToken(), colors));
        }

        if (lines.Count != 0)
        {
            list.Add(new BorderValue(GetToken(), lines));
        }

        if (styles.Count != 0)
        {
            list.Add(new DecorationStyleValue(GetToken(), styles));
        }

        if (skips.Count != 0)
        {
            list.Add(new DecorationValue(GetToken(), skips));
        }

        return list;
    }

    /// <summary>
    /// Builds one default per group, in the same order that ParseValues appends parsed components.
    /// </summary>
    protected override ComponentValueList CreateDefaultValues()
    {
        ComponentValueList list = new ComponentValueList();
        list.Add(TextDecorationColorProperty.CreateDefault());
        list.Add(BorderValue.CreateDefault());
        list.Add(DecorationStyleValue.CreateDefault());
        list.Add(DecorationValue.CreateDefault());
        return list;
    }

    /// <summary>
    /// Returns a new instance made through the private parameterless constructor, which passes no
    /// property type or tokens to the base.
    /// </summary>
    protected override PropertyBase<IAnimationFactory> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}
