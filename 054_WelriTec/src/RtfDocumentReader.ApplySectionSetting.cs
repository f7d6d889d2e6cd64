/*
 * Applies single keywords read from the document stream, each with its text and optional
 * parameter, to the document model and to the reader's own state: page and line numbering, fields
 * of the current field object, font table entries and the active character encoding. Font table
 * handlers build a FontDefinition in currentEntry, and font charset keywords change the encoding,
 * all through SetCodePage. SetCodePage keeps codePageEncoding and activeDecoder in step, so the
 * text decoded after a code page change uses the new encoding. The two copy helpers carry list
 * formatting from one list style or level to another.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Converters;

/// <summary>
/// Основной класс для контроля процесса конвертации.
/// </summary>
internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Copies type, name and, index by index, the level settings for each level in source, so
	/// target must have at least as many levels as source. Some values are copied only when source
	/// holds one: a null bullet, prefix or suffix, a false NoLevelText or NoRestartByHigher, or a
	/// level without tabs leaves target's own value in place.
	/// </summary>
	private void CopyListStyle(ListStyle source, ListStyle target)
	{
		target.ListType = source.ListType;
		target.Name = source.Name;
		for (int i = 0; i < source.Levels.Count; i++)
		{
			target.Levels[i].ParagraphFormat.LeftIndent = source.Levels[i].ParagraphFormat.LeftIndent;
			target.Levels[i].ParagraphFormat.FirstLineIndent = source.Levels[i].ParagraphFormat.FirstLineIndent;
			target.Levels[i].CharacterFormat.FontName = source.Levels[i].CharacterFormat.FontName;
			if (source.Levels[i].BulletCharacter != null)
			{
				target.Levels[i].BulletCharacter = source.Levels[i].BulletCharacter;
			}
			target.Levels[i].FollowCharacter = source.Levels[i].FollowCharacter;
			if (source.Levels[i].NoLevelText)
			{
				target.Levels[i].NoLevelText = source.Levels[i].NoLevelText;
			}
			if (source.Levels[i].NoRestartByHigher)
			{
				target.Levels[i].NoRestartByHigher = source.Levels[i].NoRestartByHigher;
			}
			target.Levels[i].NumberAlignment = source.Levels[i].NumberAlignment;
			target.Levels[i].NumberPosition = source.Levels[i].NumberPosition;
			if (source.Levels[i].NumberPrefix != null)
			{
				target.Levels[i].NumberPrefix = source.Levels[i].NumberPrefix;
			}
			if (source.Levels[i].NumberSufix != null)
			{
				target.Levels[i].NumberSufix = source.Levels[i].NumberSufix;
			}
			target.Levels[i].PatternType = source.Levels[i].PatternType;
			target.Levels[i].StartAt = source.Levels[i].StartAt;
			if (source.Levels[i].ParagraphFormat.Tabs.Count > 0)
			{
				target.Levels[i].TabSpaceAfter = source.Levels[i].TabSpaceAfter;
			}
			target.Levels[i].TextPosition = source.Levels[i].TextPosition;
		}
	}

	/// <summary>
	/// Unlike CopyListStyle, every property here is copied as it is, including nulls and false
	/// flags, but the level's paragraph and character formats are not touched.
	/// </summary>
	private void CopyListLevel(ListLevel source, ListLevel target)
	{
		target.BulletCharacter = source.BulletCharacter;
		target.FollowCharacter = source.FollowCharacter;
		target.IsEmptyPicture = source.IsEmptyPicture;
		target.IsLegalStyleNumbering = source.IsLegalStyleNumbering;
		target.LegacyIndent = source.LegacyIndent;
		target.LegacySpace = source.LegacySpace;
		target.LevelText = source.LevelText;
		target.NoLevelText = source.NoLevelText;
		target.NoPlaceholder = source.NoPlaceholder;
		target.NoRestartByHigher = source.NoRestartByHigher;
		target.NumberAlignment = source.NumberAlignment;
		target.NumberPosition = source.NumberPosition;
		target.NumberPrefix = source.NumberPrefix;
		target.NumberSufix = source.NumberSufix;
		target.ParaStyleName = source.ParaStyleName;
		target.PatternType = source.PatternType;
		target.PicBulletId = source.PicBulletId;
		target.StartAt = source.StartAt;
		target.TabSpaceAfter = source.TabSpaceAfter;
		target.TextPosition = source.TextPosition;
		target.UsePrevLevelPattern = source.UsePrevLevelPattern;
		target.Word6Legacy = source.Word6Legacy;
	}

	/// <summary>
	/// Maps the keyword to a case number 0 to 6, and each matching case returns at once. A null
	/// keyword or one not in the table falls through to Arabic numbering at the end.
	/// </summary>
	private void ApplyPageNumbering(string text, string keyword, string parameter)
	{
		int num;
		if (keyword != null)
		{
			// The table is built on the first call and reused on every later call.
			if (LookupTables.ahyi == null)
			{
				LookupTables.ahyi = new Dictionary<string, int>(7)
				{
					{
						BookmarkStart.b("C2", 9),
						0
					},
					{
						BookmarkStart.b("B2", 9),
						1
					},
					{
						BookmarkStart.b("AA", 9),
						2
					},
					{
						BookmarkStart.b("AC", 9),
						3
					},
					{
						BookmarkStart.b("AD", 9),
						4
					},
					{
						BookmarkStart.b("A2", 9),
						5
					},
					{
						BookmarkStart.b("C3", 9),
						6
					}
				};
			}
			if (LookupTables.ahyi.TryGetValue(keyword, out num))
			{
				switch (num)
				{
				case 0:
					// Convert.ToInt32 returns 0 for a null parameter and throws on text that is
					// not a number.
					wgo().PageSetup.PageStartingNumber = Convert.ToInt32(parameter);
					return;
				case 1:
					// A restart also sets the starting number to 1, which replaces any number set
					// before it.
					wgo().PageSetup.RestartPageNumbering = true;
					wgo().PageSetup.PageStartingNumber = 1;
					return;
				case 2:
					wgo().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
					return;
				case 3:
					wgo().PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
					return;
				case 4:
					wgo().PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
					return;
				case 5:
					wgo().PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
					return;
				case 6:
					wgo().PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
					return;
				}
			}
		}
		// The fallback for a null or unknown keyword.
		wgo().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
	}

	/// <summary>
	/// A null or unmatched keyword changes nothing. The parameter is parsed only in the branches
	/// that need it.
	/// </summary>
	private void ApplyLineNumbering(string text, string keyword, string parameter)
	{
		if (keyword == null)
		{
			return;
		}
		if (keyword == BookmarkStart.b("", 17))
		{
			// Convert.ToSingle parses with the current culture.
			wgo().PageSetup.LineNumberingDistanceFromText = Convert.ToSingle(parameter);
		}
		else if (keyword == BookmarkStart.b("", 17))
		{
			wgo().PageSetup.LineNumberingStartValue = Convert.ToInt32(parameter);
		}
		else if (keyword == BookmarkStart.b("", 17))
		{
			wgo().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
		}
		else if (keyword == BookmarkStart.b("YN", 17))
		{
			wgo().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
		}
		else if (keyword == BookmarkStart.b("", 17))
		{
			// A currentFormat equal to the default value means no clear setting is pending, so a
			// plain line break is added.
			if (currentFormat == default(LineBreakClear))
			{
				wgl().AppendBreak(BreakType.LineBreak);
			}
			else
			{
				wgl().AppendBreak(BreakType.LineBreak, currentFormat);
			}
			// This relies on AppendBreak having just made the new Break the last item, so its text
			// range gets the current character formatting.
			ApplyCharacterFormat((wgl().LastItem as Break).TextRange.CharacterFormat, currentContext);
		}
	}

	private void ReadFontTableEntry(string text, string keyword, string parameter)
	{
		if (keyword == BookmarkStart.b("", 14) || keyword == BookmarkStart.b("", 14))
		{
			// A new entry replaces currentEntry. If its number matches currentFontIndex, it is
			// also kept as lastFont.
			currentEntry = new FontDefinition();
			currentEntry.wnq(text);
			currentEntry.wnr(Convert.ToInt32(parameter));
			if (currentFontIndex == currentEntry.wnr())
			{
				lastFont = currentEntry;
			}
			return;
		}
		if (keyword == BookmarkStart.b("", 14))
		{
			// Code page keywords that come before any entry are ignored. Otherwise the decoder is
			// switched at once, so the text that follows is decoded with it.
			if (currentEntry != null)
			{
				currentEntry.wnq(RtfSpec.GetCodePage(Convert.ToInt32(parameter)));
				SetCodePage(currentEntry.wnp());
			}
			return;
		}
		if (text.StartsWith(BookmarkStart.b("", 14)) && !fontTableOpen)
		{
			FontDefinition entry = currentEntry;
			entry.wnr(entry.wnq() + DecodeTextToken(text));
			return;
		}
		if (text.StartsWith(BookmarkStart.b("", 14)))
		{
			// Once set, the text branch above no longer adds text to the entry.
			fontTableOpen = true;
		}
	}

	private void SetCodePage(int codePage)
	{
		// A new encoding is chosen only when none exists or the requested code page differs from
		// the current one.
		if (codePageEncoding == null || codePage != codePageEncoding.CodePage)
		{
			// Code pages 42 and 1252 both map to the shared ANSI encoding.
			if (codePage == 42 || codePage == 1252)
			{
				codePageEncoding = RtfSpec.AnsiEncoding;
			}
			else if (codePage > 0 || codePageEncoding == null)
			{
				codePageEncoding = Encoding.GetEncoding(codePage);
			}
			// The old decoder may hold state from the previous encoding, so it is dropped here and
			// made again below.
			activeDecoder = null;
		}
		if (activeDecoder == null && codePageEncoding != null)
		{
			activeDecoder = codePageEncoding.GetDecoder();
		}
	}

	private void ApplySectionSetting(string text, string keyword, string parameter)
	{
		// Each known keyword passes its parameter as an integer to currentField, which must exist
		// by then.
		if (keyword == null)
		{
			return;
		}
		if (keyword == BookmarkStart.b("YQ", 16))
		{
			currentField.wpi(Convert.ToInt32(parameter));
		}
		else if (keyword == BookmarkStart.b("", 16))
		{
			currentField.wpj(Convert.ToInt32(parameter));
		}
		else if (keyword == BookmarkStart.b("YPv", 16))
		{
			currentField.wph(Convert.ToInt32(parameter));
		}
	}

	private void ApplyCharsetFromFont(string keyword, string parameter)
	{
		if (keyword == null)
		{
			return;
		}
		// Each keyword selects a fixed code page: 1252, 10000, 437, 850, or, for the last one, the
		// code page given in the parameter.
		if (keyword == BookmarkStart.b("", 2))
		{
			SetCodePage(1252);
		}
		else if (keyword == BookmarkStart.b("", 2))
		{
			SetCodePage(10000);
		}
		else if (keyword == BookmarkStart.b("", 2))
		{
			SetCodePage(437);
		}
		else if (keyword == BookmarkStart.b("", 2))
		{
			SetCodePage(850);
		}
		else if (keyword == BookmarkStart.b("", 2))
		{
			SetCodePage(Convert.ToInt32(parameter));
			// Only this branch keeps the new decoder as defaultDecoder.
			defaultDecoder = activeDecoder;
		}
	}
}
