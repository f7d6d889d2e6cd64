/// <summary>
/// Splits a background shorthand into its longhand parts. Each token is sorted by kind into color,
/// position, image, repeat or attachment, and a matching sub-property is added to the result list.
/// A following important marker sets the inherited flag on the sub-property just added. CreateItems
/// supplies the default set of longhands, and CreateInstance gives the base class a bare instance
/// built by the private constructor.
/// </summary>
internal class BackgroundProperty4 : MultiValueProperty {
    internal BackgroundProperty4(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, name, values) {
    }
 
    private BackgroundProperty4() {
    }
 
    /// <summary>
    /// Walks the tokens left to right with one index. Every case consumes its own token, a position
    /// may also consume a second, and an important marker consumes one more; the shared increment
    /// at the loop end steps past the last token used. For example, url(a.png) no-repeat left top
    /// adds an image, a repeat and one position holding both left and top.
    /// </summary>
    protected override ComponentList ParseValues(System.Collections.Generic.IList<Token> values, ComponentList result) {
        int index = 0;
        while (index < values.Count) {
            Token token = values[index];
            switch (token.Kind) {
                // Any plain identifier is read as a color, since the other background keywords
                // have their own token kinds, handled below.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                    result.Add(new BackgroundColorProperty(this.Reader(), new Token[] { token }));
                    // When the next token is important, the color entry in result is marked
                    // inherited and index moves onto that marker, so the loop does not treat it as
                    // a value.
                    if (ImportantChecker.IsImportant(values, index + 1)) {
                        result.GetProperty(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).SetInherited(true);
                        ++index;
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                    // A position takes one or two tokens. The bounds check keeps the look-ahead
                    // inside the list, so a position that is the last token is added alone.
                    if (index < values.Count - 1) {
                        Token next = values[index + 1];
                        switch (next.Kind) {
                            case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
                            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                                // Both tokens go into a single position, and index moves onto the
                                // second one. With left top center, left and top pair up and
                                // center becomes a separate position.
                                result.Add(new BackgroundPositionProperty(this.Reader(), new Token[] { token, next }));
                                ++index;
                                break;
                            default:
                                result.Add(new BackgroundPositionProperty(this.Reader(), new Token[] { token }));
                                break;
                        }
                    } else
                        result.Add(new BackgroundPositionProperty(this.Reader(), new Token[] { token }));
                    // Checked after any pairing, so for left top followed by important, the marker
                    // is looked for after top.
                    if (ImportantChecker.IsImportant(values, index + 1)) {
                        result.GetProperty(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetInherited(true);
                        ++index;
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    result.Add(new BackgroundImageProperty(this.Reader(), new Token[] { token }));
                    if (ImportantChecker.IsImportant(values, index + 1)) {
                        result.GetProperty(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).SetInherited(true);
                        ++index;
                    }
                    break;
                // All four repeat keywords map to the single repeat entry.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatX:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatY:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoRepeat:
                    result.Add(new BackgroundRepeatProperty(this.Reader(), new Token[] { token }));
                    if (ImportantChecker.IsImportant(values, index + 1)) {
                        result.GetProperty(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).SetInherited(true);
                        ++index;
                    }
                    break;
                // Scroll and fixed are the only kinds read as attachment.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
                    result.Add(new BackgroundAttachmentProperty(this.Reader(), new Token[] { token }));
                    if (ImportantChecker.IsImportant(values, index + 1)) {
                        result.GetProperty(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).SetInherited(true);
                        ++index;
                    }
                    break;
                // Any other token kind aborts the whole shorthand, reporting that token.
                default:
                    throw new UnexpectedTokenException(token);
            }
            ++index;
        }
        // An empty values list never enters the loop, so nothing is added and this throws, unless
        // result already held items when it was passed in.
        if (result.ItemCount() != 0)
            return result;
        else
            throw new UnexpectedTokenException(this.Reader());
    }
 
    protected override ComponentList CreateItems() {
        // The defaults are, in order: scrolling attachment, default color, default image, repeat
        // and default position.
        return new ComponentList() {
            BackgroundAttachmentProperty.CreateScrolling(),
            BackgroundColorProperty.CreateDefault(),
            BackgroundImageProperty.CreateDefault(),
            BackgroundRepeatProperty.CreateRepeat(),
            BackgroundPositionProperty.DefaultValue(),
        };
    }
    protected override CssPropertyValue<ValueListFormatter> CreateInstance() {
        return new BackgroundProperty4();
    }
}
