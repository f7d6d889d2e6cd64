/*
 * Converts SpeakHeader values to and from the keywords "once" and "always", either from a CSS
 * token reader or from a plain string.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Css.Parser;

internal class SpeakHeaderParser : EnumCodecBase<SpeakHeader>
{
	#region EnumCodecBase

	public override string Format(SpeakHeader value)
	{
		switch (value)
		{
			case SpeakHeader.Once:
				return "once";
			case SpeakHeader.Always:
				return "always";
		}
		throw new ArgumentException();
	}

	public override bool TryParse(CssTokenReader parser, out SpeakHeader value)
	{
		switch (parser.NextTokenType())
		{
			case TokenType.KeywordAlways:
				value = SpeakHeader.Always;
				return true;
			case TokenType.KeywordOnce:
				value = SpeakHeader.Once;
				return true;
		}
		// Any other token sets the out value to Once and returns false.
		value = SpeakHeader.Once;
		return false;
	}

	public override bool TryParse(string input, out SpeakHeader value)
	{
		// Matching ignores case. For example, "Always" gives Always.
		switch (input.ToLower())
		{
			case "once":
				value = SpeakHeader.Once;
				return true;
			case "always":
				value = SpeakHeader.Always;
				return true;
		}
		// An unknown string throws ArgumentException instead of returning false.
		throw new ArgumentException();
	}

	#endregion EnumCodecBase
}
