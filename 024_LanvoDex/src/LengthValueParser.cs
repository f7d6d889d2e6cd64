/*
 * Turns one CSS token into a CssLength: a regex takes the number at the start of the token text,
 * and the token's type picks the unit. Unit token types map one to one in a switch. Bare numbers
 * become pixels or a unitless zero, and an optional mode lets unitless numbers through as
 * CssUnitType.Number. TryParse reports failure through its return value, while Parse turns the
 * same failure into a CssParseException.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Text.RegularExpressions;


internal class LengthValueParser : ParserBase<CssLength>
{
    /// <summary>
    /// Cached pattern shared by all instances, filled on the first read of the Regex property.
    /// </summary>
    private static Regex regex;

    /// <summary>
    /// When true, a token whose type has no unit case yields a Number length and skips the
    /// bare-number rules below.
    /// </summary>
    private readonly bool supportsDimension;

    public LengthValueParser()
        : this(false)
    {
    }

    public LengthValueParser(bool supportsDimension)
    {
        this.supportsDimension = supportsDimension;
    }

    static Regex Regex
    {
        // Built on first use for a Number token anchored at the start of the text, then reused
        // from the static field.
        get => regex ?? (regex = RegexFactory.Create(TokenType.Number, RegexFactory.Position.ExactlyStarts));
    }

    public override bool TryParse(CssValue2 input, out CssLength result)
    {
        var match = Regex.Match(input.Value);

        result = null;

        // A token with no leading number fails at once and leaves result null.
        if (!match.Success)
        {
            return false;
        }

        // Only the matched numeric text is parsed, using the format provider CssLength.provider.
        var volume = float.Parse(match.Value, CssLength.provider);
        var type = input.Type;

        // Each unit token type maps to the CssUnitType of the same name; any other type leaves
        // result null at this point.
        switch (type)
        {
            case TokenType.ValuePx:
                result = new CssLength(volume, CssUnitType.Px);
                break;

            case TokenType.ValueMm:
                result = new CssLength(volume, CssUnitType.Mm);
                break;

            case TokenType.ValueCm:
                result = new CssLength(volume, CssUnitType.Cm);
                break;

            case TokenType.ValueIn:
                result = new CssLength(volume, CssUnitType.In);
                break;

            case TokenType.ValuePt:
                result = new CssLength(volume, CssUnitType.Pt);
                break;

            case TokenType.ValuePc:
                result = new CssLength(volume, CssUnitType.Pc);
                break;

            case TokenType.ValueEms:
                result = new CssLength(volume, CssUnitType.Ems);
                break;

            case TokenType.ValueExs:
                result = new CssLength(volume, CssUnitType.Exs);
                break;

            case TokenType.ValueDppx:
                result = new CssLength(volume, CssUnitType.Dppx);
                break;

            case TokenType.ValueDpi:
                result = new CssLength(volume, CssUnitType.Dpi);
                break;

            case TokenType.ValueDpcm:
                result = new CssLength(volume, CssUnitType.Dpcm);
                break;

            case TokenType.ValueMs:
                result = new CssLength(volume, CssUnitType.Ms);
                break;

            case TokenType.ValueS:
                result = new CssLength(volume, CssUnitType.S);
                break;

            case TokenType.ValueHz:
                result = new CssLength(volume, CssUnitType.Hz);
                break;

            case TokenType.ValueKhz:
                result = new CssLength(volume, CssUnitType.Khz);
                break;

            case TokenType.ValuePercent:
                result = new CssLength(volume, CssUnitType.Percent);
                break;
        }

        // In dimension mode a Number token "3" returns here as 3 with CssUnitType.Number, so it
        // never becomes pixels.
        if (supportsDimension && result == null)
        {
            result = new CssLength(volume, CssUnitType.Number);
            return true;
        }

        // A bare Number token, or a unit result whose Value is 0, is rebuilt: a volume of 0 gives
        // unitless 0, and any other volume gives pixels, so a Number token "12" becomes 12px.
        if (type == TokenType.Number || (result != null && result.Value == 0f))
        {
            if (volume == 0f)
            {
                result = new CssLength(0f, CssUnitType.Number);
            }
            else
            {
                result = new CssLength(volume, CssUnitType.Px);
            }
        }

        // False only when the token type matched no unit case, was not Number, and dimension mode
        // was off.
        return result != null;
    }

    /// <summary>
    /// Throwing form of TryParse, which passes the rejected token to CssParseException.
    /// </summary>
    public override CssLength Parse(CssValue2 input)
    {
        CssLength length;
        if (!this.TryParse(input, out length))
        {
            throw new CssParseException(input);
        }
        return length;
    }
}
