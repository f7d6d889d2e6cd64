/*
 * Turns a spreadsheet number-format string into a list of ItemGroup tokens, each tagged with a
 * ShapeKind6 kind and holding optional two-string parameter pairs. While it does so it sets State
 * to number, currency, percent, text, date or time. ParseFormula walks the characters once, and
 * static scanners move past runs of placeholders or repeated letters, returning the first index
 * they did not consume. The local group carries the last token built across iterations, so a later
 * '.', 'E' or plain character can extend it. BuildReference and BuildRangeTokens fill Reference,
 * Index and extra field tokens apart from parsing.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaParser2
{
	internal string Reference;
	internal bool HasReference;
	internal int Index;
	/// <summary>
	/// Starts at None, and many branches set it only while still None, but currency, percent,
	/// fraction and date letters overwrite it. Later characters read it: a '.' after a date part is
	/// literal, and an 'm' after a time part is minutes.
	/// </summary>
	internal ProtectionFlags State;
	/// <summary>
	/// Only the single-letter [h] bracket adds to this list, and ParseFormula never clears it.
	/// </summary>
	internal ArrayList Notes;
	internal ArrayList Tokens;
	/// <summary>
	/// One shared array, added by reference to many groups, so changing its contents would change
	/// every group holding it.
	/// </summary>
	internal static string[] EmptyPair;
	internal bool IsBuilt;
	internal FormulaParser2()
	{
		State = ProtectionFlags.None;
		Tokens = new ArrayList();
		Notes = new ArrayList();
	}
	/// <summary>
	/// Looks after start for value, or for the character 32 below it (the uppercase form of a
	/// lowercase ASCII letter). It returns chars.Length when nothing matches.
	/// </summary>
	internal static int FindCharIgnoreCase(char[] chars, char value, int start)
	{
		for (start++; start < chars.Length; start++)
		{
			char c = chars[start];
			if (c == value || c + 32 == value)
			{
				return start;
			}
		}
		return start;
	}
	/// <summary>
	/// Returns the index of the next value after start, or chars.Length if there is none; callers
	/// take Substring(pos + 1, end - pos - 1), so an unclosed quote or bracket takes the rest of
	/// the format.
	/// </summary>
	internal static int FindChar(char[] chars, char value, int start)
	{
		start++;
		while (start < chars.Length && chars[start] != value)
		{
			start++;
		}
		return start;
	}
	/// <summary>
	/// Skips a run of value that begins right after start and returns the first index past it; for
	/// "s.000" with start 1 it returns 5.
	/// </summary>
	internal static int SkipToChar(char[] chars, char value, int start)
	{
		start++;
		while (start < chars.Length && chars[start] == value)
		{
			start++;
		}
		return start;
	}
	/// <summary>
	/// Skips a run of value or its uppercase form after start, so end - start is the run length;
	/// "ddMM" with 'd' from 0 gives 2.
	/// </summary>
	internal static int FindDelimiterOrCase(char[] chars, char value, int start)
	{
		start++;
		while (start < chars.Length && (chars[start] == value || chars[start] + 32 == value))
		{
			start++;
		}
		return start;
	}
	/// <summary>
	/// Counts both '#' and '0' in digitCount and only '0' in zeroCount, notes a comma, and stops at
	/// '.' (setting hasDot) or any other character. For "#,##0.00" from 0: digitCount 4, zeroCount
	/// 1, hasComma true, returns 5. The counters are refs and are not reset here.
	/// </summary>
	internal static int ScanCellToken(char[] chars, int start, ref bool hasComma, ref bool hasDot, ref int zeroCount, ref int digitCount)
	{
		for (; start < chars.Length; start++)
		{
			char c = chars[start];
			if (c == '#')
			{
				digitCount++;
				continue;
			}
			switch (c)
			{
			case ',':
				hasComma = true;
				break;
			case '.':
				hasDot = true;
				return start;
			case '0':
				zeroCount++;
				digitCount++;
				break;
			default:
				return start;
			}
		}
		return start;
	}
	/// <summary>
	/// Counts '#' and '0' after a decimal point; every '0' clears optional. For ".00" scanned from
	/// 1 it adds 2 and returns 3.
	/// </summary>
	internal static int ScanRowToken(char[] chars, int start, ref int count, ref bool optional)
	{
		for (; start < chars.Length; start++)
		{
			char c = chars[start];
			if (c == '#')
			{
				count++;
			}
			else if (c == '0')
			{
				count++;
				optional = false;
			}
			else
			{
				return start;
			}
		}
		return start;
	}
	/// <summary>
	/// Counts exponent placeholders and passes over '+' and '-' without counting them; "+00" adds
	/// 2.
	/// </summary>
	internal static int ScanSignedOffset(char[] chars, int start, ref int count)
	{
		for (; start < chars.Length; start++)
		{
			char c = chars[start];
			if (c == '#' || c == '0')
			{
				count++;
			}
			else if (c != '+' && c != '-')
			{
				return start;
			}
		}
		return start;
	}
	internal void ParseFormula(string reference, int index, string format)
	{
		Tokens = new ArrayList();
		Reference = reference;
		Index = index;
		char[] chars = format.ToCharArray();
		ItemGroup group = null;
		int end = -1;
		int decimals = 0;
		int zeroCount = 0;
		int digitCount = 0;
		bool hasComma = false;
		bool optionalDecimals = false;
		bool hasDot = false;
		int pos = 0;
		while (pos < chars.Length)
		{
			char c = chars[pos];
			switch (c)
			{
			// The whole quoted run becomes one literal; pos lands on the closing quote so the
			// loop's pos++ steps past it.
			case '"':
				end = FindChar(chars, c, pos);
				group = new ItemGroup(ShapeKind6.Literal, format.Substring(pos + 1, end - pos - 1));
				Tokens.Add(group);
				pos = end;
				break;
			case '#':
			case '0':
				// Reset so the scanner reports whether this run ends at a decimal point, which
				// decides whether the first pair is inserted at the front.
				hasDot = false;
				if (State == ProtectionFlags.None)
				{
					State = ProtectionFlags.Number;
				}
				end = ScanCellToken(chars, pos, ref hasComma, ref hasDot, ref zeroCount, ref digitCount);
				group = new ItemGroup(ShapeKind6.Digits, null);
				Tokens.Add(group);
				group.Parameters.Add(new string[2]
				{
					RecordTableEnumerator.b("", 9),
					SpreadsheetHelpers.FormatInt(zeroCount)
				});
				if (hasComma)
				{
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						RecordTableEnumerator.b("", 9)
					});
				}
				if (!hasDot)
				{
					group.Parameters.Insert(0, new string[2]
					{
						RecordTableEnumerator.b("", 9),
						RecordTableEnumerator.b("", 9)
					});
				}
				// Together with the loop's pos++ this resumes at the first unconsumed character,
				// so a following '.' is handled by the '.' case and extends this same group.
				pos = end - 1;
				break;
			case '$':
			case '\u20AC':
			case '\uFFE1':
			case '\uFFE5':
				group = new ItemGroup(ShapeKind6.Currency, c.ToString());
				Tokens.Add(group);
				State = ProtectionFlags.Currency;
				break;
			case '%':
				State = ProtectionFlags.Percent;
				group = new ItemGroup(ShapeKind6.Literal, RecordTableEnumerator.b("", 9));
				Tokens.Add(group);
				break;
			// The asterisk is ignored, and the character after it is parsed normally on the next
			// pass.
			case '*':
				break;
			case '.':
				if (State == ProtectionFlags.None)
				{
					State = ProtectionFlags.Number;
				}
				// Inside a date or time a dot is only a literal separator.
				if (State == ProtectionFlags.Date || State == ProtectionFlags.Time)
				{
					group = new ItemGroup(ShapeKind6.Literal, RecordTableEnumerator.b("", 9));
					Tokens.Add(group);
					break;
				}
				end = ScanRowToken(chars, pos + 1, ref decimals, ref optionalDecimals);
				// A Digits group is created only when no token exists yet, as in ".00"; otherwise
				// the decimal count is added to the last group built.
				if (group == null)
				{
					group = new ItemGroup(ShapeKind6.Digits, null);
					Tokens.Add(group);
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						RecordTableEnumerator.b("", 9)
					});
				}
				group.Parameters.Add(new string[2]
				{
					RecordTableEnumerator.b("", 9),
					SpreadsheetHelpers.FormatInt(decimals)
				});
				if (optionalDecimals)
				{
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						""
					});
				}
				pos = end - 1;
				break;
			case '?':
				// Without a '/' later in the format, nothing is added and only the '?' is skipped.
				// For "?/??" the widths stored are 1 (from '?' to '/') and 3 (from '/' past the
				// last '?').
				end = FindChar(chars, '/', pos);
				if (end < chars.Length)
				{
					State = ProtectionFlags.Number;
					group = new ItemGroup(ShapeKind6.Fraction, null);
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						SpreadsheetHelpers.FormatInt(end - pos)
					});
					pos = end;
					end = SkipToChar(chars, '?', end);
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						SpreadsheetHelpers.FormatInt(end - pos)
					});
					Tokens.Add(group);
					pos = end - 1;
				}
				break;
			case '@':
				if (State == ProtectionFlags.None)
				{
					State = ProtectionFlags.Text;
				}
				group = new ItemGroup(ShapeKind6.Text, null);
				Tokens.Add(group);
				break;
			case 'A':
			case 'a':
				// pos += 4 plus the loop's pos++ skips five characters, the length of "AM/PM".
				if (pos != chars.Length - 1 && (chars[pos + 1] == 'M' || chars[pos + 1] == 'm'))
				{
					group = new ItemGroup(ShapeKind6.AmPm, null);
					Tokens.Add(group);
					pos += 4;
				}
				else
				{
					group = new ItemGroup(ShapeKind6.Literal, c.ToString());
					Tokens.Add(group);
				}
				break;
			case 'D':
			case 'd':
				end = FindDelimiterOrCase(chars, 'd', pos);
				State = ProtectionFlags.Date;
				// A run of exactly four letters gives a day-name token, any other length a day
				// token; runs of two or more also get EmptyPair.
				if (end - pos != 4)
				{
					group = new ItemGroup(ShapeKind6.Day, null);
				}
				else
				{
					group = new ItemGroup(ShapeKind6.DayName, null);
				}
				if (end - pos >= 2)
				{
					group.Parameters.Add(EmptyPair);
				}
				Tokens.Add(group);
				pos = end - 1;
				break;
			case 'E':
			case 'e':
				// Whatever token came last is re-kinded as an exponent, and the count of
				// placeholders after the sign is added to it.
				if (group != null)
				{
					group.Kind = ShapeKind6.Exponent;
					int exponentDigits = 0;
					end = ScanSignedOffset(chars, pos + 1, ref exponentDigits);
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						SpreadsheetHelpers.FormatInt(exponentDigits)
					});
				}
				else
				{
					group = new ItemGroup(ShapeKind6.Literal, c.ToString());
					Tokens.Add(group);
					end = pos + 1;
				}
				// When '#' placeholders were seen, the first pair with the matching key is removed
				// and re-added at the end holding the total digit count instead.
				if (digitCount != zeroCount)
				{
					for (int i = 0; i < group.Parameters.Count; i++)
					{
						string[] pair = (string[])group.Parameters[i];
						if (pair[0] == RecordTableEnumerator.b("", 9))
						{
							group.Parameters.RemoveAt(i);
							group.Parameters.Add(new string[2]
							{
								RecordTableEnumerator.b("", 9),
								SpreadsheetHelpers.FormatInt(digitCount)
							});
							break;
						}
					}
				}
				pos = end - 1;
				break;
			case 'H':
			case 'h':
				end = FindDelimiterOrCase(chars, 'h', pos);
				group = new ItemGroup(ShapeKind6.Hour, null);
				if (State == ProtectionFlags.None)
				{
					State = ProtectionFlags.Time;
				}
				if (end - pos >= 2)
				{
					group.Parameters.Add(EmptyPair);
				}
				Tokens.Add(group);
				pos = end - 1;
				break;
			case 'M':
			case 'm':
				end = FindDelimiterOrCase(chars, 'm', pos);
				// The letters mean minutes when a ':' comes right after the run or right before
				// it, or the state is already time; "h:mm" gives minutes, and "mm/dd" gives a
				// month.
				if ((end < chars.Length && chars[end] == ':') || (pos != 0 && chars[pos - 1] == ':') || State == ProtectionFlags.Time)
				{
					if (State == ProtectionFlags.None)
					{
						State = ProtectionFlags.Time;
					}
					group = new ItemGroup(ShapeKind6.Minute, null);
					if (end - pos >= 2)
					{
						group.Parameters.Add(EmptyPair);
					}
				}
				else
				{
					State = ProtectionFlags.Date;
					group = new ItemGroup(ShapeKind6.Month, null);
					// Run length 1 adds nothing, 2 adds EmptyPair, 3 and 5 add one pair, and 4 or
					// 6 and more add a pair then EmptyPair.
					switch (end - pos)
					{
					case 1:
						break;
					case 2:
						group.Parameters.Add(EmptyPair);
						break;
					case 3:
						group.Parameters.Add(new string[2]
						{
							RecordTableEnumerator.b("", 9),
							RecordTableEnumerator.b("", 9)
						});
						break;
					case 5:
						group.Parameters.Add(new string[2]
						{
							RecordTableEnumerator.b("", 9),
							RecordTableEnumerator.b("", 9)
						});
						break;
					default:
						group.Parameters.Add(new string[2]
						{
							RecordTableEnumerator.b("", 9),
							RecordTableEnumerator.b("", 9)
						});
						group.Parameters.Add(EmptyPair);
						break;
					}
				}
				Tokens.Add(group);
				pos = end - 1;
				break;
			case 'S':
			case 's':
				end = FindDelimiterOrCase(chars, 's', pos);
				group = new ItemGroup(ShapeKind6.Second, null);
				if (State == ProtectionFlags.None)
				{
					State = ProtectionFlags.Time;
				}
				if (end - pos >= 2)
				{
					group.Parameters.Add(EmptyPair);
				}
				pos = end;
				// Fractional seconds: for "ss.000", pos is 2 at the dot, the skip returns 6, and 6
				// - 2 - 1 = 3 decimals.
				if (end != chars.Length && chars[end] == '.')
				{
					end = SkipToChar(chars, '0', pos);
					group.Parameters.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						SpreadsheetHelpers.FormatInt(end - pos - 1)
					});
				}
				Tokens.Add(group);
				pos = end - 1;
				break;
			case 'Y':
			case 'y':
				end = FindDelimiterOrCase(chars, 'y', pos);
				State = ProtectionFlags.Date;
				group = new ItemGroup(ShapeKind6.Year, null);
				// "yy" adds nothing; three or more letters add EmptyPair.
				if (end - pos > 2)
				{
					group.Parameters.Add(EmptyPair);
				}
				Tokens.Add(group);
				pos = end - 1;
				break;
			case '[':
			{
				end = FindChar(chars, ']', pos);
				string bracket = format.Substring(pos + 1, end - pos - 1);
				// A lone H or h in brackets adds a note and an hour token; other bracket text
				// becomes a color token only when it passes IsKnownFunction and Color.FromName
				// gives a non-empty color.
				if (bracket.Length == 1 && (bracket[0] == 'H' || bracket[0] == 'h'))
				{
					Notes.Add(new string[2]
					{
						RecordTableEnumerator.b("", 9),
						RecordTableEnumerator.b("", 9)
					});
					group = new ItemGroup(ShapeKind6.Hour, null);
					Tokens.Add(group);
				}
				else if (bracket[0] != '$' && FormulaUtility2.IsKnownFunction(bracket.ToLower()))
				{
					Color color = Color.FromName(bracket);
					if (!color.IsEmpty)
					{
						group = new ItemGroup(ShapeKind6.Color, null);
						group.Parameters.Add(new string[2]
						{
							RecordTableEnumerator.b("", 9),
							SpreadsheetHelpers.ColorToRgbHex(color)
						});
						Tokens.Add(group);
					}
				}
				// pos sits on ']' so the loop's pos++ moves past it; any other bracket content
				// adds no token.
				pos = end;
				break;
			}
			case '\\':
				// The escaped character becomes its own literal token; a trailing backslash adds
				// nothing.
				pos++;
				if (pos < format.Length)
				{
					group = new ItemGroup(ShapeKind6.Literal, format[pos].ToString());
					Tokens.Add(group);
				}
				break;
			case '_':
				// The character after '_' is skipped, and a fixed text is added to the current
				// literal or starts a new one.
				pos++;
				if (group != null && group.Kind == ShapeKind6.Literal)
				{
					group.Text = group.Text + RecordTableEnumerator.b("", 9);
				}
				else
				{
					group = new ItemGroup(ShapeKind6.Literal, RecordTableEnumerator.b("", 9));
					Tokens.Add(group);
				}
				break;
			default:
				// Plain characters in a row merge into one literal while the last token is a
				// literal.
				if (group != null && group.Kind == ShapeKind6.Literal)
				{
					group.Text = group.Text + c;
				}
				else
				{
					group = new ItemGroup(ShapeKind6.Literal, c.ToString());
					Tokens.Add(group);
				}
				break;
			}
			pos++;
		}
	}
	internal void BuildReference(int index)
	{
		HasReference = true;
		Index = index;
		// The reference is a fixed prefix followed by the index in decimal.
		Reference = RecordTableEnumerator.b("", 10) + index;
	}
	internal void BuildRangeTokens(int count)
	{
		// IsBuilt is set even when count is out of range and nothing is added.
		IsBuilt = true;
		ItemGroup group = null;
		string text = RecordTableEnumerator.b("", 16);
		string text2 = RecordTableEnumerator.b("", 16);
		if (count < 2 || count > 4)
		{
			return;
		}
		// Adds count - 1 field tokens; the second pair embeds the current Index and the loop
		// counter, so count 3 yields tokens numbered 0 and 1.
		for (int i = 0; i < count - 1; i++)
		{
			group = new ItemGroup(ShapeKind6.Field, null);
			group.Parameters.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 16)
			});
			group.Parameters.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 16) + Index + RecordTableEnumerator.b("", 16) + i
			});
			Tokens.Add(group);
		}
	}
	internal string GetSheetName()
	{
		// Always returns null.
		return null;
	}
	static FormulaParser2()
	{
		// Built once and shared by every instance.
		EmptyPair = new string[2]
		{
			RecordTableEnumerator.b("", 4),
			RecordTableEnumerator.b("", 4)
		};
	}
}
