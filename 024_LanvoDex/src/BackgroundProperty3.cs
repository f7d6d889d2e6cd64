/*
 * Parses the background shorthand by sorting each token, by its token type, into a color, image,
 * repeat, attachment or position item, which ParseList appends to the ValueList it is given. A
 * separator right after a token marks the matching sub-property in that list as specified and is
 * skipped. Position tokens can pair up, so two adjacent position tokens become one PositionItem.
 * CreateDefaultList supplies the five initial items, and CreateDefault supplies an empty instance
 * for the base class.
 */
using System.Collections.Generic;


internal class BackgroundProperty3 : ShorthandProperty
{
    internal BackgroundProperty3(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, nameToken, tokens)
    {
    }
    
    private BackgroundProperty3()
    {
    }
    
    /// <summary>
    /// Walks the tokens from left to right. The loop index is advanced by hand to consume a paired
    /// position token and any separator, so each token is visited once. A token of any kind not
    /// handled below throws a CssParseException naming that token.
    /// </summary>
    protected override ValueList ParseList(IList<CssToken> tokens, ValueList values)
    {
        for (int i = 0; i < tokens.Count; i++)
        {
            CssToken token = tokens[i];
            LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
            // Any plain identifier is treated as a color, because keywords such as scroll, repeat
            // or left carry their own token types and are matched by later branches.
            if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Ident || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor)
            {
                values.Add(new ColorItem(GetNameToken(), new CssToken[] { token }));
                if (TokenHelper.IsSeparator(tokens, i + 1))
                {
                    values.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).SetSpecified(true);
                    // Steps past the separator so that the next iteration starts on the token
                    // after it.
                    i++;
                }
            }
            else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Url || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
            {
                values.Add(new UrlItem(GetNameToken(), new CssToken[] { token }));
                if (TokenHelper.IsSeparator(tokens, i + 1))
                {
                    values.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).SetSpecified(true);
                    i++;
                }
            }
            else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatX || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatY || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoRepeat)
            {
                values.Add(new RepeatItem(GetNameToken(), new CssToken[] { token }));
                if (TokenHelper.IsSeparator(tokens, i + 1))
                {
                    values.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).SetSpecified(true);
                    i++;
                }
            }
            else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed)
            {
                //scroll | fixed 
                values.Add(new AttachmentItem(GetNameToken(), new CssToken[] { token }));
                if (TokenHelper.IsSeparator(tokens, i + 1))
                {
                    values.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).SetSpecified(true);
                    i++;
                }
            }
            else if (IsPositionToken(tokenType))
            {
                // Guards the lookahead so that tokens[i + 1] is read only when another token
                // exists. A position token at the end falls through to the single-token case
                // below.
                if (i < tokens.Count - 1)
                {
                    CssToken token2 = tokens[i + 1];
                    LanvoDex.General.Paper.Css.Parser.TokenType tokenType2 = token2.GetTokenType();
                    if (IsPositionToken(tokenType2))
                    {
                        values.Add(new PositionItem(GetNameToken(), new CssToken[] { token, token2 }));
                        // Consumes the second token of the pair, so the separator check looks one
                        // past it. For example, with 'left top ,' i moves from 0 to 1 here, the
                        // separator at 2 is skipped by the i++ below, and the loop resumes at 3.
                        i++;
                        if (TokenHelper.IsSeparator(tokens, i + 1))
                        {
                            values.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetSpecified(true);
                            i++;
                        }
                        // Skips the single-token handling below so that the pair is not added a
                        // second time as two items.
                        continue;
                    }
                }

                // A position token with no position token after it becomes a PositionItem on its
                // own.
                values.Add(new PositionItem(GetNameToken(), new CssToken[] { token }));
                if (TokenHelper.IsSeparator(tokens, i + 1))
                {
                    values.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetSpecified(true);
                    i++;
                }
            }
            else
            {
                throw new CssParseException(token);
            }
        }

        // Throws when no item was marked specified, which happens when no separator follows a
        // color, image, repeat, attachment or position token.
        if (values.SpecifiedCount() == 0)
        {
            throw new CssParseException(GetNameToken());
        }

        return values;
    }

    /// <summary>
    /// Numbers, percentages, the em, ex, px, cm, mm, in, pt and pc lengths, and the keywords left,
    /// center, right, top and bottom all count as position values.
    /// </summary>
    private static bool IsPositionToken(LanvoDex.General.Paper.Css.Parser.TokenType tokenType)
    {
        return tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Number || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent
            || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx
            || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn
            || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc
            || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight
            || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom;
    }

    /// <summary>
    /// The initial list holds one item per sub-property, in the order attachment, color, image,
    /// repeat, position.
    /// </summary>
    protected override ValueList CreateDefaultList()
    {
        ValueList rt = new ValueList();
        rt.Add(AttachmentItem.CreateInitial());
        rt.Add(ColorItem.CreateInitial());
        rt.Add(UrlItem.CreateInitial());
        rt.Add(RepeatItem.CreateInitial());
        rt.Add(PositionItem.CreateInitial());
        return rt;
    }
    
    /// <summary>
    /// Returns an instance built by the private constructor, which sets no property type or tokens
    /// here.
    /// </summary>
    protected override PropertyBase2<BackgroundValue> CreateDefault()
    {
       return new BackgroundProperty3();
    }
}
