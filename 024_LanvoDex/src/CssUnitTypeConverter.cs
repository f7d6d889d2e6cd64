/// <summary>
/// Converts between the CssUnitType enumeration and its text and token forms through three
/// overrides of the same base-class member. The first override maps a unit value to a fixed string,
/// and it throws for a value outside the twenty it lists. The second reads a TokenType from the
/// tokenizer and maps each unit-bearing token type to the matching unit. The third maps raw text to
/// a unit through a dictionary kept in the static field cll.ᦛ, which it builds on its first call
/// and then reuses on every later call. The token path reports an unknown unit by returning false,
/// while the text path throws instead.
/// </summary>
internal class CssUnitTypeConverter : sprឿ<LanvoDex.General.Paper.Css.Model.CssUnitType> {
    public override string ᜀ(LanvoDex.General.Paper.Css.Model.CssUnitType unit) {
        switch (unit) {
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Number: return string.Empty;
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Ems: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Exs: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Px: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Cm: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Mm: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.In: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Pt: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Pc: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Deg: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Rad: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Grad: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Ms: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.S: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Hz: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Khz: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx: return "";
            case LanvoDex.General.Paper.Css.Model.CssUnitType.Percent: return "";
            // Any value outside the twenty cases above, such as an integer cast to the enum, ends
            // here rather than producing text, so callers must pass only declared members.
            default: throw new System.ArgumentException("");
        }
    }
    /// <summary>
    /// Only the TokenType returned by the tokenizer decides the result. The unit is never worked
    /// out from any text here.
    /// </summary>
    public override bool ᜀ(aoi tokenizer, out LanvoDex.General.Paper.Css.Model.CssUnitType result) {
        // The tokenizer is queried once, and every branch below depends on this single value.
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = tokenizer.ᜅ();
        switch (tokenType) {
            // For each of the nineteen unit token types, the matching CssUnitType is set and true
            // is returned. For example, ValuePx gives Px and true.
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Ems; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Exs; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Px; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Cm; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Mm; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.In; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Pt; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Pc; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Deg; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Rad; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Grad; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Ms; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.S; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueHz: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Hz; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueKhz: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Khz; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpi: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpcm: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDppx: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx; return true; }
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Percent; return true; }
            // A generic dimension token is treated the same as an unmatched token: result is
            // Number and false is returned. This overload therefore never returns true with
            // Number.
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDimension: { result = LanvoDex.General.Paper.Css.Model.CssUnitType.Number; return false; }
        }
        // This is the fallback for every token type not listed above. The out parameter must be
        // assigned before returning, so it is set to Number even though the false result tells
        // callers to ignore it.
        result = LanvoDex.General.Paper.Css.Model.CssUnitType.Number;
        return false;
    }
    /// <summary>
    /// Unlike the token overload, this one never returns false. It returns true whenever it
    /// returns, because every dictionary index maps to a case that returns true, and a failed
    /// lookup throws.
    /// </summary>
    public override bool ᜀ(string text, out LanvoDex.General.Paper.Css.Model.CssUnitType result) {
        // A null text throws here before the lookup starts. The lookup compares only the
        // lower-cased form, so differently cased input reaches the same entry as its lower-case
        // form.
        string lowered = text.ToLower();
        // The dictionary is built only when the static field is still null, so the first call pays
        // for construction and later calls reuse the same instance.
        if (cll.ᦛ == null) {
            // The capacity of 20 matches the twenty entries. Each entry maps a key to an index
            // from 0 to 19, and the switch below turns that index into a unit.
            System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(20) { 
                { "", 0 }, 
                { "", 1 }, 
                { "", 2 }, 
                { "", 3 }, 
                { "", 4 }, 
                { "", 5 }, 
                { "", 6 }, 
                { "", 7 }, 
                { "", 8 }, 
                { "", 9 }, 
                { "", 10 }, 
                { "", 11 }, 
                { "", 12 }, 
                { "", 13 }, 
                { "", 14 }, 
                { "", 15 }, 
                { "", 16 }, 
                { "", 17 }, 
                { "", 18 }, 
                { "", 19 }
             };
            // Storing the dictionary in the static field shares it across all calls and instances.
            // Later calls skip the block above.
            cll.ᦛ = lookup;
        }
        int index;
        // If the lowered text is not a key, control falls through the switch to the exception at
        // the end.
        if (cll.ᦛ.TryGetValue(lowered, out index)) {
            // The index order here differs from the first overload's case order. Index 0 is Ems
            // and index 19 is Number, so an entry's index is its position in the dictionary, not
            // in the enum.
            switch (index) {
                case 0: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Ems;
                    return true;
                }
                case 1: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Exs;
                    return true;
                }
                case 2: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Px;
                    return true;
                }
                case 3: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Cm;
                    return true;
                }
                case 4: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Mm;
                    return true;
                }
                case 5: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.In;
                    return true;
                }
                case 6: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Pt;
                    return true;
                }
                case 7: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Pc;
                    return true;
                }
                case 8: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Deg;
                    return true;
                }
                case 9: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Rad;
                    return true;
                }
                case 10: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Grad;
                    return true;
                }
                case 11: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Ms;
                    return true;
                }
                case 12: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.S;
                    return true;
                }
                case 13: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Hz;
                    return true;
                }
                case 14: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Khz;
                    return true;
                }
                case 15: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi;
                    return true;
                }
                case 16: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm;
                    return true;
                }
                case 17: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx;
                    return true;
                }
                case 18: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Percent;
                    return true;
                }
                // Index 19 is the only path in the class that returns Number with true, so text
                // can stand for a plain number while a token cannot.
                case 19: {
                    result = LanvoDex.General.Paper.Css.Model.CssUnitType.Number;
                    return true;
                }
            }
        }
        // This is reached only when the lowered text matches no dictionary key. Callers who need
        // to handle unknown units must catch this exception instead of testing the bool result.
        throw new System.ArgumentException("");
    }
}
