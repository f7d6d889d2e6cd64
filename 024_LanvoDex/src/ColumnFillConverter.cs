/*
 * Converts the column fill setting between its two enum values, Balance and Auto, and three forms:
 * a token type from a TokenReader, free text, and the lower-case keyword written back by Format.
 * All three members share one mapping, so Format output parses back to the same value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnFillConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.ColumnFill>
{
    public override bool TryReadToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.ColumnFill A_1)
    {
        TokenType type = A_0.ReadTokenType();
        switch (type)
        {
            case TokenType.KeywordBalance:
            {
                A_1 = ColumnFill.Balance;
                return true;
            }
            case TokenType.KeywordAuto:
            {
                A_1 = ColumnFill.Auto;
                return true;
            }
        }

        // The out value must be assigned on every path, so it is set to Balance even when false is
        // returned; callers must check the result before using it.
        A_1 = ColumnFill.Balance;
        return false;
    }

    public override bool TryParseText(String A_0, out LanvoDex.General.Paper.Css.Model.ColumnFill A_1)
    {
        // Matching is case-insensitive through lowercasing, so "AUTO" becomes "auto" and yields
        // Auto.
        switch (A_0.ToLower())
        {
            case "balance":
            {
                A_1 = ColumnFill.Balance;
                return true;
            }
            case "auto":
            {
                A_1 = ColumnFill.Auto;
                return true;
            }
        }

        // Unknown text throws instead of returning false, so this method either returns true or
        // throws.
        throw new ArgumentException("");
    }

    public override string Format(LanvoDex.General.Paper.Css.Model.ColumnFill A_0)
    {
        switch (A_0)
        {
            case ColumnFill.Balance:
            {
                return "balance";
            }
            case ColumnFill.Auto:
            {
                return "auto";
            }
        }

        throw new ArgumentException("");
    }
}
