/*
 * Part of the RTF reader that turns parsed control words into document settings. It copies list
 * styles and levels, switches the text encoding for code-page keywords, builds font definitions,
 * and applies page numbering, line numbering and colour components to the current section or
 * shared reader state. The handlers take the token, its keyword and its parameter string, and
 * convert the parameter with Convert, so a null parameter reads as zero. SetCodePage keeps the
 * reader's Encoding (gen) and Decoder (byteDecoder) in step, and both HandleCodePageKeyword and
 * the font code-page branch go through it.
 */
using System;
using System.Text;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Merges per-level formatting into an existing style and does not replace its levels. Levels
	/// are indexed by the source count, so the target must have at least as many levels as the
	/// source.
	/// </summary>
	private void CopyListStyle(WelriTec.Documents.ListStyle source, WelriTec.Documents.ListStyle target)
	{
		target.ListType = source.ListType;
		target.Name = source.Name;
		for (int i = 0; i < source.Levels.Count; i++)
		{
			target.Levels[i].ParagraphFormat.LeftIndent = source.Levels[i].ParagraphFormat.LeftIndent;
			target.Levels[i].ParagraphFormat.FirstLineIndent = source.Levels[i].ParagraphFormat.FirstLineIndent;
			target.Levels[i].CharacterFormat.FontName = source.Levels[i].CharacterFormat.FontName;
			// A null bullet, prefix or suffix in the source leaves the target's own value in place
			// rather than clearing it.
			if (source.Levels[i].BulletCharacter != null)
			{
				target.Levels[i].BulletCharacter = source.Levels[i].BulletCharacter;
			}
			target.Levels[i].FollowCharacter = source.Levels[i].FollowCharacter;
			// These flags are copied only when true, so the merge can set them but never clears a
			// flag the target already has.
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
			// The tab space is taken only when the source level's paragraph format has at least
			// one tab stop.
			if (source.Levels[i].ParagraphFormat.Tabs.Count > 0)
			{
				target.Levels[i].TabSpaceAfter = source.Levels[i].TabSpaceAfter;
			}
			target.Levels[i].TextPosition = source.Levels[i].TextPosition;
		}
	}

	/// <summary>
	/// Unlike CopyListStyle, this copies every listed property unconditionally, so nulls and false
	/// values overwrite the target. Paragraph and character formats are not copied.
	/// </summary>
	private void CopyListLevel(WelriTec.Documents.ListLevel source, WelriTec.Documents.ListLevel target)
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

	private void HandleCodePageKeyword(string keyword, string parameter)
	{
		switch (keyword)
		{
		case "\\cp":
			// A null parameter converts to 0, and a non-numeric one throws FormatException.
			SetCodePage(Convert.ToInt32(parameter));
			break;
		case "\\mac":
			// The RTF charset keywords map to fixed code pages: 10000 for Mac, 1252 for ANSI, 850
			// for PC and 437 for PCA. Unknown keywords change nothing.
			SetCodePage(10000);
			break;
		case "\\ansi":
			SetCodePage(1252);
			break;
		case "\\pc":
			SetCodePage(850);
			break;
		case "\\pca":
			SetCodePage(437);
			break;
		}
	}

	/// <summary>
	/// Despite its name, it builds a font definition from font-table tokens and tracks it in
	/// currentFont.
	/// </summary>
	private void HandleListToken(string token, string keyword, string parameter)
	{
		const int num = 17;
		if (keyword == WelriTec.Collections.ColumnCollection.b("", num) || keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			currentFont = new FontDefinition();
			currentFont.SetControlWord(token);
			currentFont.SetFontId(System.Convert.ToInt32(parameter));
			// When the new font's id equals currentIndex, it also becomes currentText.
			if (currentIndex == currentFont.GetFontId())
			{
				currentText = currentFont;
			}
			return;
		}
		if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			// A code-page token before any font has been defined is ignored.
			if (currentFont == null)
			{
				return;
			}
			// The parameter is mapped through RtfSpec before use, and the reader's encoding then
			// switches to that font's code page.
			currentFont.SetCodePage(WelriTec.Converters.RtfSpec.GetCodePage(System.Convert.ToInt32(parameter)));
			SetCodePage(currentFont.GetCodePage());
			return;
		}
		// While isFirstList is false, matching tokens are unescaped and appended to the current
		// font's name.
		if (token.StartsWith(WelriTec.Collections.ColumnCollection.b("", num)) && !isFirstList)
		{
			FontDefinition font = currentFont;
			font.SetName(font.GetName() + UnescapeText(token));
			return;
		}
		if (token.StartsWith(WelriTec.Collections.ColumnCollection.b("", num)))
		{
			isFirstList = true;
		}
	}

	private void ApplyPageNumberFormat(string token, string keyword, string parameter)
	{
		const int num4 = 6;
		// A missing keyword resets the section to Arabic numbering, as does any keyword that
		// matches no branch.
		if (keyword == null)
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
			return;
		}
		if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			GetCurrentSection().PageSetup.PageStartingNumber = System.Convert.ToInt32(parameter);
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			// Restarting numbering also forces the starting number to 1.
			GetCurrentSection().PageSetup.RestartPageNumbering = true;
			GetCurrentSection().PageSetup.PageStartingNumber = 1;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.RomanUpper;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.RomanLower;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.LetterUpper;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num4))
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.LetterLower;
		}
		else
		{
			GetCurrentSection().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
		}
	}

	private void ApplyLineNumbering(string token, string keyword, string parameter)
	{
		const int num = 15;
		if (keyword == null)
		{
			return;
		}
		if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			// Convert.ToSingle parses using the current culture's number format.
			GetCurrentSection().PageSetup.LineNumberingDistanceFromText = System.Convert.ToSingle(parameter);
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			GetCurrentSection().PageSetup.LineNumberingStartValue = System.Convert.ToInt32(parameter);
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			GetCurrentSection().PageSetup.LineNumberingRestartMode = WelriTec.LineNumberingRestartMode.RestartPage;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			GetCurrentSection().PageSetup.LineNumberingRestartMode = WelriTec.LineNumberingRestartMode.Continuous;
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			// This branch adds a line break to the current paragraph instead of changing section
			// setup.
			GetCurrentParagraph().AppendBreak(WelriTec.Documents.BreakType.LineBreak);
		}
	}

	/// <summary>
	/// Sets one colour component on the shared columnSettings object per call. Unmatched keywords
	/// are ignored.
	/// </summary>
	private void ApplyColumnProperty(string token, string keyword, string parameter)
	{
		const int num = 5;
		if (keyword == null)
		{
			return;
		}
		if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			columnSettings.SetRed(System.Convert.ToInt32(parameter));
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			columnSettings.SetGreen(System.Convert.ToInt32(parameter));
		}
		else if (keyword == WelriTec.Collections.ColumnCollection.b("", num))
		{
			columnSettings.SetBlue(System.Convert.ToInt32(parameter));
		}
	}

	private void SetCodePage(int codePage)
	{
		// The encoding is rebuilt only when none exists yet or the code page differs. A repeated
		// call with the same code page keeps the existing decoder, so its pending multi-byte state
		// is preserved.
		if (gen == null || codePage != gen.CodePage)
		{
			// Code pages 42 and 1252 both map to RtfSpec's AnsiEncoding instead of being looked
			// up.
			if (codePage == 42 || codePage == 1252)
			{
				gen = WelriTec.Converters.RtfSpec.AnsiEncoding;
			}
			else if (codePage > 0 || gen == null)
			{
				gen = System.Text.Encoding.GetEncoding(codePage);
			}
			byteDecoder = null;
		}
		if (byteDecoder == null && gen != null)
		{
			byteDecoder = gen.GetDecoder();
		}
	}
}
