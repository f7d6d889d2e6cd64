/*
 * Converts BorderCollapse values between the enum, text and the current token of a TokenReader.
 * The enum-to-text and text-to-enum methods get their keyword and error strings from
 * PdfNamedAction.DecryptString, where each pair of numeric arguments selects one string. The token
 * method matches on token types alone and uses no strings.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.Actions;
using System;

internal class BorderCollapseConverter : ValueFactory<BorderCollapse>
{
    public override string TryParse(BorderCollapse item)
    {
        int num2 = 0x12;
        switch (item)
        {
            case BorderCollapse.Collapse:
                return PdfNamedAction.DecryptString(0x55adf61, num2);

            case BorderCollapse.Separate:
                return PdfNamedAction.DecryptString(0x55adf6a, num2);
        }
        throw new ArgumentException(PdfNamedAction.DecryptString(0x55adf83, num2));
    }

    public override bool TryParse(string item, out BorderCollapse result)
    {
        // The input is lower-cased before the comparisons, so matching ignores letter case, and
        // text that matches neither keyword falls through to the ArgumentException below.
        if ((item = item.ToLower()) != null)
        {
            if (item == PdfNamedAction.DecryptString(0x55adefb, 10))
            {
                result = BorderCollapse.Collapse;
                return true;
            }
            if (item == PdfNamedAction.DecryptString(0x55aded0, 10))
            {
                result = BorderCollapse.Separate;
                return true;
            }
        }
        throw new ArgumentException(PdfNamedAction.DecryptString(0x55aded7, 10));
    }

    public override bool TryParse(TokenReader tokens, out BorderCollapse result)
    {
        switch (tokens.GetCurrentTokenType())
        {
            case TokenType.KeywordCollapse:
                result = BorderCollapse.Collapse;
                return true;

            case TokenType.KeywordSeparate:
                result = BorderCollapse.Separate;
                return true;
        }
        // Collapse here only fills the out parameter, so callers must rely on the false return to
        // know that no keyword token matched.
        result = BorderCollapse.Collapse;
        return false;
    }
}
