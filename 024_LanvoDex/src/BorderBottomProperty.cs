/// <summary>
/// Expands the border-bottom shorthand into separate width, color and style declarations.
/// ParseValue splits the tokens into groups. It picks a longhand for each group from the type of
/// that group's first token and appends it to the list it was given. InitialValue instead builds a
/// list of the three longhands at their own defaults.
/// </summary>
internal class BorderBottomProperty : ListPropertyBase {
    internal BorderBottomProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottom, nameToken, tokens) {
    }
    private BorderBottomProperty() {
    }
    protected override DeclarationList ParseValue(System.Collections.Generic.IList<TokenReader> tokens, DeclarationList declarations) {
        // Each group becomes exactly one longhand. Two groups of the same kind, such as two
        // lengths, therefore add two declarations of the same longhand.
        foreach (System.Collections.Generic.IList<TokenReader> group in TokenGroups.Split(tokens)) {
            // Only the first token decides the longhand, so a group is expected to be non-empty.
            // The chosen longhand receives the whole group.
            TokenReader first = group[0];
            switch (first.GetTokenType()) {
            // Plain identifiers and hex colors are taken as the color part.
            case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                declarations.Add(new BorderBottomColorProperty(NameToken(), group));
                break;
            // A length in any of these units, or the thin, medium or thick keyword, becomes the
            // width.
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                declarations.Add(new BorderBottomWidthProperty(NameToken(), group));
                break;
            // Every line-style keyword, including none and hidden, goes to the style longhand.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGroove:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRidge:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInset:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOutset:
                declarations.Add(new BorderBottomStyleProperty(NameToken(), group));
                break;
            // Any other token type stops the whole shorthand with an error that points at that
            // first token.
            default:
                throw new CssParseException(first);
            }
        }
        return declarations;
    }
    /// <summary>
    /// Width comes from Initial, while color and style come from CreateDefault. The list order is
    /// width, color, style.
    /// </summary>
    protected override DeclarationList InitialValue() {
        DeclarationList list = new DeclarationList();
        list.Add(BorderBottomWidthProperty.Initial());
        list.Add(BorderBottomColorProperty.CreateDefault());
        list.Add(BorderBottomStyleProperty.CreateDefault());
        return list;
    }
    protected override TypedProperty<CommaSeparatedList> CreateInstance() {
        return new BorderBottomProperty();
    }
}
