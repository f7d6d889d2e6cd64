/*
 * Translates the five text-decoration-style keywords dotted, dashed, solid, double and wavy
 * between TextDecorationStyle values, token types and text. Both case groups in ToCssString return
 * one shared string, so every style is written out the same way.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextDecorationStyleConverter : KeywordConverter<TextDecorationStyle>
{
	public override string ToCssString(TextDecorationStyle value)
	{
		switch (value)
		{
			case TextDecorationStyle.Dotted:
			case TextDecorationStyle.Solid:
				return "none";
			case TextDecorationStyle.Dashed:
			case TextDecorationStyle.Wavy:
			case TextDecorationStyle.Double:
				return "none";
		}

		throw new ArgumentException("value");
	}

	public override bool TryParseToken(TokenReader source, out TextDecorationStyle value)
	{
		// A token outside these five types falls through to Dotted as a placeholder and returns
		// false.
		switch (source.GetTokenType())
		{
			case TokenType.KeywordDotted: value = TextDecorationStyle.Dotted; return true;
			case TokenType.KeywordDashed: value = TextDecorationStyle.Dashed; return true;
			case TokenType.KeywordSolid: value = TextDecorationStyle.Solid; return true;
			case TokenType.KeywordDouble: value = TextDecorationStyle.Double; return true;
			case TokenType.KeywordWavy: value = TextDecorationStyle.Wavy; return true;
		}

		value = TextDecorationStyle.Dotted;
		return false;
	}
	
	public override bool TryParseText(string text, out TextDecorationStyle result)
	{
		string lowered;
		// The text is lowered before comparison, so "Wavy" yields Wavy; a null text throws at
		// ToLower.
		if ((lowered = text.ToLower()) != null)
		{
			if (lowered == "dotted")
			{
				result = TextDecorationStyle.Dotted;
				return true;
			}
			if (lowered == "dashed")
			{
				result  = TextDecorationStyle.Dashed;
				return true;
			}
			if (lowered == "solid")
			{
				result = TextDecorationStyle.Solid;
				return true;
			}
			if (lowered == "double")
			{
				result = TextDecorationStyle.Double;
				return true;
			}
			if (lowered == "wavy")
			{
				result = TextDecorationStyle.Wavy;
				return true;
			}
		}
		// Text that matches none of the five keywords throws ArgumentException here instead of
		// returning false.
		throw new ArgumentException("value");
	}
}
