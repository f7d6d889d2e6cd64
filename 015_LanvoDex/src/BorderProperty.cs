/*
 * Parses a CSS outline shorthand value into separate width, style and color components, registered
 * under PropertyType.Outline. ParseValues takes the declaration's tokens and classifies each one
 * on its own by kind, wrapping it in a one-token sub-property. CreateItems supplies the initial
 * width, color and style set, and CreateInstance gives the base class a blank instance of this
 * type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Drawing rendering css outline collection class
/// </summary>
internal class BorderProperty : MultiValueProperty
{
    #region Constructors

    internal BorderProperty(Token token, IList<Token> tokens) : base(PropertyType.Outline, token, tokens) { }

    private BorderProperty() { }

    #endregion

    #region Methods

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList components)
    {
        // An empty token list is rejected before the loop, and the exception is built from
        // Reader() because there is no token to point at.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        // Tokens are classified one by one with no ordering rule, so "solid 2px red" and "red
        // solid 2px" each yield one component per token, appended in token order; two tokens of
        // one group, such as "1px 2px", add two width components.
        foreach (Token value in tokens)
        {
            TokenType type = value.Kind;
            switch (type)
            {
            // Plain numbers, the length units and the thin, medium and thick keywords all become a
            // width component.
            case TokenType.Number:
            case TokenType.ValueEms:
            case TokenType.ValueExs:
            case TokenType.ValuePx:
            case TokenType.ValueCm:
            case TokenType.ValueMm:
            case TokenType.ValueIn:
            case TokenType.ValuePt:
            case TokenType.ValuePc:
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                components.Add(new OutlineWidthProperty(Reader(), new Token[] { value }));
                break;
            // Line-style keywords, including none and hidden, become a style component.
            case TokenType.KeywordNone:
            case TokenType.KeywordHidden:
            case TokenType.KeywordDotted:
            case TokenType.KeywordDashed:
            case TokenType.KeywordSolid:
            case TokenType.KeywordDouble:
            case TokenType.KeywordGroove:
            case TokenType.KeywordRidge:
            case TokenType.KeywordInset:
            case TokenType.KeywordOutset:
                components.Add(new OutlineStyleDeclaration(Reader(), new Token[] { value }));
                break;
            case TokenType.Hexcolor:
            case TokenType.KeywordInvert:
            // A plain identifier reaches the color group here; any check of the name is left to
            // OutlineColorProperty.
            case TokenType.Ident:
                components.Add(new OutlineColorProperty(Reader(), new Token[] { value }));
                break;
            // Any other token kind throws with that token and ends the whole parse.
            default :
                throw new UnexpectedTokenException(value);
            }
        }
        return components;
    }

    /// <summary>
    /// Builds the initial set in width, color, style order; width comes from the Initial member,
    /// while color and style come from factory methods.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        ComponentList data = new ComponentList();
        data.Add(OutlineWidthProperty.Initial);
        data.Add(OutlineColorProperty.CreateInitial());
        data.Add(OutlineStyleDeclaration.CreateDefault());
        return data;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderProperty();
    }
    #endregion
}
