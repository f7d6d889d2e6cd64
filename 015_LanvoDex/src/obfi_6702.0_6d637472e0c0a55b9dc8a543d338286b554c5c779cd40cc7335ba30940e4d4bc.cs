/// <summary>
/// Holds a parsed page size declaration made of a named paper size, an orientation and up to two
/// explicit lengths, any of which may be absent. The constructor passes every token to ParseToken,
/// which sorts it by kind into those fields, and afterwards fills a missing height from the width.
/// BuildText turns the fields back into text: a named size takes precedence over the lengths, and
/// the orientation comes last. CreateAuto builds an instance from a single auto keyword token.
/// </summary>
internal class PageSizeValue : CssValue2 {
    private CssLength width;
    private CssLength height;
    private System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize> size;
    private System.Nullable<LanvoDex.General.Paper.Css.Model.PageOrientation> orientation;

    internal PageSizeValue(System.Collections.Generic.IList<TokenReader> A_0) : base(TokenReader.Empty()) {
        foreach (TokenReader a in A_0) {
            ParseToken(a);
        }
        // A single length such as 10cm stands for both sides, so width and height both become
        // 10cm. With two lengths, as in 10cm 20cm, the second is already the height and this step
        // does nothing.
        if (width != null && height == null) {
            height = width;
        }
    }

    /// <summary>
    /// The token kind decides which field is set. Repeated keywords of one group overwrite each
    /// other, so A4 A5 leaves size as A5.
    /// </summary>
    private void ParseToken(TokenReader A_0) {
        switch (A_0.Kind()) {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordA5:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordA4:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordA3:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordB5:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordB4:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLetter:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLegal:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLedger:
            size = new System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize>(KeywordMaps.For<LanvoDex.General.Paper.Css.Model.PageSize>().FromToken(A_0));
            break;
        // Auto is grouped with the orientation keywords, so it sets orientation and leaves size
        // null.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLandscape:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPortrait:
            orientation = new System.Nullable<LanvoDex.General.Paper.Css.Model.PageOrientation>(KeywordMaps.For<LanvoDex.General.Paper.Css.Model.PageOrientation>().FromToken(A_0));
            break;
        default:
            // Any other token is parsed as a length. Lengths fill width first, then height.
            CssLength a = new LengthParser(false).Parse(A_0);
            if (width == null) {
                width = a;
            } else if (height == null) {
                height = a;
            } else {
                // A third length, as in 10cm 20cm 5cm, is rejected with the offending token.
                throw new CssParseException(A_0);
            }
            break;
        }
    }

    protected override string BuildText() {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize> b = Size();
        // A named size wins over lengths. For A4 10cm only the size keyword is written, and
        // lengths are formatted only when no size is set.
        if (b.HasValue) {
            a.Append(KeywordMaps.For<LanvoDex.General.Paper.Css.Model.PageSize>().ToText(b.Value));
        } else if (Width() != null) {
            a.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), Width(), Height());
        }
        System.Nullable<LanvoDex.General.Paper.Css.Model.PageOrientation> c = Orientation();
        if (c.HasValue) {
            // The separator is added only when something comes before the orientation, so an
            // orientation on its own is written without it.
            if (a.Length != 0) {
                a.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
            a.Append(KeywordMaps.For<LanvoDex.General.Paper.Css.Model.PageOrientation>().ToText(c.Value));
        }
        return a.ToString();
    }

    public CssLength Width() {
        return width;
    }

    public CssLength Height() {
        return height;
    }

    public System.Nullable<LanvoDex.General.Paper.Css.Model.PageOrientation> Orientation() {
        return orientation;
    }

    public System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize> Size() {
        return size;
    }

    /// <summary>
    /// Size, width and height stay null; only orientation is set, from the auto keyword.
    /// </summary>
    internal static PageSizeValue CreateAuto() {
        return new PageSizeValue(new TokenReader[] { new TokenReader(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto, TokenPosition.None()), });
    }
}
