/*
 * Converts between CssUnitType values and the text and token forms the CSS parser uses. Format
 * turns a unit into its text, TryParse(Token) maps a tokenizer kind straight to a unit, and
 * TryParse(string) lowercases the text and looks it up in a name table held in SymbolTables. That
 * table is built on the first string parse and reused by every later call. Its integer values are
 * positions that a switch turns back into units. Token parsing reports an unknown kind by
 * returning false with Number as the fallback, while string parsing throws.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class CssUnitTypeConverter : ValueParser2<CssUnitType>
{
    /// <summary>
    /// Each listed unit maps to one fixed string. Number alone returns string.Empty directly
    /// instead of calling the lookup that the other units use.
    /// </summary>
    public override string Format(CssUnitType value)
    {
        switch (value)
        {
            case CssUnitType.Number:
                return string.Empty;
            case CssUnitType.Percent:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Ems:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Exs:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Px:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Cm:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Mm:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.In:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Pt:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Pc:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Deg:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Rad:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Grad:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Ms:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.S:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Hz:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Khz:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Dpi:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Dpcm:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            case CssUnitType.Dppx:
                return LanvoDex.Actions.PdfNamedAction.b("", 4);
            // Any value not named in the cases above, such as an arbitrary integer cast to
            // CssUnitType, ends here and throws ArgumentException rather than returning a default.
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// Only token.Kind is read, never the token's text, so the unit comes entirely from how the
    /// tokenizer classified the value. Each unit-bearing kind maps one-to-one onto a unit.
    /// </summary>
    public override bool TryParse(Token token, out CssUnitType result)
    {
        switch (token.Kind)
        {
            case TokenType.ValueEms:
                result = CssUnitType.Ems;
                return true;
            case TokenType.ValueExs:
                result = CssUnitType.Exs;
                return true;
            case TokenType.ValuePx:
                result = CssUnitType.Px;
                return true;
            case TokenType.ValueCm:
                result = CssUnitType.Cm;
                return true;
            case TokenType.ValueMm:
                result = CssUnitType.Mm;
                return true;
            case TokenType.ValueIn:
                result = CssUnitType.In;
                return true;
            case TokenType.ValuePt:
                result = CssUnitType.Pt;
                return true;
            case TokenType.ValuePc:
                result = CssUnitType.Pc;
                return true;
            case TokenType.ValueDeg:
                result = CssUnitType.Deg;
                return true;
            case TokenType.ValueRad:
                result = CssUnitType.Rad;
                return true;
            case TokenType.ValueGrad:
                result = CssUnitType.Grad;
                return true;
            case TokenType.ValueMs:
                result = CssUnitType.Ms;
                return true;
            case TokenType.ValueS:
                result = CssUnitType.S;
                return true;
            case TokenType.ValueHz:
                result = CssUnitType.Hz;
                return true;
            case TokenType.ValueKhz:
                result = CssUnitType.Khz;
                return true;
            // A generic dimension token sets Number but returns false, which is the same outcome
            // as the default branch for any unlisted kind.
            case TokenType.ValueDimension:
                result = CssUnitType.Number;
                return false;
            // Percent is handled here as a unit like the others, so a percentage token succeeds
            // and yields Percent.
            case TokenType.ValuePercent:
                result = CssUnitType.Percent;
                return true;
            case TokenType.ValueDpi:
                result = CssUnitType.Dpi;
                return true;
            case TokenType.ValueDpcm:
                result = CssUnitType.Dpcm;
                return true;
            case TokenType.ValueDppx:
                result = CssUnitType.Dppx;
                return true;
            // Number is only a placeholder so that the out parameter is assigned. The false return
            // is what signals that no unit matched.
            default:
                result = CssUnitType.Number;
                return false;
        }
    }

    /// <summary>
    /// The text is lowercased before lookup, so matching ignores case. A null text throws
    /// NullReferenceException at ToLower, before the table is touched.
    /// </summary>
    public override bool TryParse(string text, out CssUnitType result)
    {
        string key = text.ToLower();
        // The table lives in shared static state and is created only when it is still null, so the
        // first call pays the build cost and later calls reuse it.
        if (SymbolTables.NameIndex88 == null)
        {
            // The capacity of 20 equals the entry count. The values are switch positions, not enum
            // values, so each number must agree with its case below. The collection initializer
            // calls Add, which throws ArgumentException if two keys are equal.
            SymbolTables.NameIndex88 = new Dictionary<string, int>(20)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 15 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 16 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 17 },
                { LanvoDex.Actions.PdfNamedAction.b("", 10), 18 },
                { "", 19 }
            };
        }
        int num;
        // Only a key found in the table reaches the switch; a missing key falls through to the
        // throw at the end.
        if (SymbolTables.NameIndex88.TryGetValue(key, out num))
        {
            // Positions 0 to 17 follow the same unit order as the token overload, 18 is Percent
            // and 19 is Number. For example, a key stored with 5 returns In.
            switch (num)
            {
                case 0:
                    result = CssUnitType.Ems;
                    return true;
                case 1:
                    result = CssUnitType.Exs;
                    return true;
                case 2:
                    result = CssUnitType.Px;
                    return true;
                case 3:
                    result = CssUnitType.Cm;
                    return true;
                case 4:
                    result = CssUnitType.Mm;
                    return true;
                case 5:
                    result = CssUnitType.In;
                    return true;
                case 6:
                    result = CssUnitType.Pt;
                    return true;
                case 7:
                    result = CssUnitType.Pc;
                    return true;
                case 8:
                    result = CssUnitType.Deg;
                    return true;
                case 9:
                    result = CssUnitType.Rad;
                    return true;
                case 10:
                    result = CssUnitType.Grad;
                    return true;
                case 11:
                    result = CssUnitType.Ms;
                    return true;
                case 12:
                    result = CssUnitType.S;
                    return true;
                case 13:
                    result = CssUnitType.Hz;
                    return true;
                case 14:
                    result = CssUnitType.Khz;
                    return true;
                case 15:
                    result = CssUnitType.Dpi;
                    return true;
                case 16:
                    result = CssUnitType.Dpcm;
                    return true;
                case 17:
                    result = CssUnitType.Dppx;
                    return true;
                case 18:
                    result = CssUnitType.Percent;
                    return true;
                // Index 19 is the only entry whose key is a literal rather than a lookup call, and
                // it reports success with Number.
                case 19:
                    result = CssUnitType.Number;
                    return true;
            }
        }
        // Unlike the token overload, text that is not in the table throws instead of returning
        // false, so callers must be ready to catch the exception.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }
}
