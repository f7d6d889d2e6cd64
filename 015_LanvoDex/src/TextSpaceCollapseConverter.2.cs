/*
 * Converts the text-space-collapse CSS value between enum, display text and parser input.
 * FormatValue maps the three values to localized resource text. TryParseKeyword and TryParseToken
 * both read input into the enum.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextSpaceCollapseConverter : ClassConverter<TextSpaceCollapse>
{
	public override string FormatValue(TextSpaceCollapse dataType)
	{
		switch (dataType)
		{
			case TextSpaceCollapse.Collapse:
				return StringResourceUtil.Find(StringResource.EffectsText, "Collapse");
			case TextSpaceCollapse.Preserve: 
				return StringResourceUtil.Find(StringResource.EffectsText, "Preserve");
			case TextSpaceCollapse.PreserveBreaks:
				return StringResourceUtil.Find(StringResource.EffectsText, "PreserveBreaks");
			default:
				throw new ArgumentException(StringResourceUtil.Find(StringResource.Exception, "EN_Converter1"));
		}
	}

	public override bool TryParseKeyword(string text, out TextSpaceCollapse value)
	{
		// Matching ignores case, so "Preserve-Breaks" gives PreserveBreaks; text that matches no
		// keyword throws, and null fails on ToLower.
		switch (text.ToLower())
		{
			case "collapse":
				value = TextSpaceCollapse.Collapse;
				return true;
			case "preserve":
				value = TextSpaceCollapse.Preserve;
				return true;
			case "preserve-breaks":
				value = TextSpaceCollapse.PreserveBreaks;
				return true;
			default:
				// This message is a literal string, while FormatValue takes its error text from
				// the resource table.
				throw new ArgumentException(",无法判断该属性是否有效。");
		}
	}

	public override bool TryParseToken(CssExpression expression, out TextSpaceCollapse value)
	{
		// An unrecognized token returns false with Collapse as the out value, so a caller must
		// check the result and not the value.
		switch (expression.TokenType)
		{
			case TokenType.KeywordCollapse:
				value = TextSpaceCollapse.Collapse;
				return true;
			case TokenType.KeywordPreserve:
				value = TextSpaceCollapse.Preserve;
				return true;
			case TokenType.KeywordPreserveBreaks:
				value = TextSpaceCollapse.PreserveBreaks;
				return true;
			default:
				value = TextSpaceCollapse.Collapse;
				return false;
		}
	}
}
