/*
 * Exposes the parser's token list and the tokenizer's number format; Ptgs hands out the live list,
 * which the next ParseFormula call clears and refills.
 */
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class FormulaParser
{
    /// <summary>
    /// Gets the parsed tokens.
    /// </summary>
    public List<Ptg> Ptgs
    {
        get
        {
            return tokens;
        }
    }

    public NumberFormatInfo NumberFormat
    {
        get
        {
            return tokenizer.NumberFormat;
        }
        set
        {
            tokenizer.NumberFormat = value;
        }
    }
}
