/*
 * Parses the border-right shorthand into separate width, color and style properties. ParseValues
 * splits the expression into token groups and picks the property from the kind of the first token
 * in each group. It adds one property for each group to the given ComponentList. CreateItems gives
 * the initial set of all three properties.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRightProperty : MultiValueProperty
{
    #region Constructor

    internal BorderRightProperty(Token implied, IList<Token> expression)
        : base(PropertyType.BorderRight, implied, expression)
    {
    }

    private BorderRightProperty()
    {
    }

    #endregion

    #region Overriden members

    protected override ComponentList ParseValues(IList<Token> expression, ComponentList shache)
    {
        // The groups come from CssParsingHelper.SplitTokenGroups, and only the first token of each
        // group is used to choose the property.
        var termsCollection = CssParsingHelper.SplitTokenGroups(expression);

        foreach (var terms in termsCollection)
        {
            switch (terms[0].Kind)
            {
                // Any token with a length unit goes to the width property, and that property then
                // parses the whole group.
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                    shache.Add(new BorderRightWidthProperty(Reader(), terms));
                    break;
                case TokenType.KeywordThin:
                case TokenType.KeywordMedium:
                case TokenType.KeywordThick:
                    shache.Add(new BorderRightWidthProperty(Reader(), terms));
                    break;
                // Every identifier that is not one of the keyword token kinds handled here is
                // treated as a color, so an unknown word is first checked by the color property.
                case TokenType.Hexcolor:
                case TokenType.Ident:
                    shache.Add(new BorderRightColorProperty(Reader(), terms));
                    break;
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
                    shache.Add(new BorderRightStyleProperty(Reader(), terms));
                    break;
                // Other first tokens stop the parse and throw. This includes numbers without a
                // unit and percentages, because no case above handles them.
                default:
                    throw new UnexpectedTokenException(terms[0]);
            }
        }
        return shache;
    }

    /// <summary>
    /// Provides the initial value of each of the three properties, in the order width, color and
    /// style.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        var result = new ComponentList
                              {
                                  BorderRightWidthProperty.GetInitial(),
                                  BorderRightColorProperty.CreateDefault(),
                                  BorderRightStyleProperty.CreateInitial()
                              };

        return result;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderRightProperty();
    }

    #endregion
}
