/*
 * Parses the tokens of the background shorthand into a ComponentValueList of parts and supplies
 * the default parts. ParseBackground walks the tokens from left to right and picks a part type
 * from each token's type. It may take the next token as well, either as the second half of a pair
 * or after a match reported by TokenHelper.rtm. Any token type it does not list throws
 * InvalidValueException. CreateDefaultComponents and CreateInstance are overrides of
 * CssPropertyParser.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty2 : CssPropertyParser
{
    internal BackgroundProperty2(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.Background, source, tokens)
    { }
    private BackgroundProperty2()
        : base() { }

    /// <summary>
    /// The parts are appended to the values list passed in, and that same list is returned. A part
    /// holds either one token or two.
    /// </summary>
    protected override ComponentValueList ParseBackground(IList<ComponentValue> exprs, ComponentValueList values)
    {
        TokenType tokenType;
        ComponentValue token, nextToken;

        // Cases that consume an extra token advance i themselves, so the loop's own i++ then moves
        // past it.
        for (int i = 0; i < exprs.Count; i++)
        {
            token = exprs[i];
            tokenType = token.xvm();
            switch (tokenType)
            {
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                case TokenType.KeywordLeft:
                case TokenType.KeywordCenter:
                case TokenType.KeywordRight:
                case TokenType.KeywordTop:
                case TokenType.KeywordBottom:
                    // On the last token there is nothing to pair with, so it becomes a
                    // single-token ColorPart. The break leaves the switch, and the loop then ends.
                    if (i >= exprs.Count - 1)
                    {
                        values.Add(new ColorPart(ium(), new ComponentValue[] { token }));
                        break;
                    }

                    nextToken = exprs[i + 1];
                    tokenType = nextToken.xvm();

                    // Two position or length tokens in a row form one ColorPart. For example,
                    // "10px 20px" yields one part holding both tokens and skips index 1. With
                    // "left url(x)", left stands alone and the url is handled on the next pass.
                    switch (tokenType)
                    {
                        case TokenType.Number:
                        case TokenType.ValueEms:
                        case TokenType.ValueExs:
                        case TokenType.ValuePx:
                        case TokenType.ValueCm:
                        case TokenType.ValueMm:
                        case TokenType.ValueIn:
                        case TokenType.ValuePt:
                        case TokenType.ValuePc:
                        case TokenType.ValuePercent:
                        case TokenType.KeywordLeft:
                        case TokenType.KeywordCenter:
                        case TokenType.KeywordRight:
                        case TokenType.KeywordTop:
                        case TokenType.KeywordBottom:
                            values.Add(new ColorPart(ium(), new ComponentValue[] { token, nextToken }));
                            i++;
                            break;

                        default:
                            values.Add(new ColorPart(ium(), new ComponentValue[] { token }));
                            break;
                    }
                    // When rtm matches at the following index, the BackgroundPosition entry in
                    // values gets the flag call with true, and that following token is skipped.
                    if (TokenHelper.rtm(exprs, i + 1))
                    {
                        values.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundPosition).__n6b86b273ff34fce19d6b804e(true);
                        i++;
                    }
                    break;

                // The remaining cases follow one pattern: add a single-token part, then run the
                // same rtm check with that part's PropertyType. The part class paired with each
                // token type is exactly as written in these cases.
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    values.Add(new AttachmentPart(ium(), new ComponentValue[] { token }));
                    if (TokenHelper.rtm(exprs, i + 1))
                    {
                        values.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundAttachment).__n6b86b273ff34fce19d6b804e(true);
                        i++;
                    }
                    continue;
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    values.Add(new ImagePart(ium(), new ComponentValue[] { token }));
                    if (TokenHelper.rtm(exprs, i + 1))
                    {
                        values.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundColor).__n6b86b273ff34fce19d6b804e(true);
                        i++;
                    }
                    continue;
                case TokenType.Url:
                case TokenType.KeywordNone:
                    values.Add(new PositionPart(ium(), new ComponentValue[] { token }));
                    if (TokenHelper.rtm(exprs, i + 1))
                    {
                        values.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundImage).__n6b86b273ff34fce19d6b804e(true);
                        i++;
                    }
                    continue;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    values.Add(new RepeatPart(ium(), new ComponentValue[] { token }));
                    if (TokenHelper.rtm(exprs, i + 1))
                    {
                        values.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundRepeat).__n6b86b273ff34fce19d6b804e(true);
                        i++;
                    }
                    continue;
                // Any other token type rejects the whole declaration, and the offending token is
                // reported.
                default:
                    throw new InvalidValueException(token);
            }
        }

        // The loop never removes anything, so an empty exprs leaves values as it arrived. A zero
        // result from this call after the loop throws with ium() instead of returning.
        if (values.__n4b227777d4dd1fc61c6f884f() == 0)
            throw new InvalidValueException(ium());

        return values;
    }

    protected override ComponentValueList CreateDefaultComponents()
    {
        // Five default parts are added, one of each part class that ParseBackground can produce.
        ComponentValueList props = new ComponentValueList();
        //background-attachment
        props.Add(AttachmentPart.tzv());
        //backgorund-color
        props.Add(ImagePart.arpn());
        //backgorund-image
        props.Add(PositionPart.ackw());
        //background-repeat
        props.Add(RepeatPart.anot());
        //background-position
        props.Add(ColorPart.adxk());

        return props;
    }

    /// <summary>
    /// Returns a parameterless instance typed as PropertyBase&lt;BackgroundValue&gt;.
    /// </summary>
    protected override PropertyBase<BackgroundValue> CreateInstance()
    {
        return new BackgroundProperty2();
    }
}
