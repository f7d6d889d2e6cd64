/*
 * Turns a single CSS term into a CssLength by reading the number from its text and taking the unit
 * from the term's token type. TryParse does the work and signals failure by returning false, while
 * Parse wraps it and throws CssParseException instead. A strict flag chosen at construction
 * decides whether terms with no mapped unit still succeed as unitless numbers.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssUnitValueParser : CssValueParser<CssLength>
{
    public CssUnitValueParser()
        : this(false)
    {
    }

    public CssUnitValueParser(Boolean strict)
    {
        m_strict = strict;
    }

    #region Vars

    /// <summary>
    /// Shared by all instances and built on the first read of NumberRegex.
    /// </summary>
    static Regex numberRegex;
    /// <summary>
    /// When true, a term whose token type maps to no unit yields a unitless Number length instead
    /// of failing.
    /// </summary>
    Boolean m_strict;

    #endregion
    #region Properties

    static Regex NumberRegex
    {
        get
        {
            if (numberRegex == null)
            {
                numberRegex = CssRegexFactory.Create(TokenType.Number, CssRegexFactory.Position.ExactlyStarts);
            }

            return numberRegex;
        }
    }

    #endregion

    #region ICssProduction Members

    public override bool TryParse(CssTerm source, out CssLength unit)
    {
        // The match supplies only the numeric part parsed below; the unit comes from the token
        // type, not from the text.
        var m = NumberRegex.Match(source.Value);
        unit = null;

        if (m.Success)
        {
            var num = float.Parse(m.Value, CssLength.NumberFormat);
            var type = source.Type;

            switch (type)
            {
                case TokenType.ValuePx:
                    unit = new CssLength(num, CssUnitType.Px);
                    break;

                case TokenType.ValueS:
                    unit = new CssLength(num, CssUnitType.S);
                    break;

                case TokenType.ValueCm:
                    unit = new CssLength(num, CssUnitType.Cm);
                    break;

                case TokenType.ValueMm:
                    unit = new CssLength(num, CssUnitType.Mm);
                    break;

                case TokenType.ValueIn:
                    unit = new CssLength(num, CssUnitType.In);
                    break;

                case TokenType.ValueHz:
                    unit = new CssLength(num, CssUnitType.Hz);
                    break;

                case TokenType.ValueKhz:
                    unit = new CssLength(num, CssUnitType.Khz);
                    break;

                case TokenType.ValuePt:
                    unit = new CssLength(num, CssUnitType.Pt);
                    break;

                case TokenType.ValuePc:
                    unit = new CssLength(num, CssUnitType.Pc);
                    break;

                case TokenType.ValueDpi:
                    unit = new CssLength(num, CssUnitType.Dpi);
                    break;

                case TokenType.ValueDpcm:
                    unit = new CssLength(num, CssUnitType.Dpcm);
                    break;

                case TokenType.ValueEms:
                    unit = new CssLength(num, CssUnitType.Ems);
                    break;

                case TokenType.ValueExs:
                    unit = new CssLength(num, CssUnitType.Exs);
                    break;

                case TokenType.ValueDppx:
                    unit = new CssLength(num, CssUnitType.Dppx);
                    break;

                case TokenType.ValueMs:
                    unit = new CssLength(num, CssUnitType.Ms);
                    break;

                // Angle and generic dimension types leave unit null, so in non-strict mode a term
                // such as 45deg makes the call return false.
                case TokenType.ValueGrad:
                case TokenType.ValueRad:
                case TokenType.ValueDeg:
                case TokenType.ValueDimension:
                    break;

                case TokenType.ValuePercent:
                    unit = new CssLength(num, CssUnitType.Percent);
                    break;
            }

            // This runs before the zero handling below, so in strict mode a bare 12 stays a
            // unitless Number 12 instead of becoming 12px.
            if (m_strict && unit == null)
            {
                unit = new CssLength(num, CssUnitType.Number);
                return true;
            }

            // In non-strict mode a Number token 12 becomes 12px and a Number token 0 becomes a
            // unitless 0, and a mapped length whose Value is zero is likewise replaced by a
            // unitless 0.
            if (type == TokenType.Number || (unit != null && unit.Value == 0.0f))
            {
                if (num != 0.0f)
                {
                    unit = new CssLength(num, CssUnitType.Px);
                }
                else
                {
                    unit = new CssLength(0.0f, CssUnitType.Number);
                }
            }

            return unit != null;
        }

        return false;
    }

    /// <summary>
    /// Gives the same result as TryParse, but a term that fails throws CssParseException carrying
    /// that term.
    /// </summary>
    public override CssLength Parse(CssTerm source)
    {
        CssLength unit;

        if (!TryParse(source, out unit))
        {
            throw new CssParseException(source);
        }

        return unit;
    }

    #endregion
}
