/*
 * Converts TextWrap values between the enum and CSS text. ToCssString returns a PdfNamedAction.b
 * string for Normal, None or Avoid. TryParseString lowercases and compares its input, and
 * TryParseToken reads the reader's current keyword type. The methods are stateless and
 * independent.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

internal class TextWrapConverter : EnumValueConverter<TextWrap>
{
	public override string ToCssString(TextWrap val)
	{
		switch (val)
		{
			case TextWrap.Normal:
				return PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10);
			case TextWrap.None:
				return PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10);
			case TextWrap.Avoid:
				return PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10);
			default:
				throw new ArgumentException(PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10));
		}
	}

	/// <summary>
	/// Lowercasing happens in the first comparison and feeds the later ones, so it must stay first.
	/// A null val throws NullReferenceException, and text matching none of the three throws
	/// ArgumentException.
	/// </summary>
	public override bool TryParseString(string val, out TextWrap result)
	{
		string text;
		if (PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10) == (text = val.ToLower()))
		{
			result = TextWrap.Normal;
			return true;
		}
		if (PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10) == text)
		{
			result = TextWrap.None;
			return true;
		}
		if (PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10) == text)
		{
			result = TextWrap.Avoid;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("軧궩젨驪ᓬ⸮㉰┲", 10));
	}

	/// <summary>
	/// Leaves the reader where it is. For any other token type it returns false and sets result to
	/// Normal.
	/// </summary>
	public override bool TryParseToken(TokenReader list, out TextWrap result)
	{
		TokenType tokenType = list.CurrentType();
		switch (tokenType)
		{
		case TokenType.KeywordNone:
			result = TextWrap.None;
			return true;
		case TokenType.KeywordNormal:
			result = TextWrap.Normal;
			return true;
		case TokenType.KeywordAvoid:
			result = TextWrap.Avoid;
			return true;
		default:
			result = TextWrap.Normal;
			return false;
		}
	}
}
