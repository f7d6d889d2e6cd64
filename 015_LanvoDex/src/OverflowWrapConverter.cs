/*
 * Translates OverflowWrap between enum values, keyword strings and token kinds through the
 * CssProperty overrides. ToKeyword and TryParseToken each handle the same two members, Normal and
 * BreakWord.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex;

internal class OverflowWrapConverter : CssProperty<OverflowWrap>
{
	public override string ToKeyword(OverflowWrap value)
	{
		// Normal and BreakWord each have a case; any other value throws ArgumentException.
		switch (value)
		{
			case OverflowWrap.Normal:
				return PdfNamedAction.b("檦檱槶費櫏櫡檾櫂檰檳", 12);
			case OverflowWrap.BreakWord:
				return PdfNamedAction.b("檢檳檪檶欖橯檶櫍檰檳", 12);
			default:
				throw new ArgumentException(PdfNamedAction.b("櫏檼檻檶櫎檵檚欒橯欉檻檼史檶欒橯檶櫍檰檳", 12));
		}
	}

	public override bool TryParseKeyword(string s, out OverflowWrap result)
	{
		string value = s.ToLower();
		if (value == PdfNamedAction.b("檦檱槶費櫏櫡檾櫂檰檳", 1))
		{
			result = OverflowWrap.Normal;
			return true;
		}
		if (value == PdfNamedAction.b("櫏檼檻檶櫎檵檚欒橯欉檻檼史檶欒橯檶櫍檰檳", 1))
		{
			result = OverflowWrap.BreakWord;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("櫏檼檻檶櫎檵檚欒橯欉檻檼史檶欒橯檶櫍檰檳", 1));
	}

	public override bool TryParseToken(TokenReader css, out OverflowWrap result)
	{           
        // The result depends only on css.Type. A token other than the normal or break-word keyword
        // kinds returns false, and Normal is left in result only because an out parameter must be
        // assigned.
        switch (css.Type)
        {
            case TokenType.KeywordNormal:                    
                result = OverflowWrap.Normal;
                return true;
            case TokenType.KeywordBreakWord:
                result = OverflowWrap.BreakWord;
                return true;
            default:
                break;
        }
        result = OverflowWrap.Normal;
        return false;
	}
}
