using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class CssUnitParser : ITermConverter<CssLength>
{
    /// <summary>
    /// The parameterless form passes false, so terms whose token type maps to no unit below are
    /// rejected rather than read as plain numbers.
    /// </summary>
    public CssUnitParser()
        : this(false)
    {
    }
    /// <summary>
    /// The flag is kept in akkp and is only consulted when the token type produced no length.
    /// </summary>
    public CssUnitParser(bool infiniteValueSupported)
    {
        akkp = infiniteValueSupported;
    }

    public override bool TryParseUnit(CssTerm tokenIterator, out CssLength value)
    {
        // The pattern is anchored at the start of the text, so only a leading number is matched
        // and any unit suffix stays out of match.Value.
        var match = NumberPattern().Match(tokenIterator.wkh());

        // Cleared first so that every false return leaves value null.
        value = null;
        if (match.Success)
        {
            var number = float.Parse(match.Value, CssLength.izh);
            var token = tokenIterator.wkj();

            switch (token)
            {
                case TokenType.ValueEms:
                    value = new CssLength(number, CssUnitType.Ems);
                    break;
                case TokenType.ValueExs:
                    value = new CssLength(number, CssUnitType.Exs);
                    break;
                case TokenType.ValuePx:
                    value = new CssLength(number, CssUnitType.Px);
                    break;
                case TokenType.ValueCm:
                    value = new CssLength(number, CssUnitType.Cm);
                    break;
                case TokenType.ValueMm:
                    value = new CssLength(number, CssUnitType.Mm);
                    break;
                case TokenType.ValueIn:
                    value = new CssLength(number, CssUnitType.In);
                    break;
                case TokenType.ValuePt:
                    value = new CssLength(number, CssUnitType.Pt);
                    break;
                case TokenType.ValuePc:
                    value = new CssLength(number, CssUnitType.Pc);
                    break;
                // Angle units, like ValueDimension, leave value null; for example "90deg" then
                // yields false, or unitless Number 90 when akkp is set.
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    // Não suporta graus/rad/grad.
                    break;
                case TokenType.ValueMs:
                    value = new CssLength(number, CssUnitType.Ms);
                    break;
                case TokenType.ValueS:
                    value = new CssLength(number, CssUnitType.S);
                    break;
                case TokenType.ValueHz:
                    value = new CssLength(number, CssUnitType.Hz);
                    break;
                case TokenType.ValueKhz:
                    value = new CssLength(number, CssUnitType.Khz);
                    break;
                case TokenType.ValueDimension:
                    break;
                case TokenType.ValuePercent:
                    value = new CssLength(number, CssUnitType.Percent);
                    break;
                case TokenType.ValueDpi:
                    value = new CssLength(number, CssUnitType.Dpi);
                    break;
                case TokenType.ValueDpcm:
                    value = new CssLength(number, CssUnitType.Dpcm);
                    break;
                case TokenType.ValueDppx:
                    value = new CssLength(number, CssUnitType.Dppx);
                    break;
            }

            // This fallback returns before the bare-number handling, so with akkp set a plain
            // Number token such as "5" gives CssUnitType.Number 5 rather than 5 Px.
            if (akkp && value == null)
            {
                value = new CssLength(number, CssUnitType.Number);
                return true;
            }

            // A bare Number token, or a built length whose izk() is 0f, is replaced: "12" becomes
            // 12 Px, while a zero number becomes unitless Number 0 and its unit is dropped.
            if (tokenIterator.wkj() == TokenType.Number || (value != null && value.izk() == 0f))
            {
                if (number != 0f)
                {
                    value = new CssLength(number, CssUnitType.Px);
                }
                else
                {
                    value = new CssLength(0f, CssUnitType.Number);
                }
            }

            return value != null;
        }

        // Reached when the text does not start with a number; value is still null.
        return false;
    }


    /// <summary>
    /// Throwing counterpart of TryParseUnit, for callers that treat an unparseable term as an
    /// error.
    /// </summary>
    public override CssLength ParseUnit(CssTerm tokenIterator)
    {
        CssLength result;
        if (!TryParseUnit(tokenIterator, out result))
        {
            // The exception carries the term that failed, whether it had no leading number or an
            // unsupported unit.
            throw new CssParseException(tokenIterator);
        }

        return result;
    }

    /// <summary>
    /// Builds the Number-token pattern on first use and keeps it in akko, so later calls reuse the
    /// same Regex.
    /// </summary>
    private static Regex NumberPattern() { return akko ?? (akko = CssPatternFactory.qws(TokenType.Number, CssPatternFactory.Position.ExactlyStarts)); }
}
