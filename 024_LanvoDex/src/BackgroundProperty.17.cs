/*
 * Parses the tokens of a background shorthand declaration into a list of sub-values, sending each
 * token by its type to a position, color, image, repeat or attachment component. Position tokens
 * may be paired with a following position token. An !important marker after any value flags that
 * value's component and is skipped. Unknown tokens and empty input raise CssParseException. The
 * class also supplies the default component list and an empty instance.
 */
using System.Collections.Generic;


using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;


internal class BackgroundProperty : CssPropertyBase
{
    internal BackgroundProperty(CssTerm Sign, IList<CssTerm> LexicalTokens)
        : base(PropertyType.Background, Sign, LexicalTokens)
    { }

    private BackgroundProperty()
    {
    }

    protected override CssComponentList ParseValues(IList<CssTerm> LexicalTokens, CssComponentList RootValue)
    {
        CssTerm current, next;
        int i = 0;
        TokenType nextTokenType, currentTokenType;
        // The loop index is also moved forward inside the cases, by one when two position tokens
        // are paired and by one when an !important marker is consumed, so the next pass lands on
        // the first unconsumed token.
        for (i = 0; i < LexicalTokens.Count; i++)
        {
            current = LexicalTokens[i];
            currentTokenType = current.GetTokenType();

            switch (currentTokenType)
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
                    // A position token takes the next token along only when that token is also a
                    // position type. For "10px top red", i=0 pairs 10px with top and i becomes 1,
                    // so the loop resumes at red. For "left red", left stands alone.
                    if (i < LexicalTokens.Count - 1)
                    {
                        next = LexicalTokens[i + 1];
                        nextTokenType = next.GetTokenType();
                        switch (nextTokenType)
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
                                RootValue.Add(new BackgroundPositionParser(Sign, new CssTerm[] { current, next }));
                                i++;
                                break;
                            default:
                                RootValue.Add(new BackgroundPositionParser(Sign, new CssTerm[] { current }));
                                break;
                        }
                    }
                    else
                    {
                        RootValue.Add(new BackgroundPositionParser(Sign, new CssTerm[] { current }));
                    }
                    // By this point i is the last token used, so i + 1 is the token right after
                    // it. For "10px 20px !important", i is 1 after the pairing, so index 2 is
                    // checked and then skipped.
                    if (CssTermHelper.IsImportant(LexicalTokens, i + 1))
                    {
                        RootValue.GetComponent(PropertyType.BackgroundPosition).SetImportant(true);
                        i++;
                    }
                    break;

                // Any Ident token that has not matched a keyword case above is treated as a color,
                // not just known color names.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    RootValue.Add(new CssColorOperation(Sign, new CssTerm[] { current }));
                    if (CssTermHelper.IsImportant(LexicalTokens, i + 1))
                    {
                        RootValue.GetComponent(PropertyType.BackgroundColor).SetImportant(true);
                        i++;
                    }
                    break;

                // A url or the none keyword becomes the image value.
                case TokenType.Url:
                case TokenType.KeywordNone:
                    RootValue.Add(new CssTextOperation(Sign, new CssTerm[] { current }));
                    if (CssTermHelper.IsImportant(LexicalTokens, i + 1))
                    {
                        RootValue.GetComponent(PropertyType.BackgroundImage).SetImportant(true);
                        i++;
                    }
                    break;

                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    RootValue.Add(new CssRepeatValueOperation(Sign, new CssTerm[] { current }));
                    if (CssTermHelper.IsImportant(LexicalTokens, i + 1))
                    {
                        RootValue.GetComponent(PropertyType.BackgroundRepeat).SetImportant(true);
                        i++;
                    }
                    break;

                // Scroll and fixed are handled by the repeat-operation type, but any !important is
                // recorded on the BackgroundAttachment component.
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    RootValue.Add(new CssRepeatOperation(Sign, new CssTerm[] { current }));
                    if (CssTermHelper.IsImportant(LexicalTokens, i + 1))
                    {
                        RootValue.GetComponent(PropertyType.BackgroundAttachment).SetImportant(true);
                        i++;
                    }
                    break;

                // Parsing stops at the first token of any other type, and the exception reports
                // that token.
                default:
                    throw new CssParseException(current);

            }
        }

        // An empty token list adds nothing, so the error reports the declaration's Sign because
        // there is no offending token.
        if (RootValue.GetCount() == 0)
        {
            throw new CssParseException(Sign);
        }

        return RootValue;
    }

    /// <summary>
    /// Builds one default for each kind of sub-value, in this order: scroll attachment, color,
    /// image, repeat and position.
    /// </summary>
    protected override CssComponentList CreateDefaults()
    {
        CssComponentList defaults = new CssComponentList();
        defaults.Add(CssRepeatOperation.CreateScroll());
        defaults.Add(CssColorOperation.CreateDefault());
        defaults.Add(CssTextOperation.CreateDefault());
        defaults.Add(CssRepeatValueOperation.CreateDefault());
        defaults.Add(BackgroundPositionParser.CreateDefault());
        return defaults;
    }

    protected override CssProperty<CssPropertyValue> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}
