/*
 * Parses the background shorthand into a list of sub-expressions and supplies the values used when
 * none are given. ParseExpressions sorts each token by its type and, for numbers and lengths, by
 * its position in the token list. CreateDefaultExpressions builds one default of each kind, and
 * CreateProperty gives the base class an empty instance of this type.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : ShorthandProperty
{
    internal BackgroundProperty(CssToken token, IList<CssToken> combinedTokens) : base(PropertyType.Background, token, combinedTokens)
    {

    }

    private BackgroundProperty()
    {

    }

    /// <summary>
    /// Every token moves the position counter forward, even one no case handles, so a skipped token
    /// still changes which slot later numbers fall into. Example: url(a) 10px 5px gives a
    /// UrlExpression, then a KeywordExpression for 10px at position 1, then a
    /// BorderImageWidthParser for 5px at position 2.
    /// </summary>
    protected override ValueList ParseExpressions(IList<CssToken> tokens, ValueList values)
    {
        int index = 0;
        foreach (CssToken zToken in tokens)
        {
            TokenType iTokenType = zToken.Type();
            switch (iTokenType) {
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                case TokenType.Number:
                    // A number or length at position 0 or past position 3 adds nothing.
                    if (index == 1)
                    {
                        values.Add(new KeywordExpression(GetToken(), new CssToken[]{ zToken }));
                    }
                    else if (index == 2)
                    {
                        values.Add(new BorderImageWidthParser(GetToken(), new CssToken[]{ zToken }));
                    }
                    else if (index == 3)
                    {
                        values.Add(new BackgroundColorExpression(GetToken(), new CssToken[]{ zToken }));
                    }
                    break;
                case TokenType.Url:
                case TokenType.KeywordNone:
                    values.Add(new UrlExpression(GetToken(), new CssToken[]{ zToken }));
                    break;
                case TokenType.KeywordAuto:
                    values.Add(new BorderImageWidthParser(GetToken(), new CssToken[]{ zToken }));
                    break;
                case TokenType.KeywordFill:
                    values.Add(new KeywordExpression(GetToken(), new CssToken[]{ zToken }));
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordStretch:
                case TokenType.KeywordRound:
                case TokenType.KeywordSpace:
                    values.Add(new RepeatExpression(GetToken(), new CssToken[]{ zToken }));
                    break;
            }

            index++;
        }

        // The count includes any entries the caller passed in, so the exception is thrown only
        // when the list is still empty after the loop.
        if (values.GetCount() == 0)
        {
            throw new CssParseException(GetToken());
        }

        return values;
    }

    protected override ValueList CreateDefaultExpressions()
    {
        // Five defaults go in this order: URL, keyword, color, width, repeat.
        ValueList valueL = new ValueList();
        valueL.Add(UrlExpression.CreateDefault());
        valueL.Add(KeywordExpression.CreateDefault());
        valueL.Add(BackgroundColorExpression.CreateDefault());
        valueL.Add(BorderImageWidthParser.CreateDefault());
        valueL.Add(RepeatExpression.CreateDefault());
        return valueL;
    }

    protected override PropertyBase2<BackgroundValue> CreateProperty()
    {
        return new BackgroundProperty();
    }
}
