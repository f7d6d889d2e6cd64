/// <summary>
/// Parses the background shorthand by walking its component values left to right and sorting each
/// into a color, position, image, repeat or attachment term by token type. Position values may take
/// a second position value as their pair. After each term, a lookahead through TokenLookahead.ris
/// can mark the matching longhand property on the term list and skip one extra value. Any token
/// type outside these groups throws at once. A shorthand that yields nothing also throws.
/// CreateDefaultTerms supplies one default term of each kind.
/// </summary>
internal class BackgroundProperty : CssPropertyBase {
    internal BackgroundProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, nameToken, values) {
    }

    private BackgroundProperty() {
    }

    protected override ComponentList ParseTerms(System.Collections.Generic.IList<ComponentValue> values, ComponentList terms) {
        // The index is advanced in three places: by the pairing step, by the lookahead step and
        // once at the bottom of the loop. A single pass can therefore consume up to three values.
        int index = 0;
        while (index < values.Count) {
            ComponentValue current = values[index];
            LanvoDex.General.Paper.Css.Parser.TokenType type = current.wwz();
            // The result of wwz() is treated as the token type and picks the term kind; each
            // branch wraps the value together with isz().
            switch (type) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                // Every Ident token lands here, so any identifier the tokenizer did not give its
                // own keyword type becomes a color term, alongside hex colors.
                terms.Add(new ColorTerm(isz(), new ComponentValue[] { current }));
                // When ris reports true for the following index, BackgroundColor is looked up
                // through __n4e07408562bedb8b60ce05c1 and given true through
                // __n6b86b273ff34fce19d6b804e. The index is then bumped so that the following
                // value is skipped as well.
                if (TokenLookahead.ris(values, index + 1)) {
                    terms.__n4e07408562bedb8b60ce05c1(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).__n6b86b273ff34fce19d6b804e(true);
                    index++;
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
                // A position value in last place has no partner, so it becomes a one-value
                // PositionTerm. The break leaves the switch without running the lookahead.
                if (index >= values.Count - 1) {
                    terms.Add(new PositionTerm(isz(), new ComponentValue[] { current }));
                    break;
                }
                ComponentValue next = values[index + 1];
                bool pairsWithNext;
                // The partner must be another length, number, percentage or one of the five
                // position keywords. Any other token leaves the current value to stand alone.
                switch (next.wwz()) {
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
                    pairsWithNext = true;
                    break;
                default:
                    pairsWithNext = false;
                    break;
                }
                // For values [10px, 20px, X] with ris true at index 2, the first pass builds
                // PositionTerm(10px, 20px) and moves index to 1. The lookahead then moves it to 2
                // and the loop moves it to 3, ending the walk.
                if (pairsWithNext) {
                    terms.Add(new PositionTerm(isz(), new ComponentValue[] { current, next }));
                    index++;
                } else {
                    terms.Add(new PositionTerm(isz(), new ComponentValue[] { current }));
                }
                // This lookahead runs after pairing, so it tests the value just beyond the pair
                // rather than the one after the first value.
                if (TokenLookahead.ris(values, index + 1)) {
                    terms.__n4e07408562bedb8b60ce05c1(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).__n6b86b273ff34fce19d6b804e(true);
                    index++;
                }
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                // A url or the none keyword both become an image term.
                terms.Add(new ImageTerm(isz(), new ComponentValue[] { current }));
                if (TokenLookahead.ris(values, index + 1)) {
                    terms.__n4e07408562bedb8b60ce05c1(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).__n6b86b273ff34fce19d6b804e(true);
                    index++;
                }
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatX:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatY:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoRepeat:
                terms.Add(new RepeatTerm(isz(), new ComponentValue[] { current }));
                if (TokenLookahead.ris(values, index + 1)) {
                    terms.__n4e07408562bedb8b60ce05c1(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).__n6b86b273ff34fce19d6b804e(true);
                    index++;
                }
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
                terms.Add(new AttachmentTerm(isz(), new ComponentValue[] { current }));
                if (TokenLookahead.ris(values, index + 1)) {
                    terms.__n4e07408562bedb8b60ce05c1(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).__n6b86b273ff34fce19d6b804e(true);
                    index++;
                }
                break;
            // Any token type not handled above throws with that value, so one unknown value
            // rejects the whole shorthand.
            default:
                throw new CssSyntaxException(current);
            }
            index++;
        }
        // An empty values list skips the loop entirely and is decided by this check alone. A zero
        // result from __n4b227777d4dd1fc61c6f884f() throws, with isz() as the error location
        // rather than a specific token.
        if (terms.__n4b227777d4dd1fc61c6f884f() != 0) {
            return terms;
        }
        throw new CssSyntaxException(isz());
    }

    protected override ComponentList CreateDefaultTerms() {
        // The defaults are added in the order attachment, color, image, repeat, position, which is
        // not the order the parser meets them.
        ComponentList terms = new ComponentList();
        terms.Add(AttachmentTerm.tjn());
        terms.Add(ColorTerm.apgt());
        terms.Add(ImageTerm.abfk());
        terms.Add(RepeatTerm.almy());
        terms.Add(PositionTerm.acoc());
        return terms;
    }

    protected override CssProperty<BackgroundStyle> CreateEmpty() {
        return new BackgroundProperty();
    }
}
