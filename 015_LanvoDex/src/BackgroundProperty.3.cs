/*
 * Splits a background shorthand value into its longhand parts by walking the token list once and
 * sorting each token by its token type. Colors, positions, images, repeat keywords and attachment
 * keywords each become a separate property in the result list. After any part, a token that
 * TokenLookahead.Matches accepts is consumed and sets that part's flag. An unknown token type, or
 * a value that yields no parts, raises CssParseException. CreateDefaultSubValues supplies the full
 * set of fallback longhands, and CreateInstance supplies blank copies through the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : ShorthandProperty
{
    internal BackgroundProperty(TokenReader name, IList<TokenReader> values)
        : base(PropertyType.Background, name, values)
    {
    }

    private BackgroundProperty()
        : base()
    {
    }

    /// <summary>
    /// The loop index is advanced inside the switch whenever a token is consumed together with the
    /// one after it. So the trailing index++ of the for statement always lands on the first token
    /// that has not yet been classified.
    /// </summary>
    protected override PropertyList Parse(IList<TokenReader> tokens, PropertyList result)
    {
        TokenReader token = default(TokenReader), next = default(TokenReader);
        TokenType type = default(TokenType), nextType = default(TokenType);

        for (int index = 0; index < tokens.Count; index++)
        {
            token = tokens[index];
            type = token.GetTokenType();

            switch (type)
            {
                // Any identifier token is treated as a color here, so an identifier that is not
                // one of the keyword token types handled below ends up as a
                // BackgroundColorProperty.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    result.Add(new BackgroundColorProperty(NameToken(), new TokenReader[] { token }));
                    // The lookahead checks the token after the color. On a match the flag is set
                    // on the color entry just added, and that token is skipped so it is not
                    // classified on its own.
                    if (TokenLookahead.Matches(tokens, index + 1))
                    {
                        result.GetProperty(PropertyType.BackgroundColor).SetFlag(true);
                        index++;
                    }
                    continue;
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
                    // A position token in the last slot has no partner to inspect, so it becomes a
                    // one-token position and the loop ends.
                    if (index >= tokens.Count - 1)
                    {
                        result.Add(new BackgroundPositionProperty(NameToken(), new TokenReader[] { token }));
                        continue;
                    }

                    next = tokens[index + 1];
                    nextType = next.GetTokenType();

                    // Two position tokens in a row form one position pair. For example, with
                    // tokens [10px, top, url(...)], 10px and top become one
                    // BackgroundPositionProperty, index moves to 1, and url is handled on the next
                    // pass.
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
                            result.Add(new BackgroundPositionProperty(NameToken(), new TokenReader[] { token, next }));
                            index++;
                            break;
                        default:
                            result.Add(new BackgroundPositionProperty(NameToken(), new TokenReader[] { token }));
                            break;
                    }
                    // This runs after a possible pair was consumed, so the lookahead checks the
                    // token after the second position token and not the one after the first.
                    if (TokenLookahead.Matches(tokens, index + 1))
                    {
                        result.GetProperty(PropertyType.BackgroundPosition).SetFlag(true);
                        index++;
                    }
                    continue;
                case TokenType.Url:
                case TokenType.KeywordNone:
                    result.Add(new BackgroundImageProperty(NameToken(), new TokenReader[] { token }));
                    if (TokenLookahead.Matches(tokens, index + 1))
                    {
                        result.GetProperty(PropertyType.BackgroundImage).SetFlag(true);
                        index++;
                    }
                    continue;
                // The repeat keywords are added as a BackgroundAttachmentItem, while the flag is
                // set on the entry found under PropertyType.BackgroundRepeat.
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    result.Add(new BackgroundAttachmentItem(NameToken(), new TokenReader[] { token }));
                    if (TokenLookahead.Matches(tokens, index + 1))
                    {
                        result.GetProperty(PropertyType.BackgroundRepeat).SetFlag(true);
                        index++;
                    }
                    continue;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    result.Add(new BackgroundAttachmentProperty(NameToken(), new TokenReader[] { token }));
                    if (TokenLookahead.Matches(tokens, index + 1))
                    {
                        result.GetProperty(PropertyType.BackgroundAttachment).SetFlag(true);
                        index++;
                    }
                    continue;
                // Any token type not listed above stops the parse and reports that token.
                default:
                    throw new CssParseException(token);
            }
        }
        // An empty token list reaches this point with nothing added, so the error is reported
        // against the property name instead of a value token.
        if (result.ValueCount() == 0) throw new CssParseException(NameToken());
        return result;
    }

    /// <summary>
    /// Builds one default entry for each part the parser can produce: attachment, color, image,
    /// repeat item and position.
    /// </summary>
    protected override PropertyList CreateDefaultSubValues()
    {
        var list = new PropertyList();
        list.Add(BackgroundAttachmentProperty.CreateScroll());
        list.Add(BackgroundColorProperty.Default());
        list.Add(BackgroundImageProperty.OfDefault());
        list.Add(BackgroundAttachmentItem.CreateDefault());
        list.Add(BackgroundPositionProperty.CreateDefault());
        return list;
    }

    /// <summary>
    /// Returns a blank instance made through the private parameterless constructor.
    /// </summary>
    protected override TypedStyleProperty<DeclarationListText> CreateInstance()
    {
        return new BackgroundProperty();
    }
}
