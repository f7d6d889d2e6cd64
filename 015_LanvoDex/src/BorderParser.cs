/*
 * Expands the border shorthand into longhands for all four sides. ParseValues classifies each
 * token on its own by kind: a style keyword fans out to the four style properties, a width keyword
 * or length to the four width properties, and a hex color or identifier to the four color
 * properties. CreateItems lists the twelve initial longhands, width, color and style for every
 * side, and CreateInstance yields an empty instance for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderParser : MultiValueProperty
{
    #region Static fields
    #endregion

    #region Constructs

    internal BorderParser(Token important, IList<Token> values)
        :base(PropertyType.Border, important, values)
    {
    }

    BorderParser()
        : base()
    {
    }

    #endregion

    protected override ComponentList ParseValues(IList<Token> values, ComponentList result)
    {
        // Tokens are handled in order and independently, so two tokens of one group, such as solid
        // dashed, add eight style entries; nothing here removes the earlier four.
        foreach (var item in values)
        {
            switch (item.Kind)
            {
                case TokenType.KeywordHidden:
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordGroove:
                case TokenType.KeywordRidge:
                case TokenType.KeywordInset:
                case TokenType.KeywordOutset:

                // None shares the style branch with the other border style keywords, so it becomes
                // the style of each side.
                case TokenType.KeywordNone:
                    {
                        result.Add(new BorderTopStyleProperty(Reader(), new[] { item }));
                        result.Add(new BorderRightStyleProperty(Reader(), new[] { item }));
                        result.Add(new BorderBottomStyleValue(Reader(), new[] { item }));
                        result.Add(new BorderLeftStyleProperty(Reader(), new[] { item }));
                    }
                    break;
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                // A bare number is grouped with the lengths and is treated as a width.
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                    {
                        result.Add(new BorderTopWidthProperty(Reader(), new[] { item }));
                        result.Add(new BorderRightWidthProperty(Reader(), new[] { item }));
                        result.Add(new BorderBottomWidthProperty(Reader(), new[] { item }));
                        result.Add(new BorderLeftWidthProperty(Reader(), new[] { item }));
                    }
                    break;
                case TokenType.Hexcolor:
                // Any identifier that is not one of the keywords above lands here and is passed on
                // as a color for all four sides.
                case TokenType.Ident:
                    {
                        result.Add(new BorderTopColorProperty(Reader(), new[] { item }));
                        result.Add(new BorderRightColorProperty(Reader(), new[] { item }));
                        result.Add(new BorderBottomColorProperty(Reader(), new[] { item }));
                        result.Add(new BorderLeftColorValue(Reader(), new[] { item }));
                    }
                    break;
                default:
                    // Any other token kind stops the whole shorthand with an error on that token.
                    throw new UnexpectedTokenException(item);
            }
        }

        return result;
    }

    protected override ComponentList CreateItems()
    {
        // The initial list holds twelve entries, one width, color and style for each side, grouped
        // by kind rather than by side.
        return new ComponentList() {
            BorderTopWidthProperty.CreateDefault(),
            BorderBottomWidthProperty.InitialBorderBottomWidth(),
            BorderLeftWidthProperty.CreateInitial(),
            BorderRightWidthProperty.GetInitial(),

            BorderTopColorProperty.Create(),
            BorderBottomColorProperty.DefaultValue(),
            BorderLeftColorValue.CreateDefault(),
            BorderRightColorProperty.CreateDefault(),

            BorderTopStyleProperty.GetInitial(),
            BorderBottomStyleValue.CreateNone(),
            BorderLeftStyleProperty.InitialBorderLeftStyle(),
            BorderRightStyleProperty.CreateInitial()
        };
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderParser();
    }
}
