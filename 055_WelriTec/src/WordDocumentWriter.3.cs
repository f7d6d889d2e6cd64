/*
 * Turns document elements into text fragments: note settings, field codes and marks, breaks, text
 * runs, bookmarks, tables of contents and pictures. Some methods append straight to
 * HeaderBuilder() or EvenHeaderBuilder(), and others return a string for the caller to place.
 * FormatField and WriteTableOfContents push their element onto the Scopes() stack, and
 * WriteFieldMark pops it at a closing mark, so a field's opening must be written before its marks.
 * The footnotesStarted and endnotesStarted flags make each note-settings block appear at most once
 * per writer.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class WordDocumentWriter : DocumentWriterBase
{
	/// <summary>
	/// Builds the footnote settings block from document.FootnoteOptions and appends it to
	/// EvenHeaderBuilder(). Later calls do nothing.
	/// </summary>
	private void WriteFootnoteProperties()
	{
		if (footnotesStarted)
		{
			return;
		}
		// The flag is set before the block is built, so a call made again after a failure still
		// returns early.
		footnotesStarted = true;
		TextBuilder builder = new TextBuilder();
		if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
		{
			builder.Append(Separator + BookmarkStart.b("", 4));
		}
		else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
		{
			builder.Append(Separator + BookmarkStart.b("", 4));
		}
		else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			builder.Append(Separator + BookmarkStart.b("", 4));
		}
		// This piece is always written, then StartNumber is appended right after it as the value.
		builder.Append(Separator + BookmarkStart.b("", 4));
		builder.Append(document.FootnoteOptions.StartNumber);
		switch (document.FootnoteOptions.NumberFormat)
		{
			case FootEndnoteNumberFormat.Arabic:
				builder.Append(Separator + BookmarkStart.b("", 4));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				builder.Append(Separator + BookmarkStart.b("", 4));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				builder.Append(Separator + BookmarkStart.b("", 4));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				builder.Append(Separator + BookmarkStart.b("", 4));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				builder.Append(Separator + BookmarkStart.b("", 4));
				break;
			// Any number format not listed falls back to this piece, so a number-format entry is
			// written in every case.
			default:
				builder.Append(Separator + BookmarkStart.b("", 4));
				break;
		}
		if (document.FootnoteOptions.Position == FootnotePosition.PrintAtBottomOfPage)
		{
			builder.Append(Separator + BookmarkStart.b("", 4));
		}
		else if (document.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			builder.Append(Separator + BookmarkStart.b("", 4));
		}
		else if (document.FootnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
		{
			// End-of-section footnote placement adds a piece only when endnotes print at the end
			// of the document. Otherwise no position piece is written for footnotes.
			if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
			{
				builder.Append(Separator + BookmarkStart.b("", 4));
			}
		}
		// The result goes to EvenHeaderBuilder(), not HeaderBuilder().
		EvenHeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Does the same for document.EndnoteOptions and runs once, guarded by endnotesStarted. Only
	/// the DoNotRestart and RestartSection restart rules add a piece here.
	/// </summary>
	private void WriteEndnoteProperties()
	{
		if (endnotesStarted)
		{
			return;
		}
		endnotesStarted = true;
		TextBuilder builder = new TextBuilder();
		if (document.EndnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
		{
			builder.Append(Separator + BookmarkStart.b("", 3));
		}
		else if (document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			builder.Append(Separator + BookmarkStart.b("", 3));
		}
		builder.Append(Separator + BookmarkStart.b("", 3));
		builder.Append(document.EndnoteOptions.StartNumber);
		// There is no default case, so a number format outside the five listed writes no format
		// piece after StartNumber.
		switch (document.EndnoteOptions.NumberFormat)
		{
			case FootEndnoteNumberFormat.Arabic:
				builder.Append(Separator + BookmarkStart.b("", 3));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				builder.Append(Separator + BookmarkStart.b("", 3));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				builder.Append(Separator + BookmarkStart.b("", 3));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				builder.Append(Separator + BookmarkStart.b("", 3));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				builder.Append(Separator + BookmarkStart.b("", 3));
				break;
		}
		if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
		{
			builder.Append(Separator + BookmarkStart.b("", 3));
		}
		else if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
		{
			builder.Append(Separator + BookmarkStart.b("", 3));
		}
		EvenHeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Closes or splits the field on top of Scopes(). A separator mark leaves the stack alone,
	/// while an end mark pops one entry.
	/// </summary>
	private void WriteFieldMark(FieldMark A_0)
	{
		// With no stack, or nothing open on it, the mark is dropped.
		if (fieldStack == null)
		{
			return;
		}
		if (Scopes().Count == 0)
		{
			return;
		}
		if (A_0.Type == FieldMarkType.FieldSeparator)
		{
			HeaderBuilder().Append(BookmarkStart.b("", 17));
			HeaderBuilder().Append(BookmarkStart.b("", 17) + Separator + BookmarkStart.b("", 17));
			// After a separator, a text form field just before the mark gets its text range
			// written as the field's shown result.
			if (A_0.PreviousSibling == null)
			{
				return;
			}
			if ((object)A_0.PreviousSibling is TextFormField)
			{
				HeaderBuilder().Append(FormatTextRange(((object)A_0.PreviousSibling as TextFormField).TextRange));
			}
			return;
		}
		// An end mark whose previous sibling is not a Field still pops the scope.
		if (!((object)A_0.PreviousSibling is Field))
		{
			HeaderBuilder().Append(BookmarkStart.b("", 17));
			Scopes().Pop();
			return;
		}
		// Form-field end marks write a longer closing sequence than ordinary fields before
		// popping.
		if (IsFormFieldMark(A_0))
		{
			HeaderBuilder().Append(BookmarkStart.b("", 17) + Separator + BookmarkStart.b("", 17));
			Scopes().Pop();
			return;
		}
		HeaderBuilder().Append(BookmarkStart.b("", 17));
		Scopes().Pop();
	}

	/// <summary>
	/// Opens a field and returns its markup. It pushes the field onto Scopes() so that
	/// WriteFieldMark can pop it later, and it may change the field's Code or formatting string.
	/// </summary>
	private string FormatField(Field A_0)
	{
		Scopes().Push(A_0);
		TextBuilder builder = new TextBuilder();
		builder.Append(BookmarkStart.b("", 14) + Separator + BookmarkStart.b("", 14));
		if (A_0.IsLocked)
		{
			builder.Append(Separator + BookmarkStart.b("", 14));
		}
		builder.Append(BookmarkStart.b("", 14) + Separator + BookmarkStart.b("", 14) + Separator + BookmarkStart.b("", 14));
		builder.Append(BuildCharacterStyle(A_0.CharacterFormat));
		builder.Append(BookmarkStart.b("", 14));
		// With no raw Code, the instruction is built from the type name, the Value and the
		// formatting string.
		if (string.IsNullOrEmpty(A_0.Code))
		{
			builder.Append(ResolveFieldName(A_0.Type));
			builder.Append(A_0.Value);
			// For time fields the stored formatting string is trimmed and prefixed with Separator.
			// The field object keeps this changed value.
			if (A_0.Type == FieldType.FieldTime)
			{
				A_0.m_formattingString = Separator + A_0.m_formattingString.Trim();
			}
			builder.Append(A_0.FormattingString);
		}
		else
		{
			// Each Backslash is doubled, and the result is stored back into Code. For example, one
			// backslash becomes two.
			A_0.Code = A_0.Code.Replace(Backslash, Backslash + Backslash);
			builder.Append(ConvertNonEmpty(A_0.Code));
		}
		// Which closing piece is written depends on whether the field has a Separator.
		if (A_0.Separator != null)
		{
			builder.Append(BookmarkStart.b("", 14));
		}
		else
		{
			builder.Append(BookmarkStart.b("", 14));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Writes a break run with the break's character format. Break types other than page, column
	/// and line add nothing between the opening and closing pieces.
	/// </summary>
	private void WriteBreak(Break A_0)
	{
		TextBuilder builder = new TextBuilder();
		builder.Append(BookmarkStart.b("", 9));
		builder.Append(BuildCharacterStyle(A_0.TextRange.CharacterFormat));
		switch (A_0.BreakType)
		{
			case BreakType.PageBreak:
				builder.Append(Separator + BookmarkStart.b("", 9));
				break;
			case BreakType.ColumnBreak:
				builder.Append(Separator + BookmarkStart.b("", 9));
				break;
			case BreakType.LineBreak:
				builder.Append(Separator + BookmarkStart.b("", 9));
				break;
		}
		builder.Append(BookmarkStart.b("", 9));
		HeaderBuilder().Append(builder.ToString());
	}

	private string FormatTextRange(TextRange A_0)
	{
		// A range that is empty after removal gives an empty string and no run.
		A_0.Text = A_0.Text.Replace('\u0002'.ToString(), string.Empty);
		if (A_0.Text == string.Empty)
		{
			return string.Empty;
		}
		string text = NormalizeNewlines(A_0.Text);
		TextBuilder builder = new TextBuilder();
		char paragraphMark = '\r';
		if (text.IndexOf(paragraphMark) == -1)
		{
			builder.Append(BuildRunText(A_0.CharacterFormat, ConvertNonEmpty(text)));
			return builder.ToString();
		}
		// Paragraph-mark runs use the owning paragraph's break format, or the document default
		// when the range has no owner.
		CharacterFormat breakFormat = (A_0.OwnerParagraph != null) ? A_0.OwnerParagraph.BreakCharacterFormat : document.DefCharFormat;
		do
		{
			// Trace for "ab\rc": index 2 writes "ab", index 0 writes a mark run, and index -1
			// writes "c" as the rest.
			int index = text.IndexOf(paragraphMark);
			if (index == 0)
			{
				builder.Append(BuildRunText(breakFormat, Separator + BookmarkStart.b("", 19)));
				text = text.Remove(0, 1);
			}
			else
			{
				// With no further '\r', the whole remaining text becomes the last run.
				if (index == -1)
				{
					index = text.Length;
				}
				string part = text.Substring(0, index);
				builder.Append(BuildRunText(A_0.CharacterFormat, ConvertNonEmpty(part)));
				text = text.Remove(0, index);
			}
		}
		while (text.Length != 0);
		return builder.ToString();
	}

	/// <summary>
	/// Writes a bookmark-end record with the name and a trailing newline to HeaderBuilder().
	/// </summary>
	private void WriteBookmarkEnd(BookmarkEnd A_0)
	{
		TextBuilder builder = new TextBuilder();
		builder.Append(BookmarkStart.b("", 14));
		builder.Append(Separator + BookmarkStart.b("", 14) + Separator + BookmarkStart.b("", 14));
		builder.Append(A_0.Name);
		builder.Append(BookmarkStart.b("", 14));
		builder.Append(Environment.NewLine);
		HeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Writes a bookmark-start record. The column bounds are added only when they are zero or more.
	/// </summary>
	private void WriteBookmarkStart(BookmarkStart A_0)
	{
		TextBuilder builder = new TextBuilder();
		builder.Append(BookmarkStart.b("", 11));
		builder.Append(Separator + BookmarkStart.b("", 11) + Separator + BookmarkStart.b("", 11));
		builder.Append(A_0.Name);
		if (A_0.ColumnFirst >= 0)
		{
			builder.Append(Separator + BookmarkStart.b("", 11) + A_0.ColumnFirst);
		}
		if (A_0.ColumnLast >= 0)
		{
			// ColumnLast is written plus one, so a last column of 2 is written as 3. ColumnFirst
			// is written as it is.
			builder.Append(Separator + BookmarkStart.b("", 11) + (A_0.ColumnLast + 1));
		}
		builder.Append(BookmarkStart.b("", 11));
		builder.Append(Environment.NewLine);
		HeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Opens a table of contents as a field, pushing it onto Scopes() so that a later field mark
	/// can close it.
	/// </summary>
	private void WriteTableOfContents(TableOfContent A_0)
	{
		Scopes().Push(A_0);
		TextBuilder builder = new TextBuilder();
		builder.Append(Environment.NewLine);
		builder.Append(BookmarkStart.b("", 7) + Separator + BookmarkStart.b("", 7));
		if (A_0.TOCField.IsLocked)
		{
			builder.Append(Separator + BookmarkStart.b("", 7));
		}
		builder.Append(Separator + BookmarkStart.b("", 7));
		builder.Append(Environment.NewLine);
		builder.Append(BookmarkStart.b("", 7) + Separator + BookmarkStart.b("", 7) + Separator + BookmarkStart.b("", 7));
		builder.Append(BookmarkStart.b("", 7));
		builder.Append(BuildCharacterStyle(A_0.TOCField.CharacterFormat));
		builder.Append(BookmarkStart.b("", 7));
		builder.Append(A_0.TOCField.Value);
		// Every Separator in the formatting string is doubled before it is written.
		builder.Append(A_0.FormattingString.Replace(Separator, Separator + Separator));
		builder.Append(BookmarkStart.b("", 7));
		builder.Append(BookmarkStart.b("", 7));
		builder.Append(Environment.NewLine);
		HeaderBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// Inline pictures use the format-markup builder, and any other wrapping style uses the full
	/// picture markup.
	/// </summary>
	private string FormatPicture(DocPicture A_0)
	{
		if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return BuildPictureFormatMarkup(A_0);
		}
		return BuildPictureMarkup(A_0);
	}
}
