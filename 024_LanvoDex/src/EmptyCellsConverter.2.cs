/*
 * Translates the empty-cells setting, Show or Hide, between the EmptyCells enum, a string and a
 * CSS token. Output and accepted strings come from PdfNamedAction.b; unknown text and unknown enum
 * values throw, while an unmatched token returns false.
 */
#region Using directives
using  System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

internal class EmptyCellsConverter : CssValueConverter<EmptyCells>
{
    #region Methods
    public override String ConvertToString(EmptyCells value)
    {
        switch (value)
        {
            // Any value outside Show and Hide, such as an integer cast to the enum, reaches the
            // throw after the switch.
            case EmptyCells.Show:
                return PdfNamedAction.b("", 13);

            case EmptyCells.Hide:
                return PdfNamedAction.b("", 13);
        }

        throw new ArgumentException(PdfNamedAction.b("", 13));
    }

    public override Boolean ConvertToValue(String value, out EmptyCells converted)
    {
        // Input is lowercased so matching ignores case; Hide is tested before Show and the first
        // equal comparison wins.
        String lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("", 10))
        {
            converted = EmptyCells.Hide;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 10))
        {
            converted = EmptyCells.Show;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 10));
    }

    public override Boolean ConvertToValue(CssTokenReader token, out EmptyCells converted)
    {
        switch (token.zcw())
        {
            case TokenType.KeywordHide:
                converted = EmptyCells.Hide;
                return true;

            case TokenType.KeywordShow:
                converted = EmptyCells.Show;
                return true;
        }

        // Show is written only to satisfy the out parameter when the token kind is not show or
        // hide.
        converted = EmptyCells.Show;
        return false;
    }
    #endregion
}
