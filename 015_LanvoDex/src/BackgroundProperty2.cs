/*
 * Parses a shorthand declaration into text-emphasis color, position and style components, one
 * component for each matched token or token pair, and supplies a three-component default set.
 * MultiValueProperty passes ParseValues the declaration's tokens and a ComponentList to fill, uses
 * CreateItems for the initial components and CreateInstance for a blank object.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty2 : MultiValueProperty
{
    internal BackgroundProperty2(Token declaration, IList<Token> tokens)
        : base(PropertyType.Background, declaration, tokens)
    {
    }

    private BackgroundProperty2()
    {
    }

    /// <summary>
    /// Walks the tokens left to right and dispatches on each token's kind. Nothing here checks for
    /// repeats, so two color tokens add two color components.
    /// </summary>
    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList result)
    {
        // An empty value has no token to blame, so the error is raised at the reader position.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        Token token;
        for (int index = 0; index < tokens.Count; index++)
        {
            token = tokens[index];
            switch (token.Kind())
            {
                case TokenType.Ident:
                case TokenType.Color:
                case TokenType.Hexcolor:
                    result.Add(new TextEmphasisColorProperty(Reader(), new Token[] { token }));
                    break;
                case TokenType.KeywordLeft:
                case TokenType.KeywordRight:
                case TokenType.KeywordBelow:
                case TokenType.KeywordAbove:
                    // A position keyword needs the token after it, so a keyword in last place is
                    // an error.
                    if (index + 1 >= tokens.Count)
                    {
                        throw new UnexpectedTokenException(token);
                    }

                    // The pre-increment consumes the partner token so the loop does not dispatch
                    // it again; for tokens [KeywordLeft, X], one position component is added and
                    // the loop ends with index at 1.
                    result.Add(new TextEmphasisPositionProperty(Reader(), new Token[] { token, tokens[++index] }));
                    break;
                case TokenType.String:
                case TokenType.KeywordNone:
                case TokenType.KeywordCircle:
                case TokenType.KeywordDot:
                case TokenType.KeywordDoubleCircle:
                case TokenType.KeywordFilled:
                case TokenType.KeywordOpen:
                case TokenType.KeywordSesame:
                case TokenType.KeywordTriangle:
                    result.Add(new TextEmphasisStyleProperty(Reader(), new Token[] { token }));
                    break;
                // Any other kind, such as a number, fails the whole declaration.
                default:
                    throw new UnexpectedTokenException(token);
            }
        }

        return result;
    }

    protected override ComponentList CreateItems()
    {
        ComponentList result = new ComponentList();

        // Defaults are added in the order color, position, style.
        result.Add(TextEmphasisColorProperty.Empty());
        result.Add(TextEmphasisPositionProperty.Initial());
        result.Add(TextEmphasisStyleProperty.CreateDefault());

        return result;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BackgroundProperty2();
    }
}
