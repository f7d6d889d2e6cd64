/*
 * Converts the speak-punctuation CSS value between enum, display text and parser input.
 * FormatValue looks up localized text for Code and None. The two parse methods differ on unknown
 * input.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakPunctuationConverter : ClassConverter<SpeakPunctuation>
{
	public override string FormatValue(SpeakPunctuation dataType)
	{
		switch (dataType)
		{
			case SpeakPunctuation.Code: 
				return StringResourceUtil.Find(StringResource.EffectsText, "Code");
			case SpeakPunctuation.None: 
				return StringResourceUtil.Find(StringResource.EffectsText, "None");
			default:
				throw new ArgumentException
					(StringResourceUtil.Find(StringResource.Exception, "EN_Converter1"));
		}
	}

	public override bool TryParseToken(CssExpression expression, out SpeakPunctuation value)
	{
		// An unrecognized token returns false, with Code placed in the out value.
		switch (expression.TokenType)
		{
			case TokenType.KeywordNone:
				value = SpeakPunctuation.None;
				return true;
			case TokenType.KeywordCode:
				value = SpeakPunctuation.Code;
				return true;
			default:
				value = SpeakPunctuation.Code;
				return false;
		}
	}

	public override bool TryParseKeyword(string text, out SpeakPunctuation value)
	{
		// Matching ignores case through ToLower, but unknown text throws instead of returning
		// false, and null text fails on ToLower.
		switch (text.ToLower())
		{
			case "code":
				value = SpeakPunctuation.Code;
				return true;
			case "none":
				value = SpeakPunctuation.None;
				return true;
			default:
				throw new ArgumentException(StringResourceUtil.Find(StringResource.Exception, "EN_Converter1"));
		}
	}
}
