/*
 * Turns the token list of a shorthand declaration into sub-properties. ParseTokens sorts each
 * token by its type into one of four buckets. It then wraps every non-empty bucket in its own
 * component and appends that component to the given group. DefaultValues supplies one default for
 * each of the four components, and CreateInstance returns a fresh instance made by the private
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty
    : AnimationPropertyBase
{
    internal BackgroundProperty(ComponentValue token, IList<ComponentValue> tokens)
        : base(PropertyType.Background, token, tokens)
    {
    }

    private BackgroundProperty()
    {
    }

    /// <summary>
    /// Tokens are handled one at a time, and a token whose type has no case stops the whole parse.
    /// For example, [wavy, underline] gives line_styles [wavy] and line_types [underline], while
    /// adding a token of any other type would throw.
    /// </summary>
    protected override ComponentList ParseTokens(IList<ComponentValue> tokens, ComponentList group)
    {
        if (tokens.Count == 0)
            throw new CssParseException(GetToken());

        List<ComponentValue> line_styles = new List<ComponentValue>();
        List<ComponentValue> line_types = new List<ComponentValue>();
        List<ComponentValue> colors = new List<ComponentValue>();
        List<ComponentValue> other_tokens = new List<ComponentValue>();

        var i = 0;
        while (i < tokens.Count)
        {
            ComponentValue token = tokens[i];
            TokenType type = token.GetTokenType();

            switch (type)
            {
                case TokenType.KeywordSolid:
                case TokenType.KeywordWavy:
                case TokenType.KeywordDouble:
                case TokenType.KeywordDashed:
                case TokenType.KeywordDotted:
                    line_styles.Add(token);
                    break;

                case TokenType.KeywordLineThrough:
                case TokenType.KeywordOverline:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordBlink:
                case TokenType.KeywordNone:
                    line_types.Add(token);
                    break;

                // A token typed as a plain Ident, rather than as one of the keyword types, is
                // passed on as a color.
                case TokenType.Color:
                case TokenType.Hexcolor:
                case TokenType.Ident:
                    colors.Add(token);
                    break;

                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordEdges:
                case TokenType.KeywordInk:
                    other_tokens.Add(token);
                    break;

                default:
                    throw new CssParseException(token);
            }

            i++;
        }

        // Components are appended in a fixed order (colors, line types, line styles, other tokens)
        // whatever order the input had. Each bucket keeps duplicates, so two color tokens both
        // reach one TextDecorationColorProperty.
        if (colors.Count > 0)
            group.Add(new TextDecorationColorProperty(GetToken(), colors));
        if (line_types.Count > 0)
            group.Add(new BorderStyleTerm(GetToken(), line_types));
        if (line_styles.Count > 0)
            group.Add(new BorderColorTerm(GetToken(), line_styles));
        if (other_tokens.Count > 0)
            group.Add(new BorderWidthTerm(GetToken(), other_tokens));
        return group;
    }

    protected override ComponentList DefaultValues()
    {
        ComponentList values = new ComponentList();
        values.Add(TextDecorationColorProperty.CreateBlack());
        values.Add(BorderStyleTerm.CreateDefault());
        values.Add(BorderColorTerm.CreateDefault());
        values.Add(BorderWidthTerm.CreateDefault());
        return values;
    }

    protected override ComponentFactory<AnimationComponentBase> CreateInstance()
    {
        return new BackgroundProperty();
    }
}
