/*
 * Converts Orientation between its Portrait and Landscape members, keyword strings and token kinds
 * through the three CssProperty overrides. The methods keep no shared state.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex;

internal class OrientationConverter : CssProperty<Orientation>
{
	public override string ToKeyword(Orientation value)
	{
		// Only Portrait and Landscape produce text; any other value throws ArgumentException.
		switch (value)
		{
			case Orientation.Portrait:
				return PdfNamedAction.b("欄楿檻権檥櫂", 14);
			case Orientation.Landscape:
				return PdfNamedAction.b("橳偁泷偯派檯", 14);
			default:
				throw new ArgumentException(PdfNamedAction.b("欄橪橯櫀檽櫀橯檳欃橫檶橻檾橮橯", 14));
		}
	}

	public override bool TryParseKeyword(string s, out Orientation result)
	{   
        string value = s.ToLower();
        if (value == PdfNamedAction.b("欄楿檻権檥櫂", 12))
        {
            result = Orientation.Portrait;
            return true;
        }
        if (value == PdfNamedAction.b("橳偁泷偯派檯", 12))
        {
            result = Orientation.Landscape;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("欄橪橯櫀檽櫀橯檳欃橫檶橻檾橮橯", 12));
	}

	public override bool TryParseToken(TokenReader css, out Orientation result)
	{
        // Only the Portrait and Landscape keyword token kinds succeed; for any other token the
        // method returns false, and Portrait fills result only because an out parameter must be
        // assigned.
        switch (css.Type)
        {
            case TokenType.KeywordPortrait:
                result = Orientation.Portrait;
                return true;
            case TokenType.KeywordLandscape:
                result = Orientation.Landscape;
                return true;
            default:
                break;
        }            
        result = Orientation.Portrait;
        return false;
	}
}
