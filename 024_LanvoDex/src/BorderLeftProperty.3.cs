/*
 * Parses the border-left shorthand by splitting the tokens into groups and sorting each group, by
 * the type of its first token, into a color, width or style entry appended to the caller's
 * ValueList. Empty input, or a group that starts with any other token type, raises
 * CssParseException. With no declared value, CreateDefaultValues supplies one width, one color and
 * one style entry, in that order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderLeftProperty : ShorthandProperty
{
    internal BorderLeftProperty(CssToken token, IList<CssToken> values)
        : base(PropertyType.BorderLeft, token, values)
    {
    }

    private BorderLeftProperty()
    {
    }

    protected override ValueList ParseValues(IList<CssToken> tokens, ValueList values)
    {
        // An empty declaration has no group to classify, so it fails before grouping, and the
        // exception gets izg() rather than a token.
        if (tokens.Count == 0)
            throw new CssParseException(izg());

        using (IEnumerator<IList<CssToken>> groups = TokenGrouping.wlf(tokens).GetEnumerator())
        {
            while (groups.MoveNext())
            {
                IList<CssToken> group = groups.Current;
                // Only the first token decides the kind: for example, 1px solid #000 yields a
                // width, then a style, then a color entry, in input order.
                CssToken first = group[0];
                TokenType type = first.yjq();

                switch (type)
                {
                    // Any identifier lands here, since width and style words arrive as their own
                    // keyword token types.
                    case TokenType.Ident:
                    case TokenType.Hexcolor:
                        values.Add(new BorderColorValue(izg(), group));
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
                        values.Add(new BorderLeftWidthProperty(izg(), group));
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
                        values.Add(new BorderStyleValue(izg(), group));
                        break;

                    // Nothing here rejects a repeated kind, so two color groups would both be
                    // appended.
                    default:
                        throw new CssParseException(first);
                }
            }
        }

        return values;
    }

    protected override ValueList CreateDefaultValues()
    {
        ValueList values = new ValueList();
        values.Add(BorderLeftWidthProperty.aopc());
        values.Add(BorderColorValue.ahau());
        values.Add(BorderStyleValue.akvg());
        return values;
    }

    protected override PropertyBase2<BackgroundValue> CreateProperty()
    {
        return new BorderLeftProperty();
    }
}
