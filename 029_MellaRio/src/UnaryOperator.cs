/*
 * Registers the unary plus, minus and percent tokens. The static constructor stores them in
 * tokenTable and indexes them by symbol in tokenByName, and GetTokenByName maps a symbol to its
 * token code. Percent is the only entry with the extra true flag, which Evaluate uses to place the
 * operator after its operand.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;

[FormulaToken(FormulaToken.tUnaryPlus, "+")]
[FormulaToken(FormulaToken.tUnaryMinus, "-")]
[FormulaToken(FormulaToken.tPercent, "%", true)]
internal partial class UnaryOperator : FormulaOperatorPtg
{
    static UnaryOperator ()
    {
        FormulaTokenAttribute[] attributes = new FormulaTokenAttribute[]
        {
            new FormulaTokenAttribute(FormulaToken.tUnaryMinus, "-"),
            new FormulaTokenAttribute(FormulaToken.tUnaryPlus, "+"),
            new FormulaTokenAttribute(FormulaToken.tPercent, "%", true)
        };

        tokenByName = new Dictionary<string, FormulaTokenAttribute>(3);
        tokenTable = attributes;

        // Dictionary.Add throws on a repeated symbol, so every symbol in the table must be
        // distinct.
        for (int i = 0, len = tokenTable.Length; i < len; i++)
        {
            FormulaTokenAttribute attrib = tokenTable[i];
            tokenByName.Add(attrib.Symbol, attrib);
        }

    }

    public static FormulaToken GetTokenByName(string str)
    {
        if (str == null)
            throw new ArgumentNullException();

        if (str.Length == 0)
            throw new ArgumentException();

        // An unregistered symbol throws KeyNotFoundException from the indexer rather than
        // returning a default.
        FormulaTokenAttribute token = tokenByName[str];
        return token.Token;
    }
}
