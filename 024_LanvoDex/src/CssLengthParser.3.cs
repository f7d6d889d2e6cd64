/*
 * Turns one CSS token into a CssLength: the leading number is read from the token text with a
 * start-anchored regex, and the unit comes from the token's type rather than from the text.
 * TryParse signals failure by returning false with a null result, while Parse goes through
 * TryParseToken and throws instead. The allowNumber flag is fixed at construction and decides
 * whether a token with no mappable unit falls back to a unitless number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
internal partial class CssLengthParser : ParserBase<CssLength> {
    /// <summary>
    /// Sets allowNumber to false, so a token without a unit can succeed only through the
    /// bare-number and zero handling at the end of TryParse.
    /// </summary>
    public CssLengthParser() : this(false) {
    }
    public CssLengthParser(bool allowNumberValue) {
        allowNumber = allowNumberValue;
    }
    /// <summary>
    /// Built on first access and cached in numberRegex; the ExactlyStarts position means only a
    /// number at the very start of the text can match.
    /// </summary>
    private static Regex NumberRegex {
        get {
            return numberRegex ?? (numberRegex = RegexFactory.Create(LanvoDex.General.Paper.Css.Parser.TokenType.Number, RegexFactory.Position.ExactlyStarts));
        }
    }
    public override bool TryParse(CssToken token, out CssLength result) {
        System.Text.RegularExpressions.Match match = NumberRegex.Match(token.GetText());
        result = null;
        // Text without a leading number fails here, and result is already null.
        if (!match.Success) {
            return false;
        }
        // The provider comes from CssLength.NumberFormat, so the decimal separator does not depend
        // on the current thread culture.
        float number = float.Parse(match.Value, (System.IFormatProvider)CssLength.NumberFormat);
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
        // Each length, time, frequency, percent and resolution token type maps to its own unit,
        // and any type not listed leaves result null.
        switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Ems);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Exs);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Px);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Cm);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Mm);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.In);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Pc);
                break;
            // Angle and generic dimension tokens produce no length, so without allowNumber a token
            // such as 90deg makes TryParse return false.
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDimension:
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Ms);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.S);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueHz:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Hz);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueKhz:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Khz);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDppx:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpi:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpcm:
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm);
                break;
        }
        // With allowNumber, every token that got no unit, including a bare number or 90deg,
        // becomes a unitless number and returns early, before the px rule below.
        if (allowNumber && result == null) {
            result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
            return true;
        }
        // Without allowNumber, a bare number is read as pixels, so 12 gives 12px. A bare 0, or a
        // length whose value reports 0 such as 0em, becomes a unitless 0.
        if (LanvoDex.General.Paper.Css.Parser.TokenType.Number == token.GetTokenType() || (result != null && result.GetValue() == 0f)) {
            if (number != 0f) {
                result = new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Px);
            } else {
                result = new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
            }
        }
        return result != null;
    }
    /// <summary>
    /// Throws CssParseException2 carrying the token instead of returning a flag.
    /// </summary>
    public override CssLength Parse(CssToken token) {
        CssLength result;
        if (!TryParseToken(token, out result)) {
            throw new CssParseException2(token);
        }
        return result;
    }
}
