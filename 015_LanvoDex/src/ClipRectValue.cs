/*
 * Holds a clip value in one of three forms, auto, a rectangle or an inset rectangle, as three
 * flags of which each constructor sets exactly one. The token constructor reads a function token's
 * arguments as four lengths in top, right, bottom, left order. BuildCssString writes the chosen
 * form back using format strings from PdfNamedAction.b filled with those four lengths.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipRectValue : CssValue2 {
    private bool isAuto;
    private bool isRect;
    private bool isInsetRect;
    private CssLength top;
    private CssLength right;
    private CssLength bottom;
    private CssLength left;
    /// <summary>
    /// Used by CreateAuto; the four lengths are left unassigned in this state.
    /// </summary>
    internal ClipRectValue() : base(TokenReader.CreateEmpty()) {
        isAuto = true;
    }
    internal ClipRectValue(TokenReader token) : base(token) {
        if (token.GetTokenType() == TokenType.KeywordAuto) {
            isAuto = true;
            return;
        }
        if (token.GetTokenType() == TokenType.KeywordRec) {
            isRect = true;
            // Splits the arguments as lengths; each MoveNext and CurrentToken pair then takes the
            // next item, in the order top, right, bottom, left.
            CssNumberEnumerator numbers = CssNumberList.Split(token.GetArguments(), CssNumberList.NumberType.LENGTH);
            LengthParser parser = new LengthParser(false);
            numbers.MoveNext();
            top = parser.Parse(numbers.CurrentToken());
            numbers.MoveNext();
            right = parser.Parse(numbers.CurrentToken());
            numbers.MoveNext();
            bottom = parser.Parse(numbers.CurrentToken());
            numbers.MoveNext();
            left = parser.Parse(numbers.CurrentToken());
            return;
        }
        // Parses exactly like the rect branch; only the flag differs, and BuildCssString uses that
        // flag to pick the output form.
        if (token.GetTokenType() == TokenType.KeywordInsetRec) {
            isInsetRect = true;
            CssNumberEnumerator numbers = CssNumberList.Split(token.GetArguments(), CssNumberList.NumberType.LENGTH);
            LengthParser parser = new LengthParser(false);
            numbers.MoveNext();
            top = parser.Parse(numbers.CurrentToken());
            numbers.MoveNext();
            right = parser.Parse(numbers.CurrentToken());
            numbers.MoveNext();
            bottom = parser.Parse(numbers.CurrentToken());
            numbers.MoveNext();
            left = parser.Parse(numbers.CurrentToken());
            return;
        }
        // Any other token type, such as a plain length, is rejected.
        throw new CssParseException(token);
    }
    protected override string BuildCssString() {
        StringBuilder builder = new StringBuilder();
        if (IsAuto()) {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        else if (IsRect()) {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), top, right, bottom, left);
        }
        else {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), top, right, bottom, left);
        }
        return builder.ToString();
    }
    public static ClipRectValue CreateAuto() {
        return new ClipRectValue();
    }
    public CssLength Top() {
        return top;
    }
    public CssLength Right() {
        return right;
    }
    public CssLength Bottom() {
        return bottom;
    }
    public CssLength Left() {
        return left;
    }
    public bool IsInsetRect() {
        return isInsetRect;
    }
    public bool IsRect() {
        return isRect;
    }
    public bool IsAuto() {
        return isAuto;
    }
}
