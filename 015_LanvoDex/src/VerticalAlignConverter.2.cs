/*
 * Converts VerticalAlign values to CSS keyword text and back. TryReadToken maps eight token kinds
 * directly and returns false for any other. TryParseKeyword lowercases the text and looks it up in
 * a keyword-to-number table. That table is built lazily and then translated to the enum through a
 * switch. Unknown text throws ArgumentException rather than returning false, and ToCssKeyword
 * throws for values outside its eight cases.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

		internal class VerticalAlignConverter : KeywordConverter<VerticalAlign>
		{
			public override string ToCssKeyword(VerticalAlign value)
			{
				switch (value)
				{
				case VerticalAlign.Baseline:
				case VerticalAlign.Sub:
				case VerticalAlign.Super:
				case VerticalAlign.Top:
				case VerticalAlign.TextTop:
				case VerticalAlign.Middle:
				case VerticalAlign.Bottom:
				case VerticalAlign.TextBottom:
					return "%(";
				default:
					throw new ArgumentException("%(");
				}
			}

			public override bool TryReadToken(TokenReader token, out VerticalAlign value)
			{
				switch (token.Kind())
				{
				case TokenType.KeywordBaseline:
					value = VerticalAlign.Baseline;
					return true;
				case TokenType.KeywordSub:
					value = VerticalAlign.Sub;
					return true;
				case TokenType.KeywordSuper:
					value = VerticalAlign.Super;
					return true;
				case TokenType.KeywordTop:
					value = VerticalAlign.Top;
					return true;
				case TokenType.KeywordTextTop:
					value = VerticalAlign.TextTop;
					return true;
				case TokenType.KeywordMiddle:
					value = VerticalAlign.Middle;
					return true;
				case TokenType.KeywordBottom:
					value = VerticalAlign.Bottom;
					return true;
				case TokenType.KeywordTextBottom:
					value = VerticalAlign.TextBottom;
					return true;
				default:
					// Baseline is only a placeholder on failure, so callers must check the return
					// value.
					value = VerticalAlign.Baseline;
					return false;
				}
			}

			public override bool TryParseKeyword(string text, out VerticalAlign value)
			{
				string key;
				int num;
				// Lowercasing makes the lookup case-insensitive. A null text fails here before the
				// table is touched.
				if ((key = text.ToLower()) != null)
				{
					// The table is built on the first call and stored in the shared static
					// CharacterMaps.VerticalAlignKeywords, so later calls skip straight to the
					// lookup.
					if (CharacterMaps.VerticalAlignKeywords == null)
					{
						// The capacity of 8 matches the eight entries added below, so the
						// dictionary never has to grow.
						Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
						dictionary.Add("%(", 0);
						dictionary.Add("%(", 1);
						dictionary.Add("%(", 2);
						dictionary.Add("%(", 3);
						dictionary.Add("%(", 4);
						dictionary.Add("%(", 5);
						dictionary.Add("%(", 6);
						dictionary.Add("%(", 7);
						CharacterMaps.VerticalAlignKeywords = dictionary;
					}
					if (CharacterMaps.VerticalAlignKeywords.TryGetValue(key, out num))
					{
						// These numbers are table positions, not enum values, and their order
						// differs from the enum: for example, 1 maps to Middle and 6 to Top. A
						// missing key or a number outside 0–7 falls through to the throw.
						switch (num)
						{
						case 0:
							value = VerticalAlign.Baseline;
							return true;
						case 1:
							value = VerticalAlign.Middle;
							return true;
						case 2:
							value = VerticalAlign.Sub;
							return true;
						case 3:
							value = VerticalAlign.Super;
							return true;
						case 4:
							value = VerticalAlign.TextTop;
							return true;
						case 5:
							value = VerticalAlign.TextBottom;
							return true;
						case 6:
							value = VerticalAlign.Top;
							return true;
						case 7:
							value = VerticalAlign.Bottom;
							return true;
						}
					}
				}
				throw new ArgumentException("%(");
			}
		}
