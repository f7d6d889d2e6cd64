/*
 * Turns document formatting into text for XML output. ComputeParagraphIndents resolves a list
 * paragraph's left and first-line indents by merging list settings from the paragraph and its
 * style chain, then layering list level, paragraph style and direct paragraph values in that
 * order. BuildCharacterFormatText joins several markup fragments for a character format in a fixed
 * order. Two of those fragments walk the same layers, from document defaults through the default
 * and current paragraph styles and the character style to the run's own format. They read the
 * shared currentParagraph and DefaultParagraphStyle members.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Xml;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Updates the caller's indents only for numbered or bulleted paragraphs that resolve to a list
    /// level. Every early return leaves both ref values as passed in.
    /// </summary>
    private void ComputeParagraphIndents(Paragraph paragraph, ref float leftIndent, ref float firstLineIndent)
	{
		if (paragraph.ListFormat.IsEmptyList)
		{
			return;
		}
		if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
		{
			return;
		}
		// Works on a separate ListFormat, so the style-chain merge below never changes the
		// paragraph's own list settings.
		ListFormat listFormat = new ListFormat((IParagraph)paragraph);
		listFormat.jdi(paragraph.ListFormat);
		ParagraphStyle paraStyle = paragraph.ParaStyle;
		ParagraphStyle baseStyle = paraStyle;
		while (baseStyle != null)
		{
			// A style with list settings and no resolved style or level, or whose id is the
			// level's own paragraph style, is merged and the walk moves to its base style.
			// Reaching the next check therefore means CurrentListStyle and CurrentListLevel are
			// both set, so enumerating Levels is not done on a null style.
			if (!baseStyle.ListFormat.IsEmptyList && (baseStyle.ListFormat.CurrentListStyle == null || baseStyle.ListFormat.CurrentListLevel == null || baseStyle.StyleId == baseStyle.ListFormat.CurrentListLevel.ParaStyleName))
			{
				listFormat.jdi(baseStyle.ListFormat);
				baseStyle = baseStyle.BaseStyle;
				continue;
			}
			bool matched = false;
			if (!baseStyle.ListFormat.IsEmptyList && !baseStyle.ListFormat.HasKey(0) && !listFormat.HasKey(0))
			{
				// A style named as some level's ParaStyleName sets the level number from that
				// level and keeps the walk going; if no level names it, the walk stops.
				foreach (ListLevel level in baseStyle.ListFormat.CurrentListStyle.Levels)
				{
					if (!(baseStyle.StyleId == level.ParaStyleName))
					{
						continue;
					}
					matched = true;
					listFormat.jdi(baseStyle.ListFormat);
					listFormat.ListLevelNumber = baseStyle.ListFormat.CurrentListStyle.Levels.chg(level);
					break;
				}
			}
			if (!matched)
			{
				break;
			}
			baseStyle = baseStyle.BaseStyle;
		}
		if (listFormat == null || listFormat.CurrentListStyle == null)
		{
			return;
		}
		ListStyle currentListStyle = listFormat.CurrentListStyle;
		// Level 0 is used unless the merged format has key 0 set.
		int levelNumber = 0;
		if (listFormat.HasKey(0))
		{
			levelNumber = listFormat.ListLevelNumber;
		}
		ListLevel listLevel = null;
		if (currentListStyle.Levels.Count > 0)
		{
			listLevel = currentListStyle.GetNearLevel(levelNumber);
		}
		if (listLevel != null)
		{
			ListOverride listOverride = null;
			// A list override looked up by name replaces the style's level only when it has an
			// entry for this level number with OverrideFormatting set.
			if (listFormat.LFOStyleName != null && listFormat.LFOStyleName.Length > 0)
			{
				listOverride = paragraph.Document.ListOverrides.affh(listFormat.LFOStyleName);
			}
			if (listOverride != null && listOverride.naj().aagg(levelNumber) && listOverride.naj().aage(levelNumber).OverrideFormatting)
			{
				listLevel = listOverride.naj().aage(levelNumber).OverrideListLevel;
			}
			if (currentListStyle.ListType == ListType.Numbered || currentListStyle.ListType == ListType.Bulleted)
			{
				// For the left indent, a later step wins: the level's value, then the paragraph
				// style's under the conditions below, then the paragraph's own format.
				if (listLevel.ParagraphFormat.HasKey(1160))
				{
					leftIndent = listLevel.ParagraphFormat.LeftIndent;
				}
				// With no list type on the paragraph itself, the style value is taken if the style
				// sets key 1160 or holds a non-zero value that differs from the level's.
				if (paragraph.ListFormat.ListType == ListType.NoList)
				{
					if (paraStyle.ParagraphFormat.HasKey(1160) || (paraStyle.ParagraphFormat.LeftIndent != 0f && paraStyle.ParagraphFormat.LeftIndent != listLevel.ParagraphFormat.LeftIndent))
					{
						leftIndent = paraStyle.ParagraphFormat.LeftIndent;
					}
				}
				else if (!paragraph.ListFormat.HasKey(1) && paraStyle.ListFormat.HasKey(1) && (paraStyle.ParagraphFormat.HasKey(1160) || !listLevel.ParagraphFormat.HasKey(1160)))
				{
					leftIndent = paraStyle.ParagraphFormat.LeftIndent;
				}
				if (paragraph.Format.HasKey(1160))
				{
					leftIndent = paragraph.Format.LeftIndent;
				}
				// The first-line indent follows the same precedence, using key 1170 instead of
				// 1160.
				if (listLevel.ParagraphFormat.HasKey(1170))
				{
					firstLineIndent = listLevel.ParagraphFormat.FirstLineIndent;
				}
				if (paragraph.ListFormat.ListType == ListType.NoList)
				{
					if (paraStyle.ParagraphFormat.HasKey(1170) || (paraStyle.ParagraphFormat.FirstLineIndent != 0f && paraStyle.ParagraphFormat.FirstLineIndent != listLevel.ParagraphFormat.FirstLineIndent))
					{
						firstLineIndent = paraStyle.ParagraphFormat.FirstLineIndent;
					}
				}
				else if (!paragraph.ListFormat.HasKey(1) && paraStyle.ListFormat.HasKey(1) && (paraStyle.ParagraphFormat.HasKey(1170) || !listLevel.ParagraphFormat.HasKey(1170)))
				{
					firstLineIndent = paraStyle.ParagraphFormat.FirstLineIndent;
				}
				if (paragraph.Format.HasKey(1170))
				{
					firstLineIndent = paragraph.Format.FirstLineIndent;
				}
				// A negative first-line indent with no left indent set anywhere becomes the left
				// indent. For example, -18 with left 0 gives left 18.
				if (firstLineIndent < 0f && leftIndent == 0f && !paragraph.Format.HasValue(1160) && !paraStyle.ParagraphFormat.HasValue(1160))
				{
					leftIndent = Math.Abs(firstLineIndent);
				}
			}
		}
		listFormat.Close();
	}

	private string GetCharacterFormatText(CharacterFormat format)
	{
		return this.BuildCharacterFormatText(format, false);
	}

	/// <summary>
	/// The option argument is not read. Fragments are appended in a fixed order, and that order is
	/// the order of the output text.
	/// </summary>
	private string BuildCharacterFormatText(CharacterFormat format, bool option)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(this.BuildSpacingMarkup(format));
		stringBuilder.Append(this.BuildTextColorMarkup(format));
		stringBuilder.Append(this.BuildRunProperties(format));
		stringBuilder.Append(this.BuildBackgroundMarkup(format));
		// Each call passes a format key and two markup strings; key 130 passes an empty string as
		// its second string.
		this.AppendFlagProperty((short)120, BookmarkStart.b("", 10), BookmarkStart.b("", 10), format, stringBuilder);
		this.AppendFlagProperty((short)60, BookmarkStart.b("", 10), BookmarkStart.b("", 10), format, stringBuilder);
		this.AppendFlagProperty((short)130, BookmarkStart.b("", 10), string.Empty, format, stringBuilder);
		this.AppendFlagProperty((short)70, BookmarkStart.b("", 10), BookmarkStart.b("", 10), format, stringBuilder);
		this.AppendFlagProperty((short)110, BookmarkStart.b("", 10), BookmarkStart.b("", 10), format, stringBuilder);
		this.AppendFlagProperty((short)80, BookmarkStart.b("", 10), BookmarkStart.b("", 10), format, stringBuilder);
		stringBuilder.Append(this.GetDocumentDefaultFormatText(format));
		stringBuilder.Append(this.GetParagraphCharacterFormatText(format));
		// A language fragment is added when the format is Bidi or has key 265 set; Bidi picks the
		// first string.
		if (format.Bidi || format.HasValue(265))
		{
			string language;
			if (format.Bidi)
			{
				language = BookmarkStart.b("", 10);
			}
			else
			{
				language = BookmarkStart.b("", 10);
			}
			stringBuilder.AppendFormat(BookmarkStart.b("", 10), language);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Lower layers are processed first and each later result is assigned over the earlier one,
	/// ending with the format itself.
	/// </summary>
	private string GetParagraphCharacterFormatText(CharacterFormat format)
	{
		string text = string.Empty;
		if (format.Document.DefCharFormat != null)
		{
			text = GetFontFormatText(format.Document.DefCharFormat);
		}
		if (DefaultParagraphStyle != null)
		{
			text = GetFontFormatText(DefaultParagraphStyle.CharacterFormat);
		}
		if (currentParagraph != null && currentParagraph.ParaStyle != null)
		{
			text = GetFontFormatText(currentParagraph.ParaStyle.CharacterFormat);
		}
		if (format.CharStyle != null)
		{
			text = GetFontFormatText(format.CharStyle.CharacterFormat);
		}
		text = GetFontFormatText(format);
		return text;
	}

	/// <summary>
	/// Returns null for a null format and an empty string when nothing applies. Output needs key
	/// 140 set, underline or strike-through, and a current paragraph that is absent or has text.
	/// Underline and strike each add one optional part between the opening and closing strings.
	/// </summary>
	private string GetFontFormatText(CharacterFormat format)
	{
		StringBuilder stringBuilder;
		if (format == null)
		{
			return null;
		}
		stringBuilder = new StringBuilder();
		if (format.HasValue(140)
			&& (format.UnderlineStyle != UnderlineStyle.None || format.DoubleStrike || format.IsStrikeout)
			&& (currentParagraph == null || currentParagraph.Text != ""))
		{
			stringBuilder.Append(BookmarkStart.b("", 17));
			if (format.UnderlineStyle != UnderlineStyle.None)
			{
				stringBuilder.Append(BookmarkStart.b("", 17));
			}
			if (format.DoubleStrike || format.IsStrikeout)
			{
				stringBuilder.Append(BookmarkStart.b("", 17));
			}
			stringBuilder.Append(BookmarkStart.b("", 17));
		}
		return stringBuilder.ToString();
	}

	private string GetDocumentDefaultFormatText(CharacterFormat format)
	{
		string text = string.Empty;
		if (format.Document.DefCharFormat != null)
		{
			text = GetVerticalAlignmentText(format.Document.DefCharFormat);
		}
		if (DefaultParagraphStyle != null)
		{
			text = GetVerticalAlignmentText(DefaultParagraphStyle.CharacterFormat);
		}
		if (currentParagraph != null && currentParagraph.ParaStyle != null)
		{
			text = GetVerticalAlignmentText(currentParagraph.ParaStyle.CharacterFormat);
		}
		if (format.CharStyle != null)
		{
			text = GetVerticalAlignmentText(format.CharStyle.CharacterFormat);
		}
		text = GetVerticalAlignmentText(format);
		return text;
	}

	/// <summary>
	/// Produces text only when key 210 is set and the format is subscript or superscript; otherwise
	/// returns an empty string.
	/// </summary>
	private string GetVerticalAlignmentText(CharacterFormat format)
	{
		StringBuilder stringBuilder;
		if (format == null)
		{
			return string.Empty;
		}
		stringBuilder = new StringBuilder();
		if (!format.HasValue(210))
		{
			return string.Empty;
		}
		if (format.SubSuperScript == SubSuperScript.SubScript)
		{
			stringBuilder.Append(BookmarkStart.b("", 5));
			// The value is the half font size divided by 12, rounded to two decimals. For example,
			// 22 gives 1.83 and 24 gives 2.
			stringBuilder.Append(BookmarkStart.b("", 5) + XmlConvert.ToString(Math.Round((float)GetHalfFontSize(format) / 12f, 2)) + BookmarkStart.b("", 5));
		}
		else if (format.SubSuperScript == SubSuperScript.SuperScript)
		{
			stringBuilder.Append(BookmarkStart.b("", 5));
			stringBuilder.Append(BookmarkStart.b("", 5) + XmlConvert.ToString(Math.Round((float)GetHalfFontSize(format) / 12f, 2)) + BookmarkStart.b("", 5));
		}
		return stringBuilder.ToString();
	}
}
