/*
 * Parses the background shorthand by classifying each component value by token type into a color,
 * position, image, repeat or attachment value, all added to one AnimationList. Two adjacent
 * position tokens join into one position. After each value, when ValueSequence.qvy holds for the
 * next index, the entry for that property type is flagged with __n6b86b273ff34fce19d6b804e(true)
 * and the next token is skipped. An unknown token type, or ending with an empty list, throws
 * CssParseException. GetDefaultValues supplies one default per sub-property.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty
    : ListPropertyHandler
{
    #region Construct

    internal BackgroundProperty(ComponentValue token, IList<ComponentValue> values)
        : base(PropertyType.Background, token, values)
    {
    }

    private BackgroundProperty()
    {
    }

    #endregion

    protected override AnimationList Parse(IList<ComponentValue> values, AnimationList result)
    {
        // index is also advanced inside the switch when a token is consumed together with the
        // current one, so the loop's own increment then steps past both.
        for (int index = 0; index < values.Count; index++)
        {
            ComponentValue token = values[index];

            switch (token.wjr())
            {
                // An identifier whose token type is not one of the keyword cases below is read as
                // a color, just like a hex color.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    result.Add(new BackgroundColorValue(imw(), new[] { token }));

                    // When qvy holds for the following index, the color entry is flagged with true
                    // and that following token is skipped instead of being parsed.
                    if (ValueSequence.qvy(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundColor).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }

                    break;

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
                    // A position token at the end of the list has no partner, so it forms a
                    // one-token position.
                    if (index >= values.Count - 1)
                    {
                        result.Add(new BackgroundPositionValue(imw(), new[] { token }));
                    }
                    else
                    {
                        ComponentValue next = values[index + 1];

                        // Two position tokens in a row form one position. For "10px 20px", at
                        // index 0 both go into one value and index moves to 1, so the loop ends
                        // with a single entry.
                        if (IsPositionToken(next.wjr()))
                        {
                            result.Add(new BackgroundPositionValue(imw(), new[] { token, next }));
                            index++;
                        }
                        else
                        {
                            result.Add(new BackgroundPositionValue(imw(), new[] { token }));
                        }
                    }

                    // This check runs after any pairing, so index + 1 here is the token following
                    // the whole position, not its second half.
                    if (ValueSequence.qvy(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundPosition).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }
                    break;

                // url() and none both select the image value.
                case TokenType.Url:
                case TokenType.KeywordNone:
                    result.Add(new BackgroundImageValue(imw(), new[] { token }));

                    if (ValueSequence.qvy(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundImage).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }

                    break;

                // Any of the four repeat keywords gives a repeat value, with the same
                // flag-and-skip step afterwards.
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    result.Add(new BackgroundRepeatValue(imw(), new[] { token }));

                    if (ValueSequence.qvy(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundRepeat).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }

                    break;

                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    result.Add(new BackgroundAttachmentValue(imw(), new[] { token }));

                    if (ValueSequence.qvy(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundAttachment).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }

                    break;

                // Any other token type stops the whole parse with an error naming that token.
                default:
                    throw new CssParseException(token);
            }
        }

        // An empty value list adds nothing, so it is rejected here with an error on the token
        // imw() returns.
        if (result.__n4b227777d4dd1fc61c6f884f() == 0)
        {
            throw new CssParseException(imw());
        }

        return result;
    }

    /// <summary>
    /// Lists the same token types as the position case in Parse and decides whether the next token
    /// joins the current position.
    /// </summary>
    private static bool IsPositionToken(TokenType type)
    {
        switch (type)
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
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Five defaults, one for each sub-property the shorthand can set.
    /// </summary>
    protected override AnimationList GetDefaultValues()
    {
        return new AnimationList()
        {
            BackgroundAttachmentValue.sxw(),
            BackgroundColorValue.aofs(),
            BackgroundImageValue.aaoe(),
            BackgroundRepeatValue.akmi(),
            BackgroundPositionValue.abwo()
        };
    }

    #region G/S

    /// <summary>
    /// Returns an empty instance through the private constructor.
    /// </summary>
    protected override PropertyBase<AnimationValue> Create()
    {
        return new BackgroundProperty();
    }

    #endregion
}
