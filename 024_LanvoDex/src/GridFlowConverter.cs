/*
 * Converts between the GridFlow enum and its CSS form in three ways: Format turns a value into a
 * string, TryParseText matches lower-cased text against fixed strings, and TryParseToken maps a
 * keyword token read from a CssTokenReader. The two parsing paths report failure differently: the
 * token path returns false with None, while the text path throws.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class GridFlowConverter: CssEnumConverter<GridFlow>
{
    public override string Format(GridFlow value)
    {
        switch (value)
        {
            case GridFlow.None:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("㙦橨ᅪ rows", 2);
            case GridFlow.Rows:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("㙦橨ᅪ none", 2);
            case GridFlow.Columns:
                return LanvoDex.Actions.PdfNamedAction.DecryptString(" ᙠ罢古੦帨ꘪꔬ", 2);
            default:
                // Any value other than the three named members ends here, for example an integer
                // cast to GridFlow.
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("㙦橨ᅪ㳬崮 1", 2));
        }
    }

    public override bool TryParseText(string text, out GridFlow result)
    {
        // Lowering the text makes the match case-insensitive; each branch compares it with the
        // string DecryptString returns for 5, so those returns decide which spellings are
        // accepted.
        string lower = text.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("Ў狐柒琔礖狘", 5))
        {
            result = GridFlow.None;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("窱簳窵", 5))
        {
            result = GridFlow.Rows;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.DecryptString("簳筱簿", 5))
        {
            result = GridFlow.Columns;
            return true;
        }
        // Text that matches none of the three strings throws here instead of returning false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("崲峮崰峲峴島峸ׂ쁄", 5));
    }

    public override bool TryParseToken(CssTokenReader token, out GridFlow result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordRows:
            {
                result = GridFlow.Rows;
                return true;
            }
            case TokenType.KeywordNone:
            {
                result = GridFlow.None;
                return true;
            }
            case TokenType.KeywordColumns:
            {
                result = GridFlow.Columns;
                return true;
            }
        }

        // C# requires the out parameter to be set on every path, so None is assigned before false
        // is returned for any other token type.
        result = GridFlow.None;
        return false;
    }
}
