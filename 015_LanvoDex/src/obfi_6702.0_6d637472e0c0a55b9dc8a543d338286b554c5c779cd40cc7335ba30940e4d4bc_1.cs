/// <summary>
/// Represents a baseline shift that is either one of the baseline, sub or super keywords or a
/// length, with hasLength telling which of the two is in force. Both constructors go through
/// SetShift or SetLength, which keep that flag in step with the stored value. BuildText writes
/// whichever form the flag selects. The parameterless constructor, which CreateDefault uses, starts
/// at Baseline.
/// </summary>
internal class BaselineShiftValue : CssValue2 {
    private LanvoDex.General.Paper.Css.Model.BaselineShift shift;
    private ShiftLength length;
    private bool hasLength;

    internal BaselineShiftValue() : base(TokenReader.Empty()) {
        SetShift(LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline);
    }

    internal BaselineShiftValue(TokenReader A_0) : base(A_0) {
        if (A_0.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline
            || A_0.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSub
            || A_0.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSuper) {
            SetShift(KeywordMaps.For<LanvoDex.General.Paper.Css.Model.BaselineShift>().FromToken(A_0));
        } else {
            // Any token that is not one of the three keywords is read as a length and wrapped
            // through ShiftLength.FromLength.
            SetLength(ShiftLength.FromLength(new LengthParser(true).Parse(A_0)));
        }
    }

    protected override string BuildText() {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        // The length is written only when the flag is set, so a length field left over after
        // SetShift is never printed.
        if (HasLength()) {
            a.Append(Length());
        } else {
            a.Append(KeywordMaps.For<LanvoDex.General.Paper.Css.Model.BaselineShift>().ToText(Shift()));
        }
        return a.ToString();
    }

    internal static BaselineShiftValue CreateDefault() {
        return new BaselineShiftValue();
    }

    public ShiftLength Length() {
        return length;
    }

    private void SetLength(ShiftLength A_0) {
        hasLength = true;
        length = A_0;
    }

    public LanvoDex.General.Paper.Css.Model.BaselineShift Shift() {
        return shift;
    }

    /// <summary>
    /// This clears the flag but leaves the length field as it was, so callers should consult
    /// HasLength before Length.
    /// </summary>
    private void SetShift(LanvoDex.General.Paper.Css.Model.BaselineShift A_0) {
        hasLength = false;
        shift = A_0;
    }

    public bool HasLength() {
        return hasLength;
    }
}
