/*
 * Translates the empty-cells setting, show or hide, between CSS tokens, strings and keywords. The
 * strings TryParse accepts are the ones ToKeyword returns.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class EmptyCellsConverter : PropertyValueConverter<EmptyCells>
{

    /// <summary>
    /// Returns true only for the show or hide keyword token. Otherwise it returns false with obj at
    /// Show.
    /// </summary>
    public override bool TryReadToken(TokenReader tokens, out EmptyCells obj)
    {
        switch (tokens.NextToken())
        {
            case TokenType.KeywordShow:
                obj = EmptyCells.Show;
                return true;

            case TokenType.KeywordHide:
                obj = EmptyCells.Hide;
                return true;

        }
        obj = EmptyCells.Show;
        return false;
    }



    /// <summary>
    /// Compares the lowercased text, so "Hide" gives Hide. Unrecognised text throws
    /// ArgumentException.
    /// </summary>
    public override bool TryParse(string strValue, out EmptyCells obj)
    {
        string str = null;
        str = strValue.ToLower();

        switch (str)
        {
            case "show":
                obj = EmptyCells.Show;
                return true;

            case "hide":
                obj = EmptyCells.Hide;
                return true;

        }
        throw new ArgumentException("strValue");
    }

    /// <summary>
    /// An enum value other than Show or Hide, such as an out-of-range cast, throws
    /// ArgumentException.
    /// </summary>
    public override string ToKeyword(EmptyCells obj)
    {
        switch (obj)
        {
            case EmptyCells.Show:
                return "show";
            case EmptyCells.Hide:
                return "hide";
            default:
                break;
        }
        throw new ArgumentException("obj");
    }


}
