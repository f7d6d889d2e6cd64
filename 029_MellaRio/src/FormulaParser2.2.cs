/*
 * Turns a spreadsheet-style number format string into a list of ItemGroup tokens, each with a kind
 * and a list of two-element string pairs. ParseExpression walks the format one character at a
 * time. The static scan helpers find where a quoted literal, placeholder run or repeated letter
 * ends, and the main loop resumes from that point. State starts at const_7 and moves to another
 * ErrorClass value as currency, percent, date, time or digit codes are seen. Several branches
 * change State only while it still holds const_7, so the first code of that kind wins.
 * InitializeFromCode and AddAddressRows fill the same Source, Position and Tokens fields without
 * parsing a format.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Shapes;

internal class FormulaParser2
{
	/// <summary>
	/// Caller-supplied text: the source passed to ParseExpression, or the decimal form of the code
	/// given to InitializeFromCode.
	/// </summary>
	internal string Source;

	internal bool HasOutput;

	/// <summary>
	/// AddAddressRows uses this as the leading digits of each row value.
	/// </summary>
	internal int Position;

	internal ErrorClass State;

	/// <summary>
	/// Only a bracketed single-letter H section adds to this list, and ParseExpression never clears
	/// it.
	/// </summary>
	internal ArrayList Items;

	internal ArrayList Tokens;

	/// <summary>
	/// One shared array instance is added to many tokens, so any change to its contents shows up in
	/// all of them.
	/// </summary>
	internal static string[] DefaultPair;

	internal bool IsBuilt;

	internal FormulaParser2()
	{
		State = ErrorClass.const_7;
		Tokens = new ArrayList();
		Items = new ArrayList();
	}

	/// <summary>
	/// Searches from the position after index for target, or for the character 32 below it (the
	/// ASCII uppercase of a lowercase target). Returns chars.Length when there is no match.
	/// </summary>
	internal static int IndexOfCharIgnoreCase(char[] chars, char target, int index)
	{
		char current = '\0';
		index++;
		while (index < chars.Length)
		{
			current = chars[index];
			if (current == target || current + 32 == target)
			{
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Returns the next index after index that holds target, or chars.Length if there is none.
	/// Callers compare the result with the length to detect a missing delimiter.
	/// </summary>
	internal static int IndexOfChar(char[] chars, char target, int index)
	{
		char current = '\0';
		index++;
		while (index < chars.Length)
		{
			current = chars[index];
			if (current == target)
			{
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Skips a run of target that starts after index and returns the first position past it. For
	/// "?/??" from the slash at 1, it returns 4.
	/// </summary>
	internal static int SkipPastChar(char[] chars, char target, int index)
	{
		char current = '\0';
		index++;
		while (index < chars.Length)
		{
			current = chars[index];
			if (current != target)
			{
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Returns the end of a case-insensitive run of target, with the character at index counted as
	/// the run's first letter, so end - index is the run length. For "yyyy" from 0, it returns 4.
	/// </summary>
	internal static int ScanToCharIgnoreCase(char[] chars, char target, int index)
	{
		char current = '\0';
		index++;
		while (index < chars.Length)
		{
			current = chars[index];
			if (current != target && current + 32 != target)
			{
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Counts # and 0 placeholders up to the first other character. A comma only sets hasThousands,
	/// and a '.' sets hasPoint and stops on the dot so the caller can handle the decimals next. The
	/// counters are added to, not reset.
	/// </summary>
	internal static int ParseRangeToken(char[] chars, int index, ref bool hasThousands, ref bool hasPoint, ref int zeroDigits, ref int totalDigits)
	{
		char current = '\0';
		while (index < chars.Length)
		{
			current = chars[index];
			switch (current)
			{
			case '#':
				totalDigits++;
				break;
			case ',':
				hasThousands = true;
				break;
			case '0':
				zeroDigits++;
				totalDigits++;
				break;
			case '.':
				hasPoint = true;
				return index;
			default:
				return index;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Counts placeholder digits after a decimal point and stops at the first other character. A 0
	/// clears optionalOnly.
	/// </summary>
	internal static int ParseNumberToken(char[] chars, int index, ref int digits, ref bool optionalOnly)
	{
		char current = '\0';
		while (index < chars.Length)
		{
			current = chars[index];
			if (current == '#')
			{
				digits++;
			}
			else if (current == '0')
			{
				digits++;
				optionalOnly = false;
			}
			else
			{
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Counts exponent digits. Plus and minus signs are stepped over without being counted.
	/// </summary>
	internal static int ParseSignedToken(char[] chars, int index, ref int digits)
	{
		char current = '\0';
		while (index < chars.Length)
		{
			current = chars[index];
			switch (current)
			{
			case '#':
			case '0':
				digits++;
				break;
			case '+':
			case '-':
				break;
			default:
				return index;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// Tokens is rebuilt on each call, but State and Items keep their earlier values. The token
	/// local always holds the most recently created token, which the '.', 'E', '_' and default
	/// branches extend.
	/// </summary>
	internal void ParseExpression(string source, int position, string format)
	{
		Tokens = new ArrayList();
		Source = source;
		Position = position;
		char[] chars = format.ToCharArray();
		ItemGroup token = null;
		// The integer-run counters are declared once, so several placeholder runs in one format
		// add to the same totals.
		int end = -1;
		string bracketText = null;
		int decimalDigits = 0;
		int zeroDigits = 0;
		int totalDigits = 0;
		bool hasThousands = false;
		bool optionalOnly = false;
		bool hasPoint = false;
		int index = 0;
		while (index < chars.Length)
		{
			char c = chars[index];
			switch (c)
			{
			case '"':
				// If the closing quote is missing, end is the string length and the literal runs
				// to the end of the format.
				end = IndexOfChar(chars, c, index);
				token = new ItemGroup(ShapeKind6.Kind0, format.Substring(index + 1, end - index - 1));
				Tokens.Add(token);
				index = end;
				break;
			case '#':
			case '0':
				hasPoint = false;
				if (State == ErrorClass.const_7)
				{
					State = ErrorClass.const_1;
				}
				end = ParseRangeToken(chars, index, ref hasThousands, ref hasPoint, ref zeroDigits, ref totalDigits);
				token = new ItemGroup(ShapeKind6.Kind4, null);
				Tokens.Add(token);
				token.Parts.Add(new string[2]
				{
					"",
					FormulaReferenceHelper.IntToString(zeroDigits)
				});
				if (hasThousands)
				{
					token.Parts.Add(new string[2]
					{
						"",
						""
					});
				}
				if (!hasPoint)
				{
					token.Parts.Insert(0, new string[2]
					{
						"",
						""
					});
				}
				// Setting index to end - 1 lets the loop increment land on the character that
				// stopped the scan, such as a '.', which is then parsed against this token.
				index = end - 1;
				break;
			case '$':
			case '\u20ac':
			case '\uffe1':
			case '\uffe5':
				token = new ItemGroup(ShapeKind6.Kind3, c.ToString());
				Tokens.Add(token);
				State = ErrorClass.const_0;
				break;
			case '%':
				State = ErrorClass.const_6;
				token = new ItemGroup(ShapeKind6.Kind0, "");
				Tokens.Add(token);
				break;
			// Only the asterisk itself is dropped; the character after it is handled on the next
			// pass.
			case '*':
				break;
			case '.':
				if (State == ErrorClass.const_7)
				{
					State = ErrorClass.const_1;
				}
				if (State == ErrorClass.const_2 || State == ErrorClass.const_3)
				{
					token = new ItemGroup(ShapeKind6.Kind0, "");
					Tokens.Add(token);
				}
				else
				{
					// Example: for "0.00", the integer token already exists, two decimal digits
					// are counted, and ["", "2"] is appended to it.
					end = ParseNumberToken(chars, index + 1, ref decimalDigits, ref optionalOnly);
					if (token == null)
					{
						token = new ItemGroup(ShapeKind6.Kind4, null);
						Tokens.Add(token);
						token.Parts.Add(new string[2]
						{
							"",
							""
						});
					}
					token.Parts.Add(new string[2]
					{
						"",
						FormulaReferenceHelper.IntToString(decimalDigits)
					});
					if (optionalOnly)
					{
						token.Parts.Add(new string[2]
						{
							"",
							""
						});
					}
					index = end - 1;
				}
				break;
			case '?':
				// Without a later slash, the '?' produces no token.
				end = IndexOfChar(chars, '/', index);
				if (end < chars.Length)
				{
					State = ErrorClass.const_1;
					token = new ItemGroup(ShapeKind6.Kind13, null);
					token.Parts.Add(new string[2]
					{
						"",
						FormulaReferenceHelper.IntToString(end - index)
					});
					index = end;
					// The denominator width is measured from the slash, so "??/??" gives parts "2"
					// and "3".
					end = SkipPastChar(chars, '?', end);
					token.Parts.Add(new string[2]
					{
						"",
						FormulaReferenceHelper.IntToString(end - index)
					});
					Tokens.Add(token);
					index = end - 1;
				}
				break;
			case '@':
				if (State == ErrorClass.const_7)
				{
					State = ErrorClass.const_5;
				}
				token = new ItemGroup(ShapeKind6.Kind1, null);
				Tokens.Add(token);
				break;
			case 'A':
			case 'a':
				if (index != chars.Length - 1 && (chars[index + 1] == 'M' || chars[index + 1] == 'm'))
				{
					token = new ItemGroup(ShapeKind6.Kind12, null);
					Tokens.Add(token);
					// Together with the loop increment, this skips the A and the four characters
					// after it.
					index += 4;
				}
				else
				{
					token = new ItemGroup(ShapeKind6.Kind0, c.ToString());
					Tokens.Add(token);
				}
				break;
			case 'D':
			case 'd':
				end = ScanToCharIgnoreCase(chars, 'd', index);
				State = ErrorClass.const_2;
				// A run of exactly four letters gets its own kind. Runs of two or more also get
				// the shared default pair.
				if (end - index != 4)
				{
					token = new ItemGroup(ShapeKind6.Kind8, null);
				}
				else
				{
					token = new ItemGroup(ShapeKind6.Kind15, null);
				}
				if (end - index >= 2)
				{
					token.Parts.Add(DefaultPair);
				}
				Tokens.Add(token);
				index = end - 1;
				break;
			case 'E':
			case 'e':
				// An exponent turns the preceding numeric token into Kind14 and appends the
				// exponent digit count.
				if (token != null)
				{
					token.Kind = ShapeKind6.Kind14;
					int exponentDigits = 0;
					end = ParseSignedToken(chars, index + 1, ref exponentDigits);
					token.Parts.Add(new string[2]
					{
						"",
						FormulaReferenceHelper.IntToString(exponentDigits)
					});
				}
				else
				{
					token = new ItemGroup(ShapeKind6.Kind0, c.ToString());
					Tokens.Add(token);
				}
				// When # placeholders were present, the first pair with an empty first element is
				// removed and a pair holding the total placeholder count is appended.
				if (totalDigits != zeroDigits)
				{
					for (int i = 0; i < token.Parts.Count; i++)
					{
						string[] pair = (string[])token.Parts[i];
						if (pair[0] == "")
						{
							token.Parts.RemoveAt(i);
							token.Parts.Add(new string[2]
							{
								"",
								FormulaReferenceHelper.IntToString(totalDigits)
							});
							break;
						}
					}
				}
				index = end - 1;
				break;
			case 'H':
			case 'h':
				end = ScanToCharIgnoreCase(chars, 'h', index);
				token = new ItemGroup(ShapeKind6.Kind9, null);
				if (State == ErrorClass.const_7)
				{
					State = ErrorClass.const_3;
				}
				if (end - index >= 2)
				{
					token.Parts.Add(DefaultPair);
				}
				Tokens.Add(token);
				index = end - 1;
				break;
			case 'M':
			case 'm':
				end = ScanToCharIgnoreCase(chars, 'm', index);
				// A run next to a colon, or one seen after a time letter has set const_3, becomes
				// Kind10; otherwise it becomes Kind7 and State switches to const_2.
				if ((end < chars.Length && chars[end] == ':') || (index != 0 && chars[index - 1] == ':') || State == ErrorClass.const_3)
				{
					if (State == ErrorClass.const_7)
					{
						State = ErrorClass.const_3;
					}
					token = new ItemGroup(ShapeKind6.Kind10, null);
					if (end - index >= 2)
					{
						token.Parts.Add(DefaultPair);
					}
				}
				else
				{
					State = ErrorClass.const_2;
					token = new ItemGroup(ShapeKind6.Kind7, null);
					// Run length picks the parts: 1 adds none, 2 adds the default pair, 3 or 5 add
					// one new pair, and 4 or 6+ add a new pair plus the default pair.
					switch (end - index)
					{
					case 1:
						break;
					case 2:
						token.Parts.Add(DefaultPair);
						break;
					case 3:
						token.Parts.Add(new string[2]
						{
							"",
							""
						});
						break;
					case 5:
						token.Parts.Add(new string[2]
						{
							"",
							""
						});
						break;
					default:
						token.Parts.Add(new string[2]
						{
							"",
							""
						});
						token.Parts.Add(DefaultPair);
						break;
					}
				}
				Tokens.Add(token);
				index = end - 1;
				break;
			case 'S':
			case 's':
				end = ScanToCharIgnoreCase(chars, 's', index);
				token = new ItemGroup(ShapeKind6.Kind11, null);
				if (State == ErrorClass.const_7)
				{
					State = ErrorClass.const_3;
				}
				if (end - index >= 2)
				{
					token.Parts.Add(DefaultPair);
				}
				index = end;
				// Trailing zeros after a dot become fractional-second precision: for "ss.00", the
				// scan from the dot at 2 returns 5, so the part is "2".
				if (end != chars.Length && chars[end] == '.')
				{
					end = SkipPastChar(chars, '0', index);
					token.Parts.Add(new string[2]
					{
						"",
						FormulaReferenceHelper.IntToString(end - index - 1)
					});
				}
				Tokens.Add(token);
				index = end - 1;
				break;
			case 'Y':
			case 'y':
				end = ScanToCharIgnoreCase(chars, 'y', index);
				State = ErrorClass.const_2;
				token = new ItemGroup(ShapeKind6.Kind6, null);
				// Only runs longer than two letters get the default pair.
				if (end - index > 2)
				{
					token.Parts.Add(DefaultPair);
				}
				Tokens.Add(token);
				index = end - 1;
				break;
			case '[':
				end = IndexOfChar(chars, ']', index);
				// Missing ']' makes end the format length, so the rest of the string is taken as
				// the bracket text.
				bracketText = format.Substring(index + 1, end - index - 1);
				if (bracketText.Length == 1 && (bracketText[0] == 'H' || bracketText[0] == 'h'))
				{
					Items.Add(new string[2]
					{
						"",
						""
					});
					token = new ItemGroup(ShapeKind6.Kind9, null);
					Tokens.Add(token);
				}
				else if (bracketText[0] != '$' && FormulaUtilities.IsKnownShortName(bracketText.ToLower()))
				{
					// Only names accepted by IsKnownShortName are looked up, and a Kind2 token is
					// added only if the Color is not empty.
					Color color = Color.FromName(bracketText);
					if (!color.IsEmpty)
					{
						token = new ItemGroup(ShapeKind6.Kind2, null);
						token.Parts.Add(new string[2]
						{
							"",
							FormulaReferenceHelper.ToRgbHexPrefixed(color)
						});
						Tokens.Add(token);
					}
				}
				index = end;
				break;
			case '\\':
				// Backslash escapes the next character as a one-character literal. A trailing
				// backslash adds nothing.
				index++;
				if (index < format.Length)
				{
					token = new ItemGroup(ShapeKind6.Kind0, format[index].ToString());
					Tokens.Add(token);
				}
				break;
			case '_':
				// The character after the underscore is skipped.
				index++;
				if (token != null && token.Kind == ShapeKind6.Kind0)
				{
					token.Text2 = token.Text2 + "";
				}
				else
				{
					token = new ItemGroup(ShapeKind6.Kind0, "");
					Tokens.Add(token);
				}
				break;
			default:
				// Consecutive plain characters merge into a single literal token instead of one
				// token per character.
				if (token != null && token.Kind == ShapeKind6.Kind0)
				{
					token.Text2 += c;
				}
				else
				{
					token = new ItemGroup(ShapeKind6.Kind0, c.ToString());
					Tokens.Add(token);
				}
				break;
			}
			index++;
		}
	}

	internal void InitializeFromCode(int code)
	{
		HasOutput = true;
		Position = code;
		Source = "" + code;
	}

	/// <summary>
	/// Adds one Kind5 row for a count of 2, two for 3 and three for 4, with values formed from
	/// Position plus a suffix digit. Position 14 with count 3 gives "140" and "141". Other counts
	/// add nothing but still set IsBuilt.
	/// </summary>
	internal void AddAddressRows(int count)
	{
		IsBuilt = true;
		ItemGroup attributeList = null;
		string text = "";
		string text2 = "";
		switch (count)
		{
		case 2:
			attributeList = new ItemGroup(ShapeKind6.Kind5, null);
			attributeList.Parts.Add(new string[2]
			{
				text,
				""
			});
			attributeList.Parts.Add(new string[2]
			{
				text2,
				"" + Position + "" + "0"
			});
			Tokens.Add(attributeList);
			break;
		case 3:
		case 4:
			attributeList = new ItemGroup(ShapeKind6.Kind5, null);
			attributeList.Parts.Add(new string[2]
			{
				text,
				""
			});
			attributeList.Parts.Add(new string[2]
			{
				text2,
				"" + Position + "" + "0"
			});
			Tokens.Add(attributeList);
			attributeList = new ItemGroup(ShapeKind6.Kind5, null);
			attributeList.Parts.Add(new string[2]
			{
				text,
				""
			});
			attributeList.Parts.Add(new string[2]
			{
				text2,
				"" + Position + "" + "1"
			});
			Tokens.Add(attributeList);
			if (count == 4)
			{
				attributeList = new ItemGroup(ShapeKind6.Kind5, null);
				attributeList.Parts.Add(new string[2]
				{
					text,
					""
				});
				attributeList.Parts.Add(new string[2]
				{
					text2,
					"" + Position + "" + "2"
				});
				Tokens.Add(attributeList);
			}
			break;
		}
	}

	internal string EmptyText()
	{
		return null;
	}

	static FormulaParser2()
	{
		DefaultPair = new string[2]
		{
			"",
			""
		};
	}
}
