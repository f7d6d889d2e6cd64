/*
 * Parses the background shorthand into a ComponentList of parts: position, color, image, repeat
 * and attachment. It walks the tokens left to right and picks the kind of part from each token's
 * type. A position may take one or two tokens. After any part, a TermLookahead match takes one
 * more token and sets that part's flag. CreateDefaultParts builds a list with one part of each
 * kind, and CreateDefault returns an empty instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class BackgroundProperty2 : CssListProperty
{
    internal BackgroundProperty2(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.Background, firstValue, nextValues) { }

    private BackgroundProperty2() { }

    /// <summary>
    /// Each pass reads values[l] and may also advance l over tokens it consumes, so that the loop's
    /// l++ lands on the next unread token. Any token type not listed in the switch throws
    /// TokenException with that token.
    /// </summary>
    protected override ComponentList ParseLayers(IList<ComponentValue2> values, ComponentList result)
    {
        ComponentValue2 value, nextValue;
        TokenType type, nextType;
        PositionPart position;
        int l;
        for (l = 0; l < values.Count; l++)
        {

            value = values[l];

            type = value.GetTokenType();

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
                    // A length, number, percent or position keyword that is the last token becomes
                    // a one-token PositionPart.
                    if (l >= values.Count - 1)
                    {
                        result.Add(position = new PositionPart(FirstValue(), new ComponentValue2[] { value }));
                    }
                    else
                    {
                        nextValue = values[l + 1];
                        nextType = nextValue.GetTokenType();
                        // When the next token is also one of these position types, both go into
                        // one PositionPart and l skips the second. For example, [left, 10px,
                        // url(...)] gives PositionPart{left, 10px}, and the url is then read as an
                        // image part.
                        switch (nextType)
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
                                result.Add(position = new PositionPart(FirstValue(), new ComponentValue2[] { value, nextValue }));
                                l++;
                                break;
                            default:
                                result.Add(position = new PositionPart(FirstValue(), new ComponentValue2[] { value }));
                                break;
                        }
                    }
                    // Both branches above assign position, so it refers to the part just added. A
                    // lookahead match at l + 1 sets its flag, and l++ skips the matched token.
                    if (TermLookahead.Matches(values, l + 1))
                    {
                        position.SetFlag(true);
                        l++;
                    }
                    break;
                // Every Ident token is taken as a color, along with hex colors. Keywords that have
                // their own token types are caught by the earlier cases.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    result.Add(new ColorPart(FirstValue(), new ComponentValue2[] { value }));
                    if (TermLookahead.Matches(values, l + 1))
                    {
                        // The flag is set on the part that result returns for the BackgroundColor
                        // type, not through a local reference.
                        result.Get(PropertyType.BackgroundColor).SetFlag(true);
                        l++;
                    }
                    break;
                // A url or the none keyword becomes a BackgroundImageProperty built from that
                // single token.
                case TokenType.Url:
                case TokenType.KeywordNone:
                    result.Add(new BackgroundImageProperty(FirstValue(), new ComponentValue2[] { value }));
                    if (TermLookahead.Matches(values, l + 1))
                    {
                        result.Get(PropertyType.BackgroundImage).SetFlag(true);
                        l++;
                    }
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    result.Add(new BackgroundRepeatProperty(FirstValue(), new ComponentValue2[] { value }));
                    if (TermLookahead.Matches(values, l + 1))
                    {
                        result.Get(PropertyType.BackgroundRepeat).SetFlag(true);
                        l++;
                    }
                    break;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    result.Add(new BackgroundAttachmentProperty(FirstValue(), new ComponentValue2[] { value }));
                    if (TermLookahead.Matches(values, l + 1))
                    {
                        result.Get(PropertyType.BackgroundAttachment).SetFlag(true);
                        l++;
                    }
                    break;
                default:
                    throw new TokenException(value);
            }
        }
        // If result still holds no parts, as with an empty values list and an empty result passed
        // in, the declaration is rejected using its first value.
        if (result.GetCount() == 0)
        {
            throw new TokenException(FirstValue());
        }
        else
        {
            return result;
        }
    }

    /// <summary>
    /// Each of the five parts comes from its own initial or default factory, one per kind.
    /// </summary>
    protected override ComponentList CreateDefaultParts()
    {
        ComponentList result = new ComponentList();
        result.Add(BackgroundAttachmentProperty.CreateScroll());
        result.Add(ColorPart.Initial());
        result.Add(BackgroundImageProperty.DefaultValue());
        result.Add(BackgroundRepeatProperty.CreateInitial());
        result.Add(PositionPart.Initial());
        return result;
    }

    protected override PropertyBase<BackgroundValue2> CreateDefault()
    {
        return new BackgroundProperty2();
    }
}
