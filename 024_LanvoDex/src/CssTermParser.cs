/*
 * Turns the numeric token at the front of a CSS token stream into a CssLength. The number comes
 * from the token text through a regex that every instance shares, and the unit comes from the
 * stream's token type. Angle and generic dimension types get no unit. Without allowUnitless, a
 * bare number falls back to pixels and a zero length loses its unit. With allowUnitless, any
 * number without a mapped unit becomes a plain Number.
 */
using System.Text.RegularExpressions;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssTermParser : ParserBase<CssLength>
{
    #region Constructors (2) 

    public CssTermParser() : this(false)
    {
    }

    public CssTermParser(bool allowUnitless)
    {
        this.allowUnitless = allowUnitless;
    }

    #endregion Constructors 

    #region Fields (2) 

    /// <summary>
    /// All instances share this field, and it stays null until NumberRegex first builds it.
    /// </summary>
    private static Regex numberRegex;
    /// <summary>
    /// When true, any number whose token type maps to no unit, angles included, is accepted as a
    /// unitless Number.
    /// </summary>
    private bool allowUnitless;

    #endregion Fields 

    #region Properties (1) 

    private static Regex NumberRegex
    {
        get
        {
            // Built once, on first read, through RegexFactory for the Number token type with the
            // ExactlyStarts position, then reused.
            return numberRegex ?? (numberRegex = RegexFactory.Create(TokenType.Number, RegexFactory.Position.ExactlyStarts));
        }
    }

    #endregion Properties 

    #region Methods (2)

    // Public Methods (2) 

    public override bool TryParse(CssTokenStream tokens, out CssLength result)
    {
        // Only the current token's text is matched, and a miss returns false with result null.
        Match match = NumberRegex.Match(tokens.GetText());
        result = null;
        if (!match.Success)
        {
            return false;
        }

        // Only the matched text is parsed, and it uses CssLength's number format rather than the
        // current culture.
        float value = float.Parse(match.Value, (IFormatProvider) CssLength.NumberFormat);
        // Token types with no case below, such as a plain Number, leave result null.
        TokenType type = tokens.GetTokenType();
        switch (type)
        {
            case TokenType.ValueEms:
                result = new CssLength(value, CssUnitType.Ems);
                break;
            case TokenType.ValueExs:
                result = new CssLength(value, CssUnitType.Exs);
                break;
            case TokenType.ValuePx:
                result = new CssLength(value, CssUnitType.Px);
                break;
            case TokenType.ValueCm:
                result = new CssLength(value, CssUnitType.Cm);
                break;
            case TokenType.ValueMm:
                result = new CssLength(value, CssUnitType.Mm);
                break;
            case TokenType.ValueIn:
                result = new CssLength(value, CssUnitType.In);
                break;
            case TokenType.ValuePt:
                result = new CssLength(value, CssUnitType.Pt);
                break;
            case TokenType.ValuePc:
                result = new CssLength(value, CssUnitType.Pc);
                break;
            // Angles and generic dimensions make no length here, so they fail unless allowUnitless
            // turns them into plain numbers.
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
            case TokenType.ValueDimension:
                break;
            case TokenType.ValueMs:
                result = new CssLength(value, CssUnitType.Ms);
                break;
            case TokenType.ValueS:
                result = new CssLength(value, CssUnitType.S);
                break;
            case TokenType.ValueHz:
                result = new CssLength(value, CssUnitType.Hz);
                break;
            case TokenType.ValueKhz:
                result = new CssLength(value, CssUnitType.Khz);
                break;
            case TokenType.ValuePercent:
                result = new CssLength(value, CssUnitType.Percent);
                break;
            case TokenType.ValueDpi:
                result = new CssLength(value, CssUnitType.Dpi);
                break;
            case TokenType.ValueDpcm:
                result = new CssLength(value, CssUnitType.Dpcm);
                break;
            case TokenType.ValueDppx:
                result = new CssLength(value, CssUnitType.Dppx);
                break;
        }

        // Returns at once, so the pixel fallback below is skipped: with the flag, a bare 1.5 gives
        // 1.5 of unit Number.
        if (this.allowUnitless && result == null)
        {
            result = new CssLength(value, CssUnitType.Number);
            return true;
        }

        // Without the flag, a bare number becomes pixels unless it is zero. So 12 gives 12 Px and
        // 0 gives 0 Number, and a zero length such as 0 Em also becomes 0 Number and drops its
        // unit.
        if (TokenType.Number == tokens.GetTokenType() || (result != null && result.GetValue() == 0f))
        {
            if (value != 0f)
            {
                result = new CssLength(value, CssUnitType.Px);
            }
            else
            {
                result = new CssLength(0f, CssUnitType.Number);
            }
        }
        return result != null;
    }    

    public override CssLength Parse(CssTokenStream tokens)
    {
        CssLength result;
        // Unlike TryParse, a failure here throws ParseErrorException carrying the stream instead
        // of returning false.
        if (!this.TryRead(tokens, out result))
        {
            throw new ParseErrorException(tokens);
        }
        return result;
    }    

    #endregion Methods 
}
