/*
 * Converts RubyPosition values to CSS keyword text and back. It reads from a token kind with
 * TryReadToken, which returns false when nothing matches, or from raw text with TryParseKeyword,
 * which throws ArgumentException when nothing matches. ToCssKeyword throws for any value outside
 * the four named cases.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

		internal class RubyPositionConverter : KeywordConverter<RubyPosition>
		{
			public override string ToCssKeyword(RubyPosition value)
			{
				switch (value)
				{
				case RubyPosition.Before:
				case RubyPosition.After:
				case RubyPosition.InterCharacter:
				case RubyPosition.Inline:
					return "⏫╳●┠✅⎫┤⺎";
				default:
					throw new ArgumentException("⏫╳●┠✅⎫┤⺎");
				}
			}

			public override bool TryReadToken(TokenReader token, out RubyPosition value)
			{
				switch (token.Kind)
				{
				case TokenType.KeywordInterCharacter:
					value = RubyPosition.InterCharacter;
					return true;
				case TokenType.KeywordBefore:
					value = RubyPosition.Before;
					return true;
				// Case order does not matter in a C# switch: default runs only when no label
				// matches, so KeywordAfter and KeywordInline below it are still mapped.
				default:
					// Before is only a placeholder on failure, so callers must check the return
					// value.
					value = RubyPosition.Before;
					return false;
				case TokenType.KeywordAfter:
					value = RubyPosition.After;
					return true;
				case TokenType.KeywordInline:
					value = RubyPosition.Inline;
					return true;
				}
			}

			public override bool TryParseKeyword(string text, out RubyPosition value)
			{
				string key;
				// Text is lowercased, so matching ignores case. A null text fails here before any
				// match.
				if ((key = text.ToLower()) != null)
				{
					if (key == "θ")
					{
						value = RubyPosition.Before;
						return true;
					}
					if (key == "θ")
					{
						value = RubyPosition.After;
						return true;
					}
					if (key == "θ")
					{
						value = RubyPosition.InterCharacter;
						return true;
					}
					if (key == "θ")
					{
						value = RubyPosition.Inline;
						return true;
					}
				}
				throw new ArgumentException("θ");
			}
		}
