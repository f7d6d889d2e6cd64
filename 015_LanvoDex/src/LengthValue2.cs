/// <summary>
/// Holds either the keyword normal or a parsed length. The token constructor sets exactly one of
/// the two, and the text form writes whichever one is set.
/// </summary>
internal class LengthValue2 : CssExpression {
    private readonly CssLength length;
    private readonly bool isNormal;
    internal LengthValue2(Token token) : base(token) {
        // The normal keyword skips parsing entirely, so length keeps its default value.
        if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal) {
            if (new CssValueParser(true).TryParse(token, out length)) {
                // The sign is checked only for percentages. A negative percentage throws, while a
                // negative value in any other unit is kept as is.
                if (length.Unit() == LanvoDex.General.Paper.Css.Model.CssUnitType.Percent) {
                    if (!(length.Value() < 0f))
                        return;
                    throw new UnexpectedTokenException(token);
                }
            } else {
                // A token that CssValueParser cannot read is rejected with the token itself.
                throw new UnexpectedTokenException(token);
            }
        } else {
            isNormal = true;
        }
    }
    /// <summary>
    /// Passing false here gives a value that is not normal and whose length is still the default.
    /// </summary>
    internal LengthValue2(bool normal) : base(Token.CreateEmpty()) {
        isNormal = normal;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CssLength Length() {
        return length;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNormal() {
        return isNormal;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText() {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        if (IsNormal()) {
            a.Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
        } else {
            // The length is appended as an object, so its own text form is what gets written.
            a.Append(Length());
        }
        return a.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static LengthValue2 Normal() {
        return new LengthValue2(true);
    }
}
