/*
 * Parses the border-left shorthand into component properties. ParseValues splits the tokens into
 * groups and files each group by the kind of its first token: identifiers and hex colors become a
 * color value, lengths and thin/medium/thick a width, border-style keywords a style. Results are
 * appended to the list passed in, which is also returned. CreateItems supplies the three defaults:
 * width, color, style.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderLeftShorthand : MultiValueProperty
{
    internal BorderLeftShorthand(Token A_0, System.Collections.Generic.IList<Token> A_1) : base(PropertyType.BorderLeft, A_0, A_1)
    {
    }

    private BorderLeftShorthand()
    {
    }

    protected override ComponentList ParseValues(System.Collections.Generic.IList<Token> A_0, ComponentList A_1)
    {
        if (A_0.Count == 0)
            throw new UnexpectedTokenException(Reader());

        // Each group is classified only by its first token, and the whole group goes to the
        // component's constructor; nothing stops repeats, so "red blue" adds two color entries.
        foreach (System.Collections.Generic.IList<Token> group in CssParsingHelper.SplitTokenGroups(A_0))
        {
            Token first = group[0];
            TokenType kind = first.Kind;
            switch (kind)
            {
                // Keyword tokens have their own kinds in this switch, so only an Ident that is
                // none of them lands in the color branch.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    A_1.Add(new BorderLeftColorValue(Reader(), group));
                    break;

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
                    A_1.Add(new BorderLeftWidthProperty(Reader(), group));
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
                    A_1.Add(new BorderLeftStyleProperty(Reader(), group));
                    break;

                // Any other first token aborts the shorthand, but groups already handled stay
                // added to A_1.
                default:
                    throw new UnexpectedTokenException(first);
            }
        }

        return A_1;
    }

    protected override ComponentList CreateItems()
    {
        return new ComponentList
        {
            BorderLeftWidthProperty.CreateInitial(),
            BorderLeftColorValue.CreateDefault(),
            BorderLeftStyleProperty.InitialBorderLeftStyle(),
        };
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderLeftShorthand();
    }
}
