/*
 * Translates PositionType between its enum form and CSS keyword text for Static, Relative,
 * Absolute and Fixed. The string TryParse lowercases its input and compares it against one keyword
 * per member in turn, and the token TryParse switches on the reader's token type.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

///<summary>
///The Position attribute has the following possible values:
///<list type="bullet">
///<listheader>Absolute positioning</listheader>
///<item>absolute</item>
///<item>fixed</item>
///<listheader>Relative positioning</listheader><item>static</item>
///<item>relative</item>
///</list>
///See <see href="http://www.w3.org/TR/CSS21/visuren.html#position-props">9.3.1 Choosing a positioning scheme: 'position' property</see> for more details.
///</summary>
internal class PositionKeywordConverter : CssValueConverter<PositionType>
{
    public override string ToCssKeyword( PositionType value )
    {
        // Each of the four members has its own case, and any other value, such as a cast integer,
        // throws.
        switch( value )
        {
            case PositionType.Static:
                return "";
            case PositionType.Relative:
                return "";
            case PositionType.Absolute:
                return "";
            case PositionType.Fixed:
                return "";
            default:
                throw new System.ArgumentException( "" );
        }
    }

    public override bool TryParse( string cssstr, out PositionType result )
    {
        // Lowercasing makes the match case-insensitive. A null cssstr fails here with
        // NullReferenceException, and the first equal check wins.
        string keyword = cssstr.ToLower();
        if( keyword == "" )
        {
            result = PositionType.Absolute;
            return true;
        }
        if( keyword == "" )
        {
            result = PositionType.Fixed;
            return true;
        }
        if( keyword == "" )
        {
            result = PositionType.Relative;
            return true;
        }
        if( keyword == "" )
        {
            result = PositionType.Static;
            return true;
        }
        // Reached only when no check matched, so this overload never returns false.
        throw new System.ArgumentException( "" );
    }

    public override bool TryParse( CssTokenReader tok, out PositionType result )
    {
        switch( tok.GetTokenType() )
        {
            case TokenType.KeywordStatic:
                result = PositionType.Static;
                return true;
            case TokenType.KeywordRelative:
                result = PositionType.Relative;
                return true;
            case TokenType.KeywordAbsolute:
                result = PositionType.Absolute;
                return true;
            case TokenType.KeywordFixed:
                result = PositionType.Fixed;
                return true;
            // Static is assigned only to satisfy the out parameter, and the false return marks the
            // failure.
            default:
                result = PositionType.Static;
                return false;
        }
    }
}
