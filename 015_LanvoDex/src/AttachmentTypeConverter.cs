/*
 * Converts the attachment setting between the AttachmentType enum and its two keywords, "fixed"
 * and "scroll". Format turns a value into its lowercase keyword. One TryParse overload reads raw
 * text and throws on anything unknown. The other reads a parser token and reports a mismatch by
 * returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AttachmentTypeConverter : ValueParser2<AttachmentType>
{
	public override string Format(AttachmentType value)
	{
		switch (value)
		{
		case AttachmentType.Fixed:
			return "fixed";
		case AttachmentType.Scroll:
			return "scroll";
		default:
			throw new ArgumentException("Invalid Behavior enumeration value: ");
		}
	}

	/// <summary>
	/// The input is lowercased before comparison, so "FIXED" yields Fixed. An unmatched string
	/// throws ArgumentException instead of returning false.
	/// </summary>
	public override bool TryParse(string styleValue, out AttachmentType behavior)
	{
		string text = styleValue;
		string text2 = text.ToLower();
		if (text2 != null)
		{
			if (text2 == "scroll")
			{
				behavior = AttachmentType.Scroll;
				return true;
			}
			if (text2 == "fixed")
			{
				behavior = AttachmentType.Fixed;
				return true;
			}
		}
		throw new ArgumentException("Invalid value for 'behavior' css property: ");
	}

	/// <summary>
	/// For any token kind other than the two keywords, the out value is Scroll but the result is
	/// false, so callers must check the return value.
	/// </summary>
	public override bool TryParse(Token token, out AttachmentType behavior)
	{
		TokenType tokenType = token.Kind;
		if (tokenType != TokenType.KeywordFixed)
		{
			if (tokenType == TokenType.KeywordScroll)
			{
				behavior = AttachmentType.Scroll;
				return true;
			}
			behavior = AttachmentType.Scroll;
			return false;
		}
		else
		{
			behavior = AttachmentType.Fixed;
			return true;
		}
	}
}
