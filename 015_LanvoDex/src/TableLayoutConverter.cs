/*
 * Maps the table layout enum, Fixed or Auto, to and from CSS keywords, accepting either raw text
 * or a lexer token.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class TableLayoutConverter : AbstractConverter<TableLayout>
{
    public override string ToKeyword(TableLayout value)
    {
        switch (value)
        {
            case TableLayout.Fixed:
                return "fixed";
            case TableLayout.Auto:
                return "auto";
            default:
                // Covers any value other than the two members, for example an arbitrary integer
                // cast to TableLayout.
                throw new ArgumentException("Unknown table layout");
        }
    }

    public override bool TryParseKeyword(string value, out TableLayout result)
    {
        // Lowercasing makes "AUTO" parse as Auto; any other text throws, so returning true is the
        // only outcome that is not an exception.
        switch(value.ToLower())
        {
            case "fixed":
                result = TableLayout.Fixed;
                return true;
            case "auto":
                result = TableLayout.Auto;
                return true;
            default:
                throw new ArgumentException("Unknown table layout");
        }
    }

    public override bool TryReadToken(TokenReader lexer, out TableLayout result)
    {
        TokenType token = lexer.GetNextToken();
        
        switch (token)
        {
            case TokenType.KeywordFixed:
                result = TableLayout.Fixed;
                return true;
            case TokenType.KeywordAuto:
                result = TableLayout.Auto;
                return true;
            default:
                // Fixed is only the assigned fallback for the out parameter; the false return
                // marks the failure.
                result = TableLayout.Fixed;
                return false;
        }
    }
}
