/*
 * Parses the border-right shorthand: the value tokens are split into groups, and each group
 * becomes a width, colour or style item according to the type of its first token, added in order
 * to the ValueList passed in. CreateDefaults supplies one item of each kind, in width, colour,
 * style order, and the private constructor backs CreateParser.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRightParser : ShorthandProperty
{
    internal BorderRightParser(CssToken declarationName, IList<CssToken> values)
        : base(PropertyType.BorderRight, declarationName, values)
    {
    }

    private BorderRightParser()
    {
    }

    protected override ValueList ParseValues(IList<CssToken> valueTokens, ValueList val)
    {
        foreach (IList<CssToken> expression in TokenGrouping.GroupTokens(valueTokens))
        {
            // Only the first token decides the kind of a group; the whole group, later tokens
            // included, is handed to the item.
            CssToken first = expression[0];
            switch (first.GetTokenType())
            {
                // The length units here and the thin, medium and thick keywords all mean a width.
                case TokenType.ValuePx:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                    {
                        val.Add(new BorderRightWidthProperty(GetNameToken(), expression));
                        break;
                    }
                // Any plain identifier counts as a colour, so an unknown word goes to
                // BorderColorItem instead of being rejected here.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    {
                        val.Add(new BorderColorItem(GetNameToken(), expression));
                        break;
                    }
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
                    val.Add(new BorderStyleItem(GetNameToken(), expression));
                    break;
                // Any other first token stops parsing with an error at that token, after earlier
                // groups were already added to val.
                default:
                    {
                        throw new CssParseException(first);
                    }
            }
        }

        return val ;
    }

    protected override ValueList CreateDefaults()
    {
        ValueList defaults = new ValueList();
        defaults.Add(BorderRightWidthProperty.CreateDefault());
        defaults.Add(BorderColorItem.CreateDefault());
        defaults.Add(BorderStyleItem.CreateDefault());
        return defaults;
    }

    protected override PropertyBase2<BackgroundValue> CreateParser()
    {
        return new BorderRightParser();
    }
}
