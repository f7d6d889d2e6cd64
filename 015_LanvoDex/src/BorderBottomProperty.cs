/*
 * Expands the border-bottom shorthand into its width, style and color longhands. ParseValues
 * splits the declaration tokens into groups, sorts each group by its first token, and appends a
 * matching longhand to the list the caller passes in. CreateItems builds a list holding the
 * default of each of the three longhands, and CreateInstance gives the base class an empty
 * instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/CSS2/box.html#border-properties
/// http://www.w3.org/TR/CSS2/box.html#border-shorthand-properties
/// 8.5.4 Shorthand properties border-top, border-right, border-bottom, and border-left: the top, right, bottom, and left border
/// Set the indicated border
/// 
/// http://www.w3.org/TR/CSS2/box.html#border-width-properties 
/// 8.5.1 Border width: the 'border-width' property 
/// 
/// http://www.w3.org/TR/CSS2/box.html#border-style-properties
/// 8.5.3 Border style: the 'border-style' property
/// 
/// http://www.w3.org/TR/CSS2/box.html#border-color-properties
/// 8.5.2 Border color: the 'border-top-color', 'border-right-color', 'border-bottom-color', 'border-left-color', 'border-color' properties
/// </summary>
internal class BorderBottomProperty : MultiValueProperty
{
    internal BorderBottomProperty(Token token, IList<Token> tokens) :
        base(PropertyType.BorderBottom, token, tokens)
    { }

    private BorderBottomProperty()
    { }

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList additionalProperties)
    {
        // Only the first token of each group is examined below, so every group must hold at least
        // one token.
        var expressions = CssParsingHelper.SplitTokenGroups(tokens);

        foreach (var expression in expressions)
        {
            Token token = expression[0];

            switch (token.Kind)
            {
                // A border style keyword turns the whole group into a style entry, and continue
                // moves on to the next group.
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
                    additionalProperties.Add(new BorderBottomStyleValue(
                            Reader(), expression));
                    continue;

                // The thin, medium and thick keywords and lengths in em, ex, px, cm, mm, in, pt or
                // pc become a width entry. Any token kind not listed in this switch falls through
                // to the exception.
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                    additionalProperties.Add(new BorderBottomWidthProperty(
                            Reader(), expression));
                    continue;
                    
                // A hex color or any Ident token becomes a color entry. For example, "2px dashed
                // navy" appends width, style and color entries in that order.
                case TokenType.Hexcolor:
                case TokenType.Ident:
                    additionalProperties.Add(new BorderBottomColorProperty(
                            Reader(), expression));
                    continue;

                case TokenType.Url:
                // A Url token or an unlisted kind stops the parse with UnexpectedTokenException.
                // Entries appended for earlier groups stay in the caller's list.
                default:
                    throw new UnexpectedTokenException(token);
            }
        }
        // Repeats are not checked: two width groups append two width entries, in declaration
        // order.
        return additionalProperties;
    }
    
    /// <summary>
    /// Builds the defaults in width, color, style order, each from its own longhand's factory.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        ComponentList additionalProperties = new ComponentList();

        additionalProperties.Add(BorderBottomWidthProperty.InitialBorderBottomWidth());
        additionalProperties.Add(BorderBottomColorProperty.DefaultValue());
        additionalProperties.Add(BorderBottomStyleValue.CreateNone());

        return additionalProperties;
    }
    
    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderBottomProperty();
    }
}
