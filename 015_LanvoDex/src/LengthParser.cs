/*
 * Converts a CSS token into a CssLength2 by taking the number at the start of its text and
 * choosing a unit from the token's type. TryParse does the work and reports failure with false,
 * while Parse wraps it and throws CssParseException instead. The allowUnitless flag set at
 * construction decides whether tokens without a length unit still yield a value.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthParser : ValueParser<CssLength2>
{
    private static Regex numberRegex;
    private readonly bool allowUnitless;

    public LengthParser() : this(false)
    {
    }

    public LengthParser(bool allowUnitless)
    {
        this.allowUnitless = allowUnitless;
    }

    private static Regex NumberRegex
    {
        get
        {
            // The number regex is built on first use and then shared by every instance.
            return numberRegex ?? (numberRegex = RegexBuilder.Build(TokenType.Number, RegexBuilder.Position.ExactlyStarts));
        }
    }

    public override bool TryParse(TokenReader token, out CssLength2 length)
    {
        // The match is anchored at the start of the text, so the number is read from a token such
        // as 12px while the unit comes from the token type.
        var match = NumberRegex.Match(token.GetText());
        length = null;
        if (!match.Success)
            return false;

        var value = float.Parse(match.Value, CssLength2.NumberFormat);
        var type = token.GetTokenType();
        switch (type)
        {
            case TokenType.ValueEms:
                length = new CssLength2(value, CssUnitType.Ems);
                break;
            case TokenType.ValueExs:
                length = new CssLength2(value, CssUnitType.Exs);
                break;
            case TokenType.ValuePx:
                length = new CssLength2(value, CssUnitType.Px);
                break;
            case TokenType.ValueCm:
                length = new CssLength2(value, CssUnitType.Cm);
                break;
            case TokenType.ValueMm:
                length = new CssLength2(value, CssUnitType.Mm);
                break;
            case TokenType.ValueIn:
                length = new CssLength2(value, CssUnitType.In);
                break;
            case TokenType.ValuePt:
                length = new CssLength2(value, CssUnitType.Pt);
                break;
            case TokenType.ValuePc:
                length = new CssLength2(value, CssUnitType.Pc);
                break;
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
            // Angle and generic dimension tokens map to no unit and leave length null.
            case TokenType.ValueDimension:
                break;
            case TokenType.ValueMs:
                length = new CssLength2(value, CssUnitType.Ms);
                break;
            case TokenType.ValueS:
                length = new CssLength2(value, CssUnitType.S);
                break;
            case TokenType.ValueHz:
                length = new CssLength2(value, CssUnitType.Hz);
                break;
            case TokenType.ValueKhz:
                length = new CssLength2(value, CssUnitType.Khz);
                break;
            case TokenType.ValuePercent:
                length = new CssLength2(value, CssUnitType.Percent);
                break;
            case TokenType.ValueDpi:
                length = new CssLength2(value, CssUnitType.Dpi);
                break;
            case TokenType.ValueDpcm:
                length = new CssLength2(value, CssUnitType.Dpcm);
                break;
            case TokenType.ValueDppx:
                length = new CssLength2(value, CssUnitType.Dppx);
                break;
        }

        // With allowUnitless, any token whose text begins with a number succeeds, so 10deg gives
        // 10 as a plain Number and the zero handling below is skipped.
        if (allowUnitless && length == null)
        {
            length = new CssLength2(value, CssUnitType.Number);
            return true;
        }

        // Without that flag, a bare number becomes px unless it is zero, and any zero length loses
        // its unit: 5 gives 5px, 0em and 0 give Number 0, while 5deg stays null and fails.
        if (type == TokenType.Number || (length != null && length.GetValue() == 0f))
        {
            length = value != 0f
                ? new CssLength2(value, CssUnitType.Px)
                : new CssLength2(0f, CssUnitType.Number);
        }

        return length != null;
    }

    public override CssLength2 Parse(TokenReader token)
    {
        CssLength2 length;
        if (!TryParse(token, out length))
            throw new CssParseException(token);
        return length;
    }
}
