/*
 * Reads RTF control words and applies them to the document being built. It also copies list
 * formatting from one list style or level to another. Page and line numbering words change the
 * current section's page setup, and one line-numbering word instead adds a line break to the
 * current paragraph. Font table, color table and charset words update the shared CurrentFont,
 * CurrentColor, CurrentEncoding and byteDecoder state. SetCodePage is the only place the encoding
 * changes, and it throws the decoder away whenever the encoding is replaced, so no decoder is kept
 * for an encoding that is no longer current.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Converters;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;

internal partial class RtfReader : IDisposable
{
	/// <summary>
	/// Copies the list type, name and each level by index, so target must have at least as many
	/// levels as source. A null bullet, prefix or suffix, or a false flag, leaves the target's
	/// value as it was, so this merges into target rather than fully overwriting it.
	/// </summary>
	private void CopyListStyle(ListStyle source, ListStyle target)
	{
		target.ListType = source.ListType;
		target.Name = source.Name;
		for (int num = 0; num < source.Levels.Count; num++)
		{
			target.Levels[num].ParagraphFormat.LeftIndent = source.Levels[num].ParagraphFormat.LeftIndent;
			target.Levels[num].ParagraphFormat.FirstLineIndent = source.Levels[num].ParagraphFormat.FirstLineIndent;
			target.Levels[num].CharacterFormat.FontName = source.Levels[num].CharacterFormat.FontName;
			if (source.Levels[num].BulletCharacter != null)
			{
				target.Levels[num].BulletCharacter = source.Levels[num].BulletCharacter;
			}
			target.Levels[num].FollowCharacter = source.Levels[num].FollowCharacter;
			if (source.Levels[num].NoLevelText)
			{
				target.Levels[num].NoLevelText = source.Levels[num].NoLevelText;
			}
			if (source.Levels[num].NoRestartByHigher)
			{
				target.Levels[num].NoRestartByHigher = source.Levels[num].NoRestartByHigher;
			}
			target.Levels[num].NumberAlignment = source.Levels[num].NumberAlignment;
			target.Levels[num].NumberPosition = source.Levels[num].NumberPosition;
			if (source.Levels[num].NumberPrefix != null)
			{
				target.Levels[num].NumberPrefix = source.Levels[num].NumberPrefix;
			}
			if (source.Levels[num].NumberSufix != null)
			{
				target.Levels[num].NumberSufix = source.Levels[num].NumberSufix;
			}
			target.Levels[num].PatternType = source.Levels[num].PatternType;
			target.Levels[num].StartAt = source.Levels[num].StartAt;
			// TabSpaceAfter is copied only when the source level's paragraph has at least one tab
			// stop.
			if (source.Levels[num].ParagraphFormat.Tabs.Count > 0)
			{
				target.Levels[num].TabSpaceAfter = source.Levels[num].TabSpaceAfter;
			}
			target.Levels[num].TextPosition = source.Levels[num].TextPosition;
		}
	}

	/// <summary>
	/// Unlike CopyListStyle, every property here is copied without condition, nulls included. The
	/// level's paragraph and character formats are not copied.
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
	/// The first keyword that matches picks the branch. A null or unmatched keyword falls back to
	/// Arabic numbering.
	/// </summary>
	private void ApplyPageNumbering(string token, string keyword, string parameter)
	{
		string text = keyword;
		if (text == null)
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
		}
		else if (text == ColumnCollection.b("", 17))
		{
			// Convert.ToInt32 returns 0 for a null parameter and throws FormatException for
			// non-numeric text.
			GetCurrentSection().PageSetup.PageStartingNumber = Convert.ToInt32(parameter);
		}
		else if (text == ColumnCollection.b("", 17))
		{
			// The restart branch also resets the starting number to 1, which overrides any
			// starting number set before it in the same section.
			GetCurrentSection().PageSetup.RestartPageNumbering = true;
			GetCurrentSection().PageSetup.PageStartingNumber = 1;
		}
		else if (text == ColumnCollection.b("", 17))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
		}
		else if (text == ColumnCollection.b("", 17))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
		}
		else if (text == ColumnCollection.b("", 17))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
		}
		else if (text == ColumnCollection.b("", 17))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
		}
		else if (text == ColumnCollection.b("", 17))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
		}
		else
		{
			GetCurrentSection().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
		}
	}

	/// <summary>
	/// A null or unmatched keyword changes nothing. The numeric branches read the parameter with
	/// Convert, which throws on non-numeric text.
	/// </summary>
	private void ApplyLineNumbering(string token, string keyword, string parameter)
	{
		string text = keyword;
		if (text == null)
		{
			return;
		}
		if (text == ColumnCollection.b("", 13))
		{
			GetCurrentSection().PageSetup.LineNumberingDistanceFromText = Convert.ToSingle(parameter);
		}
		else if (text == ColumnCollection.b("", 13))
		{
			GetCurrentSection().PageSetup.LineNumberingStartValue = Convert.ToInt32(parameter);
		}
		else if (text == ColumnCollection.b("", 13))
		{
			GetCurrentSection().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
		}
		else if (text == ColumnCollection.b("", 13))
		{
			GetCurrentSection().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
		}
		else if (text == ColumnCollection.b("", 13))
		{
			// A break with no clear setting uses the plain overload. Otherwise the current clear
			// mode goes with the break.
			if (CurrentLineBreakClear == LineBreakClear.None)
			{
				GetCurrentParagraph().AppendBreak(BreakType.LineBreak);
			}
			else
			{
				GetCurrentParagraph().AppendBreak(BreakType.LineBreak, CurrentLineBreakClear);
			}
			// The cast assumes AppendBreak left the new break as the paragraph's last item, so the
			// current character format lands on that break.
			ApplyCharacterFormat((GetCurrentParagraph().LastItem as Break).TextRange.CharacterFormat, CurrentFrame);
		}
	}

	/// <summary>
	/// A matching keyword starts a new font entry whose id comes from the parameter. When
	/// PendingNumber equals that id, for example both 3, the entry is also kept as baseStyle.
	/// </summary>
	private void ApplyFontTableEntry(string token, string keyword, string parameter)
	{
		if (keyword == ColumnCollection.b("", 17) || keyword == ColumnCollection.b("", 17))
		{
			CurrentFont = new RtfFontInfo();
			CurrentFont.SetKey(token);
			CurrentFont.SetId(Convert.ToInt32(parameter));
			if (PendingNumber == CurrentFont.GetId())
			{
				baseStyle = CurrentFont;
			}
		}
		else if (keyword == ColumnCollection.b("", 17))
		{
			// A charset that arrives before any font entry is ignored. Otherwise it sets both the
			// font's code page and the reader's active encoding.
			if (CurrentFont != null)
			{
				CurrentFont.SetCodePage(RtfSpec.GetCodePage(Convert.ToInt32(parameter)));
				SetCodePage(CurrentFont.GetCodePage());
			}
		}
		else if (token.StartsWith(ColumnCollection.b("", 17)) && !hasPendingList)
		{
			// Text tokens are appended to the current font's name until hasPendingList is set.
			// CurrentFont is not checked for null on this path.
			RtfFontInfo font = CurrentFont;
			font.SetName(font.GetName() + DecodeText(token));
		}
		else if (token.StartsWith(ColumnCollection.b("", 17)))
		{
			// Once set here, hasPendingList stops later text tokens from being added to the font
			// name, and nothing in this code clears it.
			hasPendingList = true;
		}
	}

	/// <summary>
	/// A code page of 0 or below keeps the existing encoding. It is passed to Encoding.GetEncoding
	/// only when no encoding exists yet.
	/// </summary>
	private void SetCodePage(int codePage)
	{
		if (CurrentEncoding == null || codePage != CurrentEncoding.CodePage)
		{
			if (codePage == 42 || codePage == 1252)
			{
				CurrentEncoding = RtfSpec.AnsiEncoding;
			}
			else if (codePage > 0 || CurrentEncoding == null)
			{
				CurrentEncoding = Encoding.GetEncoding(codePage);
			}
			// A decoder keeps partial multi-byte state for its own encoding, so it is dropped
			// whenever the encoding is replaced.
			byteDecoder = null;
		}
		// The decoder is built lazily from whatever encoding is current.
		if (byteDecoder == null && CurrentEncoding != null)
		{
			byteDecoder = CurrentEncoding.GetDecoder();
		}
	}

	/// <summary>
	/// Each matching keyword sets one channel of CurrentColor from the parameter. A null or
	/// unmatched keyword is ignored.
	/// </summary>
	private void ApplyColorComponent(string token, string keyword, string parameter)
	{
		string text = keyword;
		if (text == null)
		{
			return;
		}
		if (text == ColumnCollection.b("", 0))
		{
			CurrentColor.SetBlue(Convert.ToInt32(parameter));
		}
		else if (text == ColumnCollection.b("", 0))
		{
			CurrentColor.SetGreen(Convert.ToInt32(parameter));
		}
		else if (text == ColumnCollection.b("", 0))
		{
			CurrentColor.SetRed(Convert.ToInt32(parameter));
		}
	}

	/// <summary>
	/// Each charset keyword maps to a fixed code page, except the last branch, which takes the code
	/// page from the parameter. A null or unmatched keyword leaves the encoding unchanged.
	/// </summary>
	private void ApplyCharset(string keyword, string parameter)
	{
		string text = keyword;
		if (text == null)
		{
			return;
		}
		if (text == ColumnCollection.b("", 14))
		{
			SetCodePage(1252);
		}
		else if (text == ColumnCollection.b("", 14))
		{
			SetCodePage(10000);
		}
		else if (text == ColumnCollection.b("", 14))
		{
			SetCodePage(437);
		}
		else if (text == ColumnCollection.b("", 14))
		{
			SetCodePage(850);
		}
		else if (text == ColumnCollection.b("", 14))
		{
			SetCodePage(Convert.ToInt32(parameter));
		}
	}
}
