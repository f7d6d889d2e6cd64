/*
 * Builds the formatting text for one paragraph into a TextBuffer, piece by piece, from its
 * ParagraphFormat, its named style, any list level it belongs to and document-wide defaults.
 * BuildParagraphCss drives the work and hands spacing to BuildSpacingCss, which relies on
 * FormatPointValue, AppendSelectorVariant and BuildLineSpacing. Lengths given in points are
 * written as whole twips, twenty per point. The methods share the separator field, the document,
 * EscapeMap, divStyles and bodyDepth, and BuildParagraphCss can add entries to divStyles and call
 * WriteStyleByName for a style name that EscapeMap does not yet hold.
 */
using System;
using System.Drawing;
internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	/// <summary>
	/// A null format yields a buffer holding only an empty string. A null paragraph is allowed and
	/// only drops the paragraph-dependent pieces: style class, list indents, the cell entry, the
	/// paragraph style's character format and the depth entry.
	/// </summary>
	private TextBuffer BuildParagraphCss(WelriTec.Formatting.ParagraphFormat format, WelriTec.Documents.Paragraph paragraph)
	{
		int key = 10;
		TextBuffer buffer = new TextBuffer();
		if (format == null)
		{
			buffer.aesl(string.Empty);
			return buffer;
		}
		string styleClass = string.Empty;
		string styleName = string.Empty;
		if (paragraph != null)
		{
			styleName = paragraph.StyleName;
			if (string.IsNullOrEmpty(styleName))
			{
				styleName = WelriTec.BookmarkStart.b("", key);
			}
			// An unknown style name is first passed to WriteStyleByName, and the map is checked
			// again afterwards. If the name is still missing, styleClass stays empty and an empty
			// string is appended later.
			if (!EscapeMap().ContainsKey(styleName))
			{
				WriteStyleByName(styleName);
			}
			if (EscapeMap().ContainsKey(styleName))
			{
				styleClass = EscapeMap()[styleName];
			}
		}
		WelriTec.Formatting.ParagraphFormat styleFormat = null;
		if (paragraph != null && !string.IsNullOrEmpty(paragraph.StyleName))
		{
			WelriTec.Documents.Style style = document.Styles.FindByName(paragraph.StyleName);
			WelriTec.Documents.ParagraphStyle paragraphStyle = style as WelriTec.Documents.ParagraphStyle;
			if (paragraphStyle != null && paragraphStyle.ParagraphFormat != null)
			{
				styleFormat = paragraphStyle.ParagraphFormat;
			}
		}
		// List indents are used only when the paragraph is in a real list, not one whose type is
		// NoList.
		WelriTec.Formatting.ListFormat listFormat = paragraph != null ? paragraph.GetListFormatForApplyStyle() : null;
		bool hasList = listFormat != null && listFormat.ListType != WelriTec.Documents.ListType.NoList;
		if (paragraph != null)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		if (paragraph != null)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		if (format.IsBidi)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		if (format.IsWidowControl)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		buffer.aesl(styleClass);
		buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		int firstLineIndent;
		// The list level's indent applies only when the paragraph format has no value of its own.
		// The cast truncates before multiplying, so 17.5 points becomes 17, then 340, unlike
		// FormatPointValue, which would give 350.
		if (!format.HasValue(1170) && hasList)
		{
			firstLineIndent = (int)listFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent * 20;
		}
		else
		{
			firstLineIndent = (int)format.FirstLineIndent * 20;
		}
		buffer.aesl(firstLineIndent);
		buffer.aesl(separator + (format.IsBidi ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key)));
		int leftIndent;
		if (!format.HasKey(1160) && hasList)
		{
			leftIndent = (int)listFormat.CurrentListLevel.ParagraphFormat.LeftIndent * 20;
		}
		else
		{
			leftIndent = (int)format.LeftIndent * 20;
		}
		buffer.aesl(leftIndent);
		buffer.aesl(separator + (format.IsBidi ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key)));
		int rightIndent;
		if (!format.HasValue(1150) && hasList)
		{
			rightIndent = (int)listFormat.CurrentListLevel.ParagraphFormat.RightIndent * 20;
		}
		else
		{
			rightIndent = (int)format.RightIndent * 20;
		}
		buffer.aesl(rightIndent);
		if (format.HasValue(1461))
		{
			// A div whose lookup returns null is skipped. Otherwise it gets the 1-based number
			// divStyles.Count + 1 before being added, so the first div is 1, the next 2.
			BorderNode divStyle = document.WebSettings.nej(format.DivId);
			if (divStyle != null)
			{
				buffer.aesl(string.Concat(separator, WelriTec.BookmarkStart.b("", key), divStyles.Count + 1));
				divStyle.nfa(paragraph.IsInCell);
				divStyles.Add(divStyle);
			}
		}
		buffer.aesl(BuildFrameStyle(format));
		bool inCell = paragraph != null && paragraph.IsInCell;
		if (inCell)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		buffer.aesl(WriteParagraphBorders(format));
		buffer.aesl(BuildSpacingCss(format, inCell));
		if (format.ajgx(1040))
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		if (format.ajgx(1050))
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		if (format.ajgx(1060) && format.PageBreakBefore)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		if (format.ajgx(1280))
		{
			byte outlineLevel = (byte)format.OutlineLevel;
			// Only outline levels 0 through 8 are written; 9 and higher write nothing.
			if (outlineLevel < 9)
			{
				buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
				buffer.aesl((int)outlineLevel);
			}
		}
		if (format.ajfl())
		{
			Color backColor = format.BackColor;
			// Empty colors are skipped so that only colors actually set produce an entry.
			if (!backColor.IsEmpty)
			{
				buffer.aesl(GetColorClass(format.BackColor, separator + WelriTec.BookmarkStart.b("", key)));
			}
			Color foreColor = format.ForeColor;
			if (!foreColor.IsEmpty)
			{
				buffer.aesl(GetColorClass(format.ForeColor, separator + WelriTec.BookmarkStart.b("", key)));
			}
			buffer.aesl(BuildTextureTag(format.TextureStyle));
		}
		if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
		{
			buffer.aesl(separator + (format.IsBidi ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key)));
		}
		else if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
		{
			buffer.aesl(separator + (format.IsBidi ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key)));
		}
		else if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		else if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Justify)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		else
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		buffer.aesl(BuildParagraphStyle(paragraph, format));
		buffer.aesl(WriteTabs(format.TabsEx));
		// The paragraph style's character format takes precedence, and the document default is
		// used only when there is no paragraph or paragraph style.
		if (paragraph != null && paragraph.ParaStyle != null)
		{
			WelriTec.Formatting.CharacterFormat characterFormat = paragraph.ParaStyle.CharacterFormat;
			buffer.aesl(WriteCharacterFormat(characterFormat));
		}
		else if (document.DefCharFormat != null)
		{
			buffer.aesl(WriteCharacterFormat(document.DefCharFormat));
		}
		if (styleFormat != null && styleFormat.IsContextualSpacing)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
		}
		// The depth number is appended only for nesting deeper than one level, e.g. bodyDepth 3
		// adds "3".
		if (paragraph != null && bodyDepth > 1)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key) + bodyDepth.ToString());
		}
		buffer.aesl(Environment.NewLine);
		return buffer;
	}

	private TextBuffer BuildSpacingCss(WelriTec.Formatting.ParagraphFormat format, bool inCell)
	{
		int key = 1;
		TextBuffer buffer = new TextBuffer();
		// Contextual spacing returns early, so no before, after or line spacing is written for
		// this format.
		if (format.IsContextualSpacing)
		{
			buffer.aesl(separator + WelriTec.BookmarkStart.b("", key));
			return buffer;
		}
		if (format.ajgx(1200))
		{
			buffer.aesl(FormatPointValue(separator + WelriTec.BookmarkStart.b("", key), format.BeforeSpacing));
		}
		else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1200) && !inCell)
		{
			buffer.aesl(FormatPointValue(separator + WelriTec.BookmarkStart.b("", key), document.DefParaFormat.BeforeSpacing));
		}
		if (format.ajgx(1220))
		{
			buffer.aesl(FormatPointValue(separator + WelriTec.BookmarkStart.b("", key), format.AfterSpacing));
		}
		else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1220) && !inCell)
		{
			buffer.aesl(FormatPointValue(separator + WelriTec.BookmarkStart.b("", key), document.DefParaFormat.AfterSpacing));
		}
		if (format.ajgx(1210))
		{
			buffer.aesl(AppendSelectorVariant(separator + WelriTec.BookmarkStart.b("", key), format.BeforeAutoSpacing));
		}
		if (format.ajgx(1230))
		{
			buffer.aesl(AppendSelectorVariant(separator + WelriTec.BookmarkStart.b("", key), format.AfterAutoSpacing));
		}
		if (format.ajgx(1650))
		{
			buffer.aesl(BuildLineSpacing(format));
		}
		else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1650) && !inCell)
		{
			buffer.aesl(BuildLineSpacing(document.DefParaFormat));
		}
		return buffer;
	}

	private string FormatPointValue(string prefix, float points)
	{
		// Multiplies by 20 before rounding, so 12 points gives 240 and 10.3 points gives 206.
		// Math.Round rounds exact halves to even.
		int twips = (int)Math.Round((double)(points * 20f));
		return prefix + twips.ToString();
	}

	private string AppendSelectorVariant(string prefix, bool enabled)
	{
		int key = 16;
		// Appends the prefix with one of two keyed pieces chosen by enabled.
		if (enabled)
		{
			return prefix + WelriTec.BookmarkStart.b("", key);
		}
		return prefix + WelriTec.BookmarkStart.b("", key);
	}

	private OutputBuffer BuildLineSpacing(WelriTec.Formatting.ParagraphFormat format)
	{
		int key = 3;
		OutputBuffer buffer = new OutputBuffer();
		buffer.aesp(separator + WelriTec.BookmarkStart.b("", key));
		// The sign is dropped after rounding, so both 12 and -12 points give 240.
		int twips = (int)Math.Abs(Math.Round((double)(format.LineSpacing * 20f)));
		// For the Exactly rule an extra piece goes in before the number.
		if (format.LineSpacingRule == WelriTec.LineSpacingRule.Exactly)
		{
			buffer.aesp(WelriTec.BookmarkStart.b("", key));
		}
		buffer.aesp(twips);
		// AtLeast and Exactly share one trailing entry and Multiple has its own. Any other rule
		// ends after the number.
		switch (format.LineSpacingRule)
		{
		case WelriTec.LineSpacingRule.AtLeast:
		case WelriTec.LineSpacingRule.Exactly:
			buffer.aesp(separator + WelriTec.BookmarkStart.b("", key));
			break;
		case WelriTec.LineSpacingRule.Multiple:
			buffer.aesp(separator + WelriTec.BookmarkStart.b("", key));
			break;
		}
		return buffer;
	}
}
