/*
 * Part of the RTF reader that routes each control word and builds list-level numbering text.
 * HandleRtfControl first checks whether a font, list, list-override, color or style-sheet table is
 * open and, if so, hands the word to that table's handler. Otherwise it looks the word up in a
 * static index: recognized words open a table, save and reset state on stacks, or set flags, and
 * all other words go to ApplyFormattingKeyword. BuildBulletText and BuildOverrideLevel both turn
 * the strings collected in the current group into bullet characters or number prefix and suffix,
 * using UnescapeText and DecodeHexChar on the pieces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Class containing RTF specific loading.
/// </summary>
internal partial class RtfReader : IDisposable
{
	/// <summary>
	/// Maps the recognized control words to their handling case.
	/// </summary>
	private static Dictionary<string, int> controlWordIndex;

	/// <summary>
	/// Handles an RTF control word, either inside a table that is being read or in the document body.
	/// </summary>
	private void HandleRtfControl(string token, string controlWord, string parameter)
	{
		RtfTableType TableType;
		int index;

		// While any table is open, every control word goes to that table's handler and the method
		// returns, so none of the indexed cases below run; table types without a case are silently
		// dropped.
		if (GetCurrentTableType() != RtfTableType.None)
		{
			TableType = GetCurrentTableType();
			switch (TableType)
			{
				case RtfTableType.FontTable:
					ApplyFontTableEntry(CurrentStyleName, controlWord, parameter);
					return;
				case RtfTableType.ListTable:
				case RtfTableType.ListOverrideTable:
					ApplyListProperty(CurrentStyleName, controlWord, parameter);
					return;
				case RtfTableType.ColorTable:
					this.ApplyColorTableEntry(CurrentStyleName, controlWord, parameter);
					return;
				case RtfTableType.StyleSheet:
					ApplyFormattingKeyword(token, controlWord, parameter);
					return;
				default:
					return;
			}
		}

		if (controlWord != null)
		{
			// The index is static, so it is built once, on the first non-null control word, and
			// then shared by every reader instance; its eleven entries map to the cases 0 through
			// 10 below.
			if (controlWordIndex == null)
			{
				Dictionary<string, int> words = new Dictionary<string, int>(11);
				words.Add(ColumnCollection.b("", 8), 0);
				words.Add(ColumnCollection.b("", 8), 1);
				words.Add(ColumnCollection.b("", 8), 2);
				words.Add(ColumnCollection.b("", 8), 3);
				words.Add(ColumnCollection.b("", 8), 4);
				words.Add(ColumnCollection.b("", 8), 5);
				words.Add(ColumnCollection.b("", 8), 6);
				words.Add(ColumnCollection.b("", 8), 7);
				words.Add(ColumnCollection.b("", 8), 8);
				words.Add(ColumnCollection.b("", 8), 9);
				words.Add(ColumnCollection.b("", 8), 10);
				controlWordIndex = words;
			}

			// Every recognized word ends in a case that returns, so it never reaches
			// ApplyFormattingKeyword; only unrecognized or null words fall through to the end.
			if (controlWordIndex.TryGetValue(controlWord, out index))
			{
				switch (index)
				{
					// The current font and color tables are pushed onto their stacks and replaced
					// with empty ones, so entries read afterwards go into fresh tables while the
					// previous ones stay on the stacks.
					case 0:
						FieldStack.Push(ColumnCollection.b("", 8));
						FontTableStack.Push(FontTable);
						FontTable = new Dictionary<string, RtfFontInfo>();
						ColorsByIndexStack.Push(ColorsByIndex);
						ColorsByIndex = new Dictionary<int, ColorConverter>();
						CurrentColor = null;
						return;
					// Cases 1 to 5 push a table type, which makes following control words take the
					// table branch at the top of this method.
					case 1:
						CurrentFont = new RtfFontInfo();
						PushTableType(RtfTableType.FontTable);
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					case 2:
						PushTableType(RtfTableType.StyleSheet);
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					case 3:
						PushTableType(RtfTableType.ListTable);
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					case 4:
						PushTableType(RtfTableType.ListOverrideTable);
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					case 5:
						PushTableType(RtfTableType.ColorTable);
						CurrentColor = new ColorConverter();
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					case 6:
						IsSectionBreak = true;
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					case 7:
						IsParagraphMarked = true;
						ListStack.Push(ColumnCollection.b("", 8));
						return;
					// The parameter must be decimal integer text, because int.Parse throws for
					// null or non-numeric input.
					case 8:
						PendingNumber = int.Parse(parameter);
						return;
					// The previous IsFieldResult2 value is saved on BoolStack before the flag is
					// set, so an earlier state can be restored from the stack.
					case 9:
					case 10:
						BoolStack.Push(IsFieldResult2);
						IsFieldResult2 = true;
						return;
				}
			}
		}

		// Once IsDone is set, control words that were not handled above are ignored.
		if (!IsDone)
		{
			ApplyFormattingKeyword(token, controlWord, parameter);
		}
	}
	/// <summary>
	/// Builds the bullet or number text of the current list level.
	/// </summary>
	private void BuildBulletText()
	{
		string KeyWord;
		string bullet;
		bool hasText;
		// The list holds opening text at index 1, followed by keyword and text pairs from index 2
		// onward; an empty list leaves the level unchanged.
		List<string> list = (List<string>)CurrentGroup()[ColumnCollection.b("", 3)];
		if (list.Count > 0)
		{
			if (CurrentListLevel().PatternType == ListPatternType.Bullet)
			{
				// For bullets, a non-empty third entry is decoded with the prefix prepended; a
				// result equal to ColumnCollection.b("", 3) yields an empty bullet. Otherwise the
				// opening text is used if it is not empty.
				if (list.Count > 2 && list[2].Length > 0)
				{
					bullet = this.DecodeText(ColumnCollection.b("", 3) + list[2]);
					CurrentListLevel().BulletCharacter = bullet != ColumnCollection.b("", 3) ? bullet : string.Empty;
				}
				else if (list[1].Length > 0)
				{
					CurrentListLevel().BulletCharacter = list[1];
				}
			}
			else
			{
				StringBuilder result = new StringBuilder();
				hasText = false;
				if (list[1].Length > 0)
				{
					result.Append(list[1]);
				}
				// Each pass reads a keyword at an even index and appends the text that follows it
				// at the next odd index.
				for (int index = 2; index < list.Count; index += 2)
				{
					KeyWord = list[index];
					if (GroupRegex.IsMatch(KeyWord))
					{
						int level = int.Parse(KeyWord);
						// Reaching the current level's own placeholder ends the prefix. For
						// example, with opening text "(" and ")" after the placeholder, the prefix
						// becomes "(", the buffer is cleared, and ")" later becomes the suffix.
						if (level == CurrentListLevel().LevelNumber)
						{
							if (result.Length > 0)
							{
								CurrentListLevel().NumberPrefix = this.UnescapeText(result.ToString());
								result.Length = 0;
							}
							hasText = true;
						}
						else
						{
							// References to other levels stay in the text as literal markers
							// rather than closing the prefix.
							result.Append(ColumnCollection.b("", 3) + level);
						}
					}
					else if (LevelTextRegex.IsMatch(KeyWord) && KeyWord.Length == 2)
					{
						result.Append(DecodeHexChar(KeyWord));
					}
					else
					{
						result.Append(KeyWord);
					}
					result.Append(list[index + 1]);
				}

				// Leftover text becomes the suffix only if the level's placeholder was seen;
				// otherwise all of it is the prefix, and unlike the prefix set inside the loop it
				// is not passed through UnescapeText.
				if (result.Length > 0)
				{
					if (hasText)
					{
						CurrentListLevel().NumberSufix = result.ToString();
					}
					else
					{
						CurrentListLevel().NumberPrefix = result.ToString();
					}
				}
			}
		}
	}
	/// <summary>
	/// Builds the override level for the current list level.
	/// </summary>
	private OverrideLevelFormat BuildOverrideLevel()
	{
		string tmp_key;
		bool hasText;
		string Keyword;
		// The override always turns on formatting and start-at overrides and copies StartAt from
		// the current level, even when the group list is empty.
		OverrideLevelFormat levelform = new OverrideLevelFormat(this.document);
		levelform.OverrideFormatting = true;
		levelform.OverrideListLevel.StartAt = this.CurrentListLevel().StartAt;
		levelform.OverrideStartAtValue = true;
		// The rest repeats the BuildBulletText logic, with a different group key, writing into the
		// override level instead of the current level.
		List<string> list = (List<string>)this.CurrentGroup()[ColumnCollection.b("", 2)];
		if (list.Count > 0)
		{
			if (CurrentListLevel().PatternType == ListPatternType.Bullet)
			{
				if (list.Count > 2 && list[2].Length > 0)
				{
					tmp_key = this.DecodeText(ColumnCollection.b("", 2) + list[2]);
					levelform.OverrideListLevel.BulletCharacter = tmp_key != ColumnCollection.b("", 2) ? tmp_key : string.Empty;
				}
				else if (list[1].Length > 0)
				{
					levelform.OverrideListLevel.BulletCharacter = list[1];
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				hasText = false;
				if (list[1].Length > 0)
				{
					sb.Append(list[1]);
				}
				for (int index = 2; index < list.Count; index += 2)
				{
					Keyword = list[index];
					if (GroupRegex.IsMatch(Keyword))
					{
						int level = int.Parse(Keyword);
						if (level == CurrentListLevel().LevelNumber)
						{
							if (sb.Length > 0)
							{
								levelform.OverrideListLevel.NumberPrefix = this.UnescapeText(sb.ToString());
								sb.Length = 0;
							}
							hasText = true;
						}
						else
						{
							sb.Append(ColumnCollection.b("", 2) + level);
						}
					}
					else if (LevelTextRegex.IsMatch(Keyword) && Keyword.Length == 2)
					{
						sb.Append(DecodeHexChar(Keyword));
					}
					else
					{
						sb.Append(Keyword);
					}
					sb.Append(list[index + 1]);
				}

				if (sb.Length > 0)
				{
					if (hasText)
					{
						levelform.OverrideListLevel.NumberSufix = sb.ToString();
					}
					else
					{
						levelform.OverrideListLevel.NumberPrefix = sb.ToString();
					}
				}
			}
		}

		return levelform;
	}
	/// <summary>
	/// Method that check for various values and passes one string
	/// </summary>
	/// <param name="lcBuffer">string before corrections</param>
	/// <returns>passes string through multiple replaces</returns>
	private string UnescapeText(string lcBuffer)
	{
		const int paramX = 10;

		// Null and empty input is returned unchanged.
		if (lcBuffer == string.Empty || lcBuffer == null)
			return lcBuffer;

		// The nine replacements run in sequence on the output of the previous one, so reordering
		// them can change the result.
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		lcBuffer = lcBuffer.Replace(ColumnCollection.b("", paramX),
			ColumnCollection.b("", paramX));
		return lcBuffer;
	}
	/// <summary>
	/// Parses hex value pair (2 digits) to string
	/// E.g.:\x27 to the apropriate encoded sybol in a given codepage.
	/// </summary>
	/// <param name="text">RTF text to be decoded</param>
	/// <returns>Parsed string</returns>
	private string DecodeHexChar(string text)
	{
		const int paramNumber = 9;

		string result = string.Empty;

		// A mapped value from MapKeyToValue takes precedence; hex decoding is attempted only when
		// the lookup gives null or empty.
		result = MapKeyToValue(text);

		if (string.IsNullOrEmpty(result) && text != ColumnCollection.b("", paramNumber))
		{
			// The text is read as hexadecimal and cast to one byte, which keeps the low eight
			// bits, and that single byte is decoded by DecodeBytes. For example, "e9" becomes 233.
			// Non-hex text makes Int32.Parse throw.
			int DecValue = Int32.Parse(text, NumberStyles.HexNumber);
			var list = new List<byte>();
			list.Add((byte)DecValue);
			result = DecodeBytes(list);
			list.Clear();
			list = null;
		}
		return result;
	}
}
