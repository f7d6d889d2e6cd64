/*
 * Holds either the auto keyword or one length parsed from a single token, with isAuto telling
 * which applies. BuildText writes the length through a format string from PdfNamedAction.b, or
 * appends a fixed string for auto.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthOrAutoValue : CssValue2 {
    private CssLength length;
    private bool isAuto;
    internal LengthOrAutoValue(TokenReader token) : base(token) {
        if (token.GetTokenType() == TokenType.KeywordAuto) {
            isAuto = true;
            return;
        }
        // Any token type other than auto goes to LengthParser; length is left unassigned whenever
        // isAuto is true.
        length = new LengthParser(false).Parse(token);
    }
    internal LengthOrAutoValue() : base(TokenReader.CreateEmpty()) {
        isAuto = true;
    }
    protected override string BuildText() {
        StringBuilder builder = new StringBuilder();
        if (!IsAuto()) {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 13), Length());
        }
        else {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        return builder.ToString();
    }
    public CssLength Length() {
        return length;
    }
    public bool IsAuto() {
        return isAuto;
    }
    public static LengthOrAutoValue CreateAuto() {
        LengthOrAutoValue value = new LengthOrAutoValue();
        value.isAuto = true;
        return value;
    }
}
