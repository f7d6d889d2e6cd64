/*
 * Converts RubyOverhang values to and from their four CSS keywords, either from the next token of
 * a CSS token reader or from a plain string.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Css.Parser;

internal class RubyOverhangParser : EnumCodecBase<RubyOverhang>
{
	#region EnumCodecBase

	public override string Format(RubyOverhang value)
	{
		switch (value)
		{
			case RubyOverhang.Start:
				return "start";
			case RubyOverhang.End:
				return "end";
			case RubyOverhang.None:
				return "none";
			case RubyOverhang.Auto:
				return "auto";
		}
		// Any value other than the four named members throws.
		throw new ArgumentException();
	}

	public override bool TryParse(CssTokenReader parser, out RubyOverhang value)
	{
		switch (parser.NextTokenType())
		{
			case TokenType.KeywordStart:
				value = RubyOverhang.Start;
				return true;
			case TokenType.KeywordEnd:
				value = RubyOverhang.End;
				return true;
			case TokenType.KeywordNone:
				value = RubyOverhang.None;
				return true;
			case TokenType.KeywordAuto:
				value = RubyOverhang.Auto;
				return true;
		}
		// An unmatched token sets the out value to Auto, because it must be assigned, and returns
		// false.
		value = RubyOverhang.Auto;
		return false;
	}

	public override bool TryParse(string input, out RubyOverhang value)
	{
		// The input is lower-cased first, so "AUTO" also parses as Auto. A null input throws
		// NullReferenceException here.
		switch (input.ToLower())
		{
			case "start":
				value = RubyOverhang.Start;
				return true;
			case "end":
				value = RubyOverhang.End;
				return true;
			case "auto":
				value = RubyOverhang.Auto;
				return true;
			case "none":
				value = RubyOverhang.None;
				return true;
		}
		// Unlike the token-reader overload, an unknown string throws instead of returning false.
		throw new ArgumentException();
	}

	#endregion EnumCodecBase
}
