/// <summary>
/// Converts the TextAlign enumeration (Left, Right, Center, Justify) to and from text and CSS
/// tokens. Format returns text from PdfNamedAction.DecodeString for each member. The string
/// TryParse lower-cases its input and compares it against decoded texts, and the token TryParse
/// maps keyword token kinds.
/// </summary>
internal class TextAlignConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.TextAlign>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.TextAlign value)
	{
		int key = 4;
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.TextAlign.Left:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("萁뎃ꪅ䮇ᶉꖋ탍璏臑龓꫕ꢗ鞙᚛ᖝꎟ촡단寥搧硩㎫㌭景", key);
		case LanvoDex.General.Paper.Css.Model.TextAlign.Right:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("萁뎃ꪅ䮇ᶉꖋ탍璏臑龓꫕ꢗ鞙᚛ᖝꎟ촡단寥搧硩㎫㌭景", key);
		case LanvoDex.General.Paper.Css.Model.TextAlign.Center:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("萁뎃ꪅ䮇ᶉꖋ탍璏臑龓꫕ꢗ鞙᚛ᖝꎟ촡단寥搧硩㎫㌭景", key);
		case LanvoDex.General.Paper.Css.Model.TextAlign.Justify:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("萁뎃ꪅ䮇ᶉꖋ탍璏臑龓꫕ꢗ鞙᚛ᖝꎟ촡단寥搧硩㎫㌭景", key);
		}
		// Thrown for any value that is not one of the four named members.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("萁뎃ꪅ䮇ᶉꖋ탍璏臑龓꫕ꢗ鞙᚛ᖝꎟ촡단寥搧硩㎫㌭景", key));
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TextAlign result)
	{
		int key = 1;
		// Null input throws from ToLower. The four checks run in the order Center, Justify, Left,
		// Right, and the first equal text decides.
		string text = value.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("醠鎢郤䖦爨Qꆺ捼櫾ꭀ䰂槄篆齈䜊똌몎魐厒", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Center;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("醠鎢郤䖦爨Qꆺ捼櫾ꭀ䰂槄篆齈䜊똌몎魐厒", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Justify;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("醠鎢郤䖦爨Qꆺ捼櫾ꭀ䰂槄篆齈䜊똌몎魐厒", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Left;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("醠鎢郤䖦爨Qꆺ捼櫾ꭀ䰂槄篆齈䜊똌몎魐厒", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Right;
			return true;
		}
		// Text matching none of the four throws ArgumentException, so this overload never returns
		// false.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("醠鎢郤䖦爨Qꆺ捼櫾ꭀ䰂槄篆齈䜊똌몎魐厒", key));
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.TextAlign result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.Kind;
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Left;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Center;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Right;
			return true;
		}
		// KeywordJustify is checked after the switch, but as each kind appears once, the result is
		// the same as if it were a fifth case.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJustify)
		{
			result = LanvoDex.General.Paper.Css.Model.TextAlign.Justify;
			return true;
		}
		// Unknown kinds return false, with Left only as a placeholder out value.
		result = LanvoDex.General.Paper.Css.Model.TextAlign.Left;
		return false;
	}
}
