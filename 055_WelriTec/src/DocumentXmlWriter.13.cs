/*
 * Turns a paragraph's formatting into one style string by appending text fragments from
 * BookmarkStart.b, called with a per-method key, around values such as alignment, colour, spacing
 * and indents. Both methods keep the same order: alignment, three keep or break flags, optional
 * back colour and line spacing, before and after spacing, indents, right indent, direction,
 * empty-paragraph font size, and finally borders through AppendBorderStyles. They differ in how a
 * list item gets its indent. BuildParagraphStyle varies it by list type and can read the owner
 * paragraph's own level, while BuildListParagraphStyle always uses the level's summed positions.
 * Numbers go through XmlConvert.ToString, so the output does not depend on the current culture.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Paragraph may be null; only the empty-paragraph font size reads it, and indents otherwise
	/// come from format and its OwnerBase.
	/// </summary>
	private string BuildParagraphStyle(Paragraph paragraph, ParagraphFormat format, bool isListItem, bool useOwnListLevel, ListFormat listFormat)
	{
		// Every BookmarkStart.b call in this method passes this key; the list variant below passes
		// 1.
		int key = 13;
		StringBuilder style = new StringBuilder();
		style.Append(BookmarkStart.b("", key) + format.HorizontalAlignment.ToString().ToLower() + BookmarkStart.b("", key));
		// Each of these three flags appends a fragment in both branches, so this part of the
		// output is written whether or not the flag is set.
		if (format.KeepLines)
		{
			style.Append(BookmarkStart.b("", key));
		}
		else
		{
			style.Append(BookmarkStart.b("", key));
		}
		if (format.KeepFollow)
		{
			style.Append(BookmarkStart.b("", key));
		}
		else
		{
			style.Append(BookmarkStart.b("", key));
		}
		if (format.PageBreakBefore)
		{
			style.Append(BookmarkStart.b("", key));
		}
		else
		{
			style.Append(BookmarkStart.b("", key));
		}
		// Color.Empty counts as no back colour, and then nothing is written.
		if (format.BackColor != Color.Empty)
		{
			style.Append(BookmarkStart.b("", key) + ColorToHex(format.BackColor) + BookmarkStart.b("", key));
		}
		// Line spacing is written only when it is positive and ShouldSkipParagraph returns true
		// for the format.
		if (format.LineSpacing > 0f && ShouldSkipParagraph(format))
		{
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.LineSpacing) + BookmarkStart.b("", key));
		}
		style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.BeforeSpacing) + BookmarkStart.b("", key));
		style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.AfterSpacing) + BookmarkStart.b("", key));
		if (isListItem && !useOwnListLevel)
		{
			// Trace: LeftIndent 18 and FirstLineIndent -6 give 12.
			float indent = format.LeftIndent + format.FirstLineIndent;
			ListLevel level = null;
			// With a list tab at 36, an indent of 12 becomes 36 - 12 = 24; a zero or negative sum
			// skips the tab.
			if (indent > 0f && format.Tabs.Count > 0 && format.Tabs[0].Justification == TabJustification.List)
			{
				indent = format.Tabs[0].Position - indent;
			}
			// The list-type rules apply only when format belongs to a Paragraph; otherwise the
			// indent from the tab step is written.
			Paragraph owner = format.OwnerBase as Paragraph;
			if (owner != null)
			{
				if (listFormat != null)
				{
					level = listFormat.CurrentListLevel;
				}
				// Trace: a null level, or positions summing to 0, gives 0; numbered with
				// TextPosition 36 and NumberPosition 18 gives 54; bulleted with indent 24 and
				// TextPosition 36 gives |24 - 36| = 12.
				if (level == null || level.TextPosition + level.NumberPosition == 0f)
				{
					indent = 0f;
				}
				else if (owner.ListFormat.ListType == ListType.Numbered)
				{
					indent = level.TextPosition + level.NumberPosition;
				}
				else if (owner.ListFormat.ListType == ListType.Bulleted)
				{
					indent = Math.Abs(indent - level.TextPosition);
				}
				else
				{
					indent = level.TextPosition + level.NumberPosition;
				}
			}
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(indent) + BookmarkStart.b("", key));
			style.Append(BookmarkStart.b("", key));
		}
		else if (isListItem)
		{
			// Without an owner paragraph, the text position is the indent sum and the number
			// position stays 0.
			float textPosition = format.LeftIndent + format.FirstLineIndent;
			float numberPosition = 0f;
			Paragraph owner = format.OwnerBase as Paragraph;
			if (owner != null)
			{
				// This path reads the owner's ListFormat, not the listFormat argument.
				ListLevel ownerLevel = owner.ListFormat.CurrentListLevel;
				textPosition = ownerLevel.TextPosition;
				numberPosition = ownerLevel.NumberPosition;
			}
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(textPosition) + BookmarkStart.b("", key));
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(numberPosition) + BookmarkStart.b("", key));
		}
		else
		{
			if (format.LeftIndent > 0f)
			{
				style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.LeftIndent) + BookmarkStart.b("", key));
			}
			// The first-line indent is written whenever the format reports a value for 5, so zero
			// or negative values can appear.
			if (format.HasValue(5))
			{
				style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.FirstLineIndent) + BookmarkStart.b("", key));
			}
		}
		if (format.RightIndent > 0f)
		{
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.RightIndent) + BookmarkStart.b("", key));
		}
		bool hasDirection = format.HasValue(31);
		if (format.IsBidi || hasDirection)
		{
			string direction;
			// IsBidi takes precedence, and the other fragment is used when only the value for 31
			// is present.
			if (format.IsBidi)
			{
				direction = BookmarkStart.b("", key);
			}
			else
			{
				direction = BookmarkStart.b("", key);
			}
			style.AppendFormat(BookmarkStart.b("", key), (object)direction);
		}
		// A paragraph with no items gets the font size of its break character.
		if (paragraph != null && paragraph.Items.Count == 0)
		{
			style.AppendFormat(BookmarkStart.b("", key), (object)paragraph.BreakCharacterFormat.FontSize);
		}
		// Borders are appended last, onto the same builder.
		return AppendBorderStyles(format.Borders, style, true);
	}

	/// <summary>
	/// Same sequence as BuildParagraphStyle with key 1; list items take no list-type branch.
	/// </summary>
	private string BuildListParagraphStyle(Paragraph paragraph, ParagraphFormat format, bool isListItem, ListFormat listFormat)
	{
		int key = 1;
		StringBuilder style = new StringBuilder();
		style.Append(BookmarkStart.b("", key) + format.HorizontalAlignment.ToString().ToLower() + BookmarkStart.b("", key));
		if (format.KeepLines)
		{
			style.Append(BookmarkStart.b("", key));
		}
		else
		{
			style.Append(BookmarkStart.b("", key));
		}
		if (format.KeepFollow)
		{
			style.Append(BookmarkStart.b("", key));
		}
		else
		{
			style.Append(BookmarkStart.b("", key));
		}
		if (format.PageBreakBefore)
		{
			style.Append(BookmarkStart.b("", key));
		}
		else
		{
			style.Append(BookmarkStart.b("", key));
		}
		if (format.BackColor != Color.Empty)
		{
			style.Append(BookmarkStart.b("", key) + ColorToHex(format.BackColor) + BookmarkStart.b("", key));
		}
		if (format.LineSpacing > 0f && ShouldSkipParagraph(format))
		{
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.LineSpacing) + BookmarkStart.b("", key));
		}
		style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.BeforeSpacing) + BookmarkStart.b("", key));
		style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.AfterSpacing) + BookmarkStart.b("", key));
		if (isListItem)
		{
			float indent = format.LeftIndent + format.FirstLineIndent;
			// The number position is always written as 0 here.
			float numberPosition = 0f;
			ListLevel level = null;
			if (indent > 0f && format.Tabs.Count > 0 && format.Tabs[0].Justification == TabJustification.List)
			{
				indent = format.Tabs[0].Position - indent;
			}
			if (format.OwnerBase is Paragraph)
			{
				if (listFormat != null)
				{
					level = listFormat.CurrentListLevel;
				}
				// Trace: TextPosition 36 and NumberPosition 18 give 54 for any list type; a null
				// level or a zero sum gives 0.
				if (level == null || level.TextPosition + level.NumberPosition == 0f)
				{
					indent = 0f;
				}
				else
				{
					indent = level.TextPosition + level.NumberPosition;
				}
			}
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(indent) + BookmarkStart.b("", key));
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(numberPosition) + BookmarkStart.b("", key));
		}
		else
		{
			// Non-list paragraphs always write both indents, with a negative left indent clamped
			// to 0; for example, -5 is written as 0.
			float leftIndent = format.LeftIndent > 0f ? format.LeftIndent : 0f;
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(leftIndent) + BookmarkStart.b("", key));
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.FirstLineIndent) + BookmarkStart.b("", key));
		}
		if (format.RightIndent > 0f)
		{
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(format.RightIndent) + BookmarkStart.b("", key));
		}
		bool hasDirection = format.HasValue(31);
		if (format.IsBidi || hasDirection)
		{
			string direction;
			if (format.IsBidi)
			{
				direction = BookmarkStart.b("", key);
			}
			else
			{
				direction = BookmarkStart.b("", key);
			}
			style.AppendFormat(BookmarkStart.b("", key), (object)direction);
		}
		if (paragraph != null && paragraph.Items.Count == 0)
		{
			style.AppendFormat(BookmarkStart.b("", key), (object)paragraph.BreakCharacterFormat.FontSize);
		}
		return AppendBorderStyles(format.Borders, style, true);
	}
}
