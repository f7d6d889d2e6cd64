/*
 * Converts the line-stacking ruby setting between its two enum values and the CSS keywords
 * "exclude-ruby" and "include-ruby", from either a tokenizer keyword or raw text. Token reading
 * reports an unknown token through its return value. Text parsing and serialization throw
 * ArgumentException for anything else.
 */
using LanvoDex.General.Paper.Css.Parser;
using System;

namespace LanvoDex.General.Paper.Css.Model
{
	internal class LineStackingRubyConverter : CssValueConverter<LineStackingRuby>
	{
		public override bool TryParseToken(CssTokenReader reader, out LineStackingRuby result)
		{
			// Only the current token's type is checked. Any other token returns false, with
			// ExcludeRuby assigned just to satisfy the out parameter.
			TokenType type = reader.GetTokenType();
			if (type == TokenType.KeywordExcludeRuby)
			{
				result = LineStackingRuby.ExcludeRuby;
				return true;
			}
			if (type == TokenType.KeywordIncludeRuby)
			{
				result = LineStackingRuby.IncludeRuby;
				return true;
			}
			result = LineStackingRuby.ExcludeRuby;
			return false;
		}

		public override bool TryParse(string input, out LineStackingRuby result)
		{
			// Lowercasing makes the match case-insensitive, so "Include-Ruby" parses as
			// IncludeRuby.
			string text = input.ToLower();
			if (text == "exclude-ruby")
			{
				result = LineStackingRuby.ExcludeRuby;
				return true;
			}
			if (text == "include-ruby")
			{
				result = LineStackingRuby.IncludeRuby;
				return true;
			}
			throw new ArgumentException("Provided string is not a valid LineStackingRuby.");
		}

		public override string Serialize(LineStackingRuby value)
		{
			LineStackingRuby lineStackingRuby = value;
			if (lineStackingRuby != LineStackingRuby.ExcludeRuby)
			{
				if (lineStackingRuby == LineStackingRuby.IncludeRuby)
				{
					return "include-ruby";
				}
				throw new ArgumentException("LineStackingRuby is invalid.");
			}
			return "exclude-ruby";
		}
	}
}
