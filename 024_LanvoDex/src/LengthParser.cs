/// <summary>
/// Turns a CSS term into a CssLength. A cached regex reads the leading number from the term's text,
/// and the term's token type picks the unit. Cases with no unit, and the Number token or a zero
/// result, are then turned into Number or Px lengths. TryParse reports failure through its result
/// and a null value, while Parse throws CssParseException instead. The allowUnitless flag, fixed at
/// construction, decides whether a number with no recognized unit is accepted as a plain Number.
/// </summary>
internal class LengthParser : ILengthParser<CssLength> { private static System.Text.RegularExpressions.Regex GetPattern()
        => cachedPattern ?? (
            cachedPattern = PatternBuilder.roo(
                LanvoDex.General.Paper.Css.Parser.TokenType.Number,
                PatternBuilder.Position.ExactlyStarts));

    /// <summary>
    /// Filled by GetPattern on first use and then reused by every instance.
    /// </summary>
    private static System.Text.RegularExpressions.Regex cachedPattern;

    /// <summary>
    /// When true, a matched number whose token maps to no unit returns at once as a Number length
    /// and skips the zero and Number-token rule below.
    /// </summary>
    private readonly bool allowUnitless;

    /// <summary>
    /// Defaults allowUnitless to false, so a bare number token goes through the Px conversion
    /// below.
    /// </summary>
    public LengthParser()
    : this(
        false)
 { }
public LengthParser(bool allowUnitless)
{
this.allowUnitless = allowUnitless;}
public override bool TryParse(
            CssTerm text,
            out CssLength value)
{
float number;
LanvoDex.General.Paper.Css.Parser.TokenType token;

// Matches the pattern built for the Number token against the term's text; without a match, value
// stays null and TryParse returns false.
System.Text.RegularExpressions.Match m = GetPattern().Match(text.xnx());

            value = null;
            if (m.Success)
            {
                // Only the matched number is parsed, so in "12px" the number is 12 and the unit
                // comes from the token type, not from the text.
                number = float.Parse(
                    m.Value,
                    CssLength.jfq);
                token = text.xnz();
                // Each unit token maps to the CssUnitType of the same name; angle tokens, a
                // generic dimension and any unlisted token leave value null.
                switch (token)
                {
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpi:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Px);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Exs);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Ems);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Cm);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Mm);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.In);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Pt);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Pc);
                        break;
                    // Deg, Rad, Grad and generic dimensions give no length here; with
                    // allowUnitless they become a Number below, otherwise TryParse returns false.
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDimension:
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Ms);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.S);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueHz:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Hz);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueKhz:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Khz);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDppx:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx);
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpcm:
                        value = new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm);
                        break;
                    default:
                        break;
                }
                // With allowUnitless, any matched number that got no unit returns as a Number
                // length: "5deg" gives 5 Number and "7" gives 7 Number.
                if (this.allowUnitless
                    && value == null)
                {
                    value = new CssLength(
                        number,
                        LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
                    return true;
                }
                // Otherwise, a plain Number token, or a length whose jft() is 0, is rewritten by
                // the matched number: "12" gives 12 Px and "0" gives a unitless 0.
                if (LanvoDex.General.Paper.Css.Parser.TokenType.Number == text.xnz()
                    || (value != null
                    && value.jft() == 0))
                {
                    value = number != 0
                        ? new CssLength(
                            number,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Px)
                        : new CssLength(
                            0,
                            LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
                }
                // Non-null only when a unit token matched or the rule above applied, so "5deg"
                // without allowUnitless returns false.
                return value != null;
            }

return false;
}
/// <summary>
/// Throwing counterpart of TryParse: returns the same length, or throws CssParseException carrying
/// the term when TryParse fails.
/// </summary>
public override CssLength Parse(
            CssTerm text)
{
CssLength value;

return
            TryParse(
                text,
                out value)
            ? value
            : throw new CssParseException(
                text);
}
}
