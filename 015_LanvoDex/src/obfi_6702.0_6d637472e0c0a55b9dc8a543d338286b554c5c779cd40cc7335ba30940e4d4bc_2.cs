/// <summary>
/// Holds a background size that is the cover keyword, the contain keyword, or a width and a height,
/// each given as a length or auto. The list constructor chooses among these by token count and
/// kind. The two-value constructor and CreateAuto build the width-and-height form directly.
/// BuildText writes the keyword when a flag is set and otherwise formats the two dimensions.
/// </summary>
internal class BackgroundSizeValue : CssValue2 {
    private LengthOrAuto width;
    private LengthOrAuto height;
    private bool cover;
    private bool contain;

    /// <summary>
    /// The list needs at least one token, because A_0[0] is read before any count check.
    /// </summary>
    internal BackgroundSizeValue(System.Collections.Generic.IList<TokenReader> A_0) : base(A_0[0]) {
        if (A_0.Count == 1) {
            TokenReader a = A_0[0];
            // For cover or contain, width and height stay null, so Width and Height mean something
            // only when both flags are false.
            if (a.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCover) {
                cover = true;
            } else if (a.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContain) {
                contain = true;
            } else {
                width = new LengthOrAuto(A_0[0]);
                // A single value gives that width and an auto height.
                height = LengthOrAuto.CreateAuto();
            }
        } else if (A_0.Count == 2) {
            width = new LengthOrAuto(A_0[0]);
            height = new LengthOrAuto(A_0[1]);
        } else {
            // Three or more tokens fail, and the error reports the third one.
            throw new CssParseException(A_0[2]);
        }
    }

    internal BackgroundSizeValue(LengthOrAuto A_0, LengthOrAuto A_1) : base(TokenReader.Empty()) {
        width = A_0;
        height = A_1;
    }

    protected override string BuildText() {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        if (IsCover()) {
            a.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
        } else if (IsContain()) {
            a.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
        } else {
            a.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), Width(), Height());
        }
        return a.ToString();
    }

    public static BackgroundSizeValue CreateAuto() {
        return new BackgroundSizeValue(LengthOrAuto.CreateAuto(), LengthOrAuto.CreateAuto());
    }

    public LengthOrAuto Width() {
        return width;
    }

    public LengthOrAuto Height() {
        return height;
    }

    public bool IsCover() {
        return cover;
    }

    public bool IsContain() {
        return contain;
    }
}
