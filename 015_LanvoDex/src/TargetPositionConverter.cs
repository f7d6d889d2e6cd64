/*
 * Converts TargetPosition values to CSS keyword text and back, from either a token kind or raw
 * text. TryReadToken maps four token kinds and returns false for others. TryParseKeyword compares
 * the lowercased text against four literals in order and throws ArgumentException when none
 * matches. ToCssKeyword throws for a value outside its cases.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

		internal class TargetPositionConverter : KeywordConverter<TargetPosition>
		{
			public override string ToCssKeyword(TargetPosition value)
			{
				switch (value)
				{
				// Above and Behind share one return statement.
				case TargetPosition.Above:
				case TargetPosition.Behind:
					return "ⅹΊ";
				case TargetPosition.Front:
					return "ⅹΊ";
				case TargetPosition.Back:
					return "ⅹΊ";
				default:
					throw new ArgumentException("ⅹΊ");
				}
			}

			public override bool TryReadToken(TokenReader token, out TargetPosition value)
			{
				switch (token.Kind)
				{
				case TokenType.KeywordBehind:
					value = TargetPosition.Behind;
					return true;
				case TokenType.KeywordFront:
					value = TargetPosition.Front;
					return true;
				case TokenType.KeywordBack:
					value = TargetPosition.Back;
					return true;
				case TokenType.KeywordAbove:
					value = TargetPosition.Above;
					return true;
				default:
					// Above is only a placeholder on failure, so callers must check the return
					// value.
					value = TargetPosition.Above;
					return false;
				}
			}

			public override bool TryParseKeyword(string text, out TargetPosition value)
			{
				string key;
				// Lowercasing makes the comparisons case-insensitive, and the first matching
				// literal wins.
				if ((key = text.ToLower()) != null)
				{
					if (key == "ⅹΊ")
					{
						value = TargetPosition.Above;
						return true;
					}
					if (key == "ⅹΊ")
					{
						value = TargetPosition.Behind;
						return true;
					}
					if (key == "ⅹΊ")
					{
						value = TargetPosition.Front;
						return true;
					}
					if (key == "ⅹΊ")
					{
						value = TargetPosition.Back;
						return true;
					}
				}
				throw new ArgumentException("ⅹΊ");
			}
		}
