/*
 * Copies formatting between importer objects and applies parsed RTF control words to page setup,
 * the font table, the current color and the text encoding. Each Apply method takes a token, a
 * keyword and a parameter string. It compares the keyword against fixed strings and writes the
 * parsed parameter into the object from jhr(), into CurrentFont or into CurrentColor.
 * ApplyFontTableEntry and ApplyCodePage both route code pages through SetEncoding. SetEncoding
 * keeps encoding and byteDecoder consistent for later byte decoding.
 */
using System;
using WelriTec;
using System.Collections.Generic;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Text;
using WelriTec.Converters;
using WelriTec.Formatting;
using WelriTec.Collections;
using Spire.CompoundFile.Doc;

internal partial class RtfImporter : IDisposable
{
	/// <summary>
	/// Does nothing if either argument is null. Each HasValue key guards one property, so the
	/// target keeps its own value for anything the source never set.
	/// </summary>
	private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
	{
		if (source != null && target != null)
		{
			if (source.HasValue(3))
				target.FontSize = source.FontSize;
			if (source.HasValue(1))
				target.TextColor = source.TextColor;
			if (source.HasValue(2))
			{
				// A source font name equal to this fixed string is not copied, so the target keeps
				// its existing font.
				if (source.FontName != ClipboardData.b("", 16))
				{
					target.FontName = source.FontName;
					// For the font names matched here, the target is also forced to italic. Italic
					// is copied later, so a source that sets italic explicitly overrides this.
					if (source.FontName == ClipboardData.b("", 16) || source.FontName == ClipboardData.b("", 16))
						target.Italic = true;
				}
			}
			if (source.HasValue(4))
				target.Bold = source.Bold;
			if (source.HasValue(5))
				target.Italic = source.Italic;
			// Underline is copied only when it is not None, so a source can add an underline but
			// never clear one on the target.
			if (source.HasValue(7) && source.UnderlineStyle != UnderlineStyle.None)
				target.UnderlineStyle = source.UnderlineStyle;
			if (source.HasValue(63))
				target.HighlightColor = source.HighlightColor;
			if (source.HasValue(50))
				target.IsShadow = source.IsShadow;
			if (source.HasValue(18))
				target.CharacterSpacing = source.CharacterSpacing;
			if (source.HasValue(17))
				target.Position = source.Position;
			if (source.HasValue(14))
				target.DoubleStrike = source.DoubleStrike;
			if (source.HasValue(51))
				target.Emboss = source.Emboss;
			if (source.HasValue(52))
				target.Engrave = source.Engrave;
			if (source.HasValue(10))
				target.SubSuperScript = source.SubSuperScript;
			if (source.HasValue(9))
				target.TextBackgroundColor = source.TextBackgroundColor;
			if (source.HasValue(54))
				target.AllCaps = source.AllCaps;
			// Bidi is tested by value rather than HasValue. When it is true, the bidi font name
			// and size are copied together; when it is false, the target's bidi settings stay as
			// they were.
			if (source.Bidi)
			{
				target.Bidi = true;
				target.FontNameBidi = source.FontNameBidi;
				target.FontSizeBidi = source.FontSizeBidi;
			}
			if (source.HasValue(59))
				target.BoldBidi = source.BoldBidi;
			if (source.HasValue(109))
				target.FieldVanish = source.FieldVanish;
			if (source.HasValue(53))
				target.Hidden = source.Hidden;
			if (source.HasValue(55))
				target.IsSmallCaps = source.IsSmallCaps;
		}
	}
	/// <summary>
	/// The loop runs over the source's level count and indexes the target with the same index, so
	/// the target must have at least as many levels as the source.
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
				target.Levels[i].BulletCharacter = source.Levels[i].BulletCharacter;
			target.Levels[i].FollowCharacter = source.Levels[i].FollowCharacter;
			// NoLevelText and NoRestartByHigher are copied only when true, so they can be set on
			// the target but never cleared.
			if (source.Levels[i].NoLevelText)
				target.Levels[i].NoLevelText = source.Levels[i].NoLevelText;
			if (source.Levels[i].NoRestartByHigher)
				target.Levels[i].NoRestartByHigher = source.Levels[i].NoRestartByHigher;
			target.Levels[i].NumberAlignment = source.Levels[i].NumberAlignment;
			target.Levels[i].NumberPosition = source.Levels[i].NumberPosition;
			if (source.Levels[i].NumberPrefix != null)
				target.Levels[i].NumberPrefix = source.Levels[i].NumberPrefix;
			if (source.Levels[i].NumberSufix != null)
				target.Levels[i].NumberSufix = source.Levels[i].NumberSufix;
			target.Levels[i].PatternType = source.Levels[i].PatternType;
			target.Levels[i].StartAt = source.Levels[i].StartAt;
			// TabSpaceAfter is taken only when the source level's paragraph has at least one tab
			// stop.
			if (source.Levels[i].ParagraphFormat.Tabs.Count > 0)
				target.Levels[i].TabSpaceAfter = source.Levels[i].TabSpaceAfter;
			target.Levels[i].TextPosition = source.Levels[i].TextPosition;
		}
	}
	/// <summary>
	/// Unlike CopyListStyle, every property here is copied unconditionally, null values included.
	/// The level's paragraph and character formats are not touched.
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
	private void ApplyPageNumbering(string token, string keyword, string parameter)
	{
		if (keyword != null)
		{
			int num;
			// The seven-entry map from keyword to case number is built once, on first use, and
			// kept in a static field shared by all importers.
			if (AlignmentLookup.wap == null)
			{
				var dictionary = new Dictionary<string, int>(7);
				dictionary.Add(ClipboardData.b("", 10), 0);
				dictionary.Add(ClipboardData.b("", 10), 1);
				dictionary.Add(ClipboardData.b("", 10), 2);
				dictionary.Add(ClipboardData.b("", 10), 3);
				dictionary.Add(ClipboardData.b("", 10), 4);
				dictionary.Add(ClipboardData.b("", 10), 5);
				dictionary.Add(ClipboardData.b("", 10), 6);
				AlignmentLookup.wap = dictionary;
			}
			// A null or unrecognised keyword falls back to Arabic page numbering.
			if (!AlignmentLookup.wap.TryGetValue(keyword, out num))
			{
				jhr().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
			}
			else
			{
				switch (num)
				{
					case 0:
						// The parameter is parsed as the first page number; for example "5" makes
						// numbering start at 5.
						jhr().PageSetup.PageStartingNumber = Convert.ToInt32(parameter);
						break;
					case 1:
						// Restarting always begins again at 1, whatever value was set before.
						jhr().PageSetup.RestartPageNumbering = true;
						jhr().PageSetup.PageStartingNumber = 1;
						break;
					case 2:
						jhr().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
						break;
					case 3:
						jhr().PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
						break;
					case 4:
						jhr().PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
						break;
					case 5:
						jhr().PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
						break;
					case 6:
						jhr().PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
						break;
					default:
						jhr().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
						break;
				}
			}
		}
		else
		{
			jhr().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
		}
	}

	private void ApplyLineNumbering(string token, string keyword, string parameter)
	{
		// A null or unmatched keyword changes nothing, unlike page numbering. The first matching
		// comparison wins.
		if (keyword != null)
		{
			if (keyword == ClipboardData.b("", 13))
			{
				jhr().PageSetup.LineNumberingDistanceFromText = Convert.ToSingle(parameter);
			}
			else if (keyword == ClipboardData.b("", 13))
			{
				jhr().PageSetup.LineNumberingStartValue = Convert.ToInt32(parameter);
			}
			else if (keyword == ClipboardData.b("", 13))
			{
				jhr().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
			}
			else if (keyword == ClipboardData.b("", 13))
			{
				jhr().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
			}
			else if (keyword == ClipboardData.b("", 13))
			{
				// This branch appends a line break through jho() instead of changing page setup.
				jho().AppendBreak(WelriTec.Documents.BreakType.LineBreak);
			}
		}
	}

	private void ApplyFontTableEntry(string token, string keyword, string parameter)
	{
		// Begins a new RtfFont from the token and the parameter parsed as an integer. The font
		// becomes CurrentState when DefaultCodePage equals jnq() on it.
		if (keyword == ClipboardData.b("", 17) || keyword == ClipboardData.b("", 17))
		{
			this.CurrentFont = new RtfFont();
			CurrentFont.jnp(token);
			CurrentFont.jnq(Convert.ToInt32(parameter));
			if (DefaultCodePage == CurrentFont.jnq())
			{
				CurrentState = CurrentFont;
			}
			return;
		}
		if (keyword == ClipboardData.b("", 17))
		{
			// The parameter is mapped through RtfSpec.GetCodePage and stored on the font, and the
			// importer then switches its encoding to jno() of that font.
			if (CurrentFont != null)
			{
				CurrentFont.jnp(RtfSpec.GetCodePage(Convert.ToInt32(parameter)));
				SetEncoding(CurrentFont.jno());
			}
			return;
		}
		// Matching tokens are decoded and appended while isFontTableDone is false. This relies on
		// CurrentFont having been created by an earlier branch.
		if (token.StartsWith(ClipboardData.b("", 17)) && !isFontTableDone)
		{
			RtfFont font = this.CurrentFont;
			font.jnq(font.jnp() + this.DecodeEscapedText(token));
		}
		else if (token.StartsWith(ClipboardData.b("", 17)))
		{
			// Once this flag is set, later tokens with the first prefix no longer reach the font.
			isFontTableDone = true;
		}
	}
	/// <summary>
	/// Code pages 42 and 1252 both use RtfSpec.AnsiEncoding, and other positive pages use
	/// Encoding.GetEncoding. Example: SetEncoding(0) with an existing encoding keeps that encoding
	/// but still clears byteDecoder, which is then rebuilt from it.
	/// </summary>
	private void SetEncoding(int codePage)
	{
		if (this.encoding == null || codePage != encoding.CodePage)
		{
			if (codePage == 42 || codePage == 1252)
			{
				this.encoding = RtfSpec.AnsiEncoding;
			}
			else if (codePage > 0 || this.encoding == null)
			{
				this.encoding = Encoding.GetEncoding(codePage);
			}
			// A Decoder buffers partial multibyte sequences, so replacing it drops any bytes held
			// from the previous encoding.
			this.byteDecoder = null;
		}
		if (this.byteDecoder == null && this.encoding != null)
		{
			this.byteDecoder = this.encoding.GetDecoder();
		}
	}

	/// <summary>
	/// Each of the three keywords passes its parsed parameter to a different setter on
	/// CurrentColor, which must already exist. Any other keyword is ignored.
	/// </summary>
	private void ApplyColorComponent(string token, string keyword, string parameter)
	{
		if (keyword != null)
		{
			if (keyword == ClipboardData.b("", 12))
			{
				CurrentColor.joz(Convert.ToInt32(parameter));
			}
			else if (keyword == ClipboardData.b("", 12))
			{
				CurrentColor.jpa(Convert.ToInt32(parameter));
			}
			else if (keyword == ClipboardData.b("", 12))
			{
				CurrentColor.joy(Convert.ToInt32(parameter));
			}
		}
	}

	/// <summary>
	/// The first four keywords select the standard pages Windows-1252, Mac Roman, 437 and 850. The
	/// fifth reads the page number from the parameter, where zero or a negative value keeps the
	/// current encoding.
	/// </summary>
	private void ApplyCodePage(string keyword, string parameter)
	{
		if (keyword != null)
		{
			if (keyword == ClipboardData.b("", 17))
			{
				SetEncoding(1252);
			}
			else if (keyword == ClipboardData.b("", 17))
			{
				SetEncoding(10000);
			}
			else if (keyword == ClipboardData.b("", 17))
			{
				SetEncoding(437);
			}
			else if (keyword == ClipboardData.b("", 17))
			{
				SetEncoding(850);
			}
			else if (keyword == ClipboardData.b("", 17))
			{
				SetEncoding(Convert.ToInt32(parameter));
			}
		}
	}
}
