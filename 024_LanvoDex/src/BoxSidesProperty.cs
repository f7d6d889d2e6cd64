internal partial class BoxSidesProperty : CssValueBase {
    /// <summary>
    /// Takes tokens[0] as the value's own token, then separates one optional fill keyword, which
    /// may appear anywhere, from up to four side lengths.
    /// </summary>
    internal BoxSidesProperty(System.Collections.Generic.IList<CssToken> tokens) : base(tokens[0]) {
        System.Collections.Generic.IList<CssToken> sides = new System.Collections.Generic.List<CssToken>();
        TokenParser<CssLength> parser;

        foreach (CssToken token in tokens) {
            if (token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill) {
                // A second fill keyword throws.
                if (fillSeen) {
                    throw new CssParseException(token);
                }
                fillSeen = true;
            } else {
                sides.Add(token);
            }
        }

        // A fifth side length throws, pointing at that token.
        if (sides.Count > 4) {
            throw new CssParseException(sides[4]);
        }

        // Sides are expanded before parsing so that each of the four fields gets exactly one
        // token.
        sides = ExpandSides(sides);
        parser = new LengthParser();
        top = parser.Parse(sides[0]);
        right = parser.Parse(sides[1]);
        bottom = parser.Parse(sides[2]);
        left = parser.Parse(sides[3]);
    }

    /// <summary>
    /// Builds the default, with all four sides at 100 percent and an empty token.
    /// </summary>
    internal BoxSidesProperty() : base(CssToken.CreateEmpty()) {
        CssLength full = new CssLength(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
        top = right = bottom = left = full;
    }

    /// <summary>
    /// Fills four slots in top, right, bottom, left order by the CSS box shorthand rule. One value
    /// sets every side; two give top/bottom and right/left; three give top, right/left and bottom;
    /// four map directly. For example, "1 2 3" yields 1 2 3 2.
    /// </summary>
    private static System.Collections.Generic.IList<CssToken> ExpandSides(System.Collections.Generic.IList<CssToken> sides) {
        CssToken[] expanded = new CssToken[4];
        sides.CopyTo(expanded, 0);
        int count = sides.Count;

        switch (count) {
            case 1:
                expanded[1] = expanded[2] = expanded[3] = sides[0];
                break;
            case 2:
                expanded[2] = sides[0];
                expanded[3] = sides[1];
                break;
            case 3:
                expanded[3] = sides[1];
                break;
            default:
                break;
        }

        return expanded;
    }

    /// <summary>
    /// Passes the four sides to the format string as arguments in top, right, bottom, left order,
    /// and appends a further fixed string when fill was seen.
    /// </summary>
    protected override string ToCssString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int key = 6;

        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{GetTop(), GetRight(), GetBottom(), GetLeft()});
        if (HasFillSeen()) {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        return builder.ToString();
    }

    public static BoxSidesProperty Create() {
        return new BoxSidesProperty();
    }

    public CssLength GetTop() {
        return top;
    }

    public CssLength GetRight() {
        return right;
    }

    public CssLength GetBottom() {
        return bottom;
    }

    public CssLength GetLeft() {
        return left;
    }

    public bool HasFillSeen() {
        return fillSeen;
    }

    public void SetFillSeen(bool value) {
        fillSeen = value;
    }
}
