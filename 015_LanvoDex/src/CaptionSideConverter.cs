/*
 * Maps the table caption side between CSS tokens, text and keywords. Only two values are handled,
 * top and bottom, and ToKeyword produces the same strings that TryParse accepts.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CaptionSideConverter : PropertyValueConverter<CaptionSide>
{

    /// <summary>
    /// On any token other than top or bottom this returns false, leaving obj at Top.
    /// </summary>
    public override bool TryReadToken(TokenReader tokens, out CaptionSide obj)
    {
        switch (tokens.NextToken())
        {
            case TokenType.KeywordTop:
                obj = CaptionSide.Top;
                return true;

            case TokenType.KeywordBottom:
                obj = CaptionSide.Bottom;
                return true;

        }
        obj = CaptionSide.Top;
        return false;
    }



    /// <summary>
    /// ToLower makes matching case-insensitive, so "BOTTOM" yields Bottom. Any other string throws
    /// ArgumentException, and a null string fails at ToLower.
    /// </summary>
    public override bool TryParse(string strValue, out CaptionSide obj)
    {
        string str = null;
        str = strValue.ToLower();

        switch (str)
        {

            case "top":
                obj = CaptionSide.Top;
                return true;

            case "bottom":
                obj = CaptionSide.Bottom;
                return true;

        }
        throw new ArgumentException("strValue");
    }

    public override string ToKeyword(CaptionSide obj)
    {
        switch (obj)
        {
            case CaptionSide.Top:
                return "top";
            case CaptionSide.Bottom:
                return "bottom";
            default:
                break;
        }
        throw new ArgumentException("obj");
    }


}
