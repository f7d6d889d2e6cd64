/*
 * Turns one component value into a CssLength. The value's text must start with a match of a lazily
 * built regex, and the token type then picks the unit. Angles and plain dimensions get no unit,
 * and in font-relative mode any such token becomes a unitless number. Bare numbers and lengths
 * whose jdn() is zero are then rewritten: nonzero numbers become pixels and zero becomes unitless.
 * Parse throws CssParseException where TryGet fails.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal partial class LengthParser : ValueParserBase<CssLength>
{
    #region CSSValueType.Length

    /// <summary>
    /// Font-relative mode is off by default, so tokens without a matching unit are rejected.
    /// </summary>
    public LengthParser()
        : this(false)
    {
    }

    public LengthParser(
        bool allFontRelative)
    {
        // When true, TryParse accepts any matched token and falls back to a unitless number when
        // no unit case applied.
        this.allFontRelative = allFontRelative;
    } 

    #endregion

    private static Regex RelativeLengthRegex
    {
        get
        {
            // The regex is created on first read through RegexFactory.rif and cached in
            // relativeLength, so later calls reuse it.
            return relativeLength ?? (relativeLength = RegexFactory.rif(TokenType.Number, RegexFactory.Position.ExactlyStarts));
        }
    }

    public override bool TryParse(ComponentValue value, out CssLength parsed)
    {
        Match m = RelativeLengthRegex.Match(value.wwu());
        parsed = null;
        if (m.Success)
        {
            // Only the matched leading text is parsed. float.Parse throws if that text is not a
            // valid float.
            float f = float.Parse(m.Value, CssLength.jdk);
            switch (value.www())
            {
                case TokenType.ValueEms:
                    parsed = new CssLength(f, CssUnitType.Ems);
                    break;
                case TokenType.ValueExs:
                    parsed = new CssLength(f, CssUnitType.Exs);
                    break;
                case TokenType.ValuePx:
                    parsed = new CssLength(f, CssUnitType.Px);
                    break;
                case TokenType.ValueCm:
                    parsed = new CssLength(f, CssUnitType.Cm);
                    break;
                case TokenType.ValueMm:
                    parsed = new CssLength(f, CssUnitType.Mm);
                    break;
                case TokenType.ValueIn:
                    parsed = new CssLength(f, CssUnitType.In);
                    break;
                case TokenType.ValuePt:
                    parsed = new CssLength(f, CssUnitType.Pt);
                    break;
                case TokenType.ValuePc:
                    parsed = new CssLength(f, CssUnitType.Pc);
                    break;
                // Angle units leave parsed null. Without font-relative mode the method therefore
                // returns false.
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    break;
                case TokenType.ValueMs:
                    parsed = new CssLength(f, CssUnitType.Ms);
                    break;
                case TokenType.ValueS:
                    parsed = new CssLength(f, CssUnitType.S);
                    break;
                case TokenType.ValueHz:
                    parsed = new CssLength(f, CssUnitType.Hz);
                    break;
                case TokenType.ValueKhz:
                    parsed = new CssLength(f, CssUnitType.Khz);
                    break;
                // A dimension token is rejected in the same way unless font-relative mode is on.
                case TokenType.ValueDimension:
                    break;
                case TokenType.ValuePercent:
                    parsed = new CssLength(f, CssUnitType.Percent);
                    break;
                case TokenType.ValueDpi:
                    parsed = new CssLength(f, CssUnitType.Dpi);
                    break;
                case TokenType.ValueDpcm:
                    parsed = new CssLength(f, CssUnitType.Dpcm);
                    break;
                case TokenType.ValueDppx:
                    parsed = new CssLength(f, CssUnitType.Dppx);
                    break;
                default:
                    break;
            }
            // This returns before the zero rewrite below. In font-relative mode a bare Number
            // token 3 becomes CssLength(3, Number), not 3 px.
            if (allFontRelative && parsed == null)
            {
                parsed = new CssLength(f, CssUnitType.Number);
                return true;
            }
            // Example: Number token 12 becomes CssLength(12, Px), and Number token 0 becomes
            // CssLength(0, Number). A parsed length whose jdn() is 0 is also rebuilt here, as Px
            // if f is nonzero.
            if (value.www() == TokenType.Number || (parsed != null && parsed.jdn() == 0.0f))
            {
                if (f != 0.0f)
                {
                    parsed = new CssLength(f, CssUnitType.Px);
                }
                else
                {
                    parsed = new CssLength(0, CssUnitType.Number);
                }
            }
            // The result is false when no case set a value, for example angles, ValueDimension or
            // unlisted token types.
            return parsed != null;
        }
        return false;
    }

    public override CssLength Parse(ComponentValue value)
    {
        CssLength length;
        // On failure this throws CssParseException carrying the value, where TryGet would only
        // return false.
        if (!TryGet(value, out length)) {
            throw new CssParseException(value);
        }
        return length;
    }
}
