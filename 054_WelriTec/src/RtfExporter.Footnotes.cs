/*
 * Writes footnotes, endnotes, field marks, fields, breaks, text ranges and bookmark ends into the
 * page buffer, and writes each note kind's numbering settings once into the section buffer.
 * WriteFootnote builds the reference marker, writes the note body through WriteBodyItems with the
 * nesting depth reset, then calls the properties writer that matches the note type. WriteField
 * pushes each field onto the shared state stack. A later FieldEnd mark in WriteFieldMark pops it
 * and passes output back to an enclosing text form field if one is then on top. WriteTextRange
 * splits text at carriage returns so each paragraph break becomes its own group in the paragraph's
 * break format.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
	/// <summary>
	/// Builds the reference in a private buffer and appends it to the page buffer in one piece
	/// before the body, so the marker always comes before the note text.
	/// </summary>
	private void WriteFootnote(Footnote footnote)
	{
		RtfBuffer buffer;
		buffer = new RtfBuffer();
		buffer.AppendText(BookmarkStart.b("", 8));
		// A custom path is taken for a non-empty custom marker or for the symbol flag, and the
		// symbol flag wins even when CustomMarker is empty; otherwise the automatic marker uses
		// the note's own CharacterFormat rather than MarkerCharacterFormat.
		if (!string.IsNullOrEmpty(footnote.CustomMarker) || footnote.CustomMarkerIsSymbol)
		{
			if (!footnote.CustomMarkerIsSymbol)
			{
				buffer.AppendText(CharacterFormatToRtf(footnote.MarkerCharacterFormat));
				buffer.AppendText(BookmarkStart.b("", 8) + footnote.CustomMarker);
			}
			else
			{
				buffer.AppendText(CharacterFormatToRtf(footnote.MarkerCharacterFormat));
				// The symbol is written as a Symbol field built here, whose value is the text form
				// of SymbolCode.
				Field symbolField = new Field(document);
				symbolField.Type = FieldType.FieldSymbol;
				symbolField.m_fieldValue = footnote.SymbolCode.ToString();
				symbolField.FormattingString = controlPrefix + controlPrefix + BookmarkStart.b("", 8);
				buffer.AppendAll(WriteField(symbolField));
				buffer.AppendText(BookmarkStart.b("", 8));
			}
		}
		else
		{
			buffer.AppendText(CharacterFormatToRtf(footnote.CharacterFormat));
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 8));
		}
		buffer.AppendText(BookmarkStart.b("", 8) + controlPrefix + BookmarkStart.b("", 8));
		// Only endnotes append this extra fragment; footnotes go straight on to the newline.
		if (footnote.FootnoteType == FootnoteType.Endnote)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 8));
		}
		buffer.AppendText(Environment.NewLine);
		GetPageBuffer().AppendAll(buffer);
		// The body is written at depth zero so nesting from the text around the reference does not
		// apply inside the note; the saved depth is restored afterwards, leaving the caller's
		// state as it was.
		int savedDepth = nestingDepth;
		nestingDepth = 0;
		WriteBodyItems(footnote.TextBody.Items);
		nestingDepth = savedDepth;
		GetPageBuffer().AppendText(BookmarkStart.b("", 8));
		GetPageBuffer().AppendText(Environment.NewLine);
		// Each properties writer has its own once-only flag, so only the first note of each kind
		// adds settings and later calls return at once.
		if (footnote.FootnoteType == FootnoteType.Footnote)
		{
			WriteFootnoteProperties();
		}
		else
		{
			WriteEndnoteProperties();
		}
	}

	/// <summary>
	/// footnotesStarted is set before anything is written, so every call after the first returns
	/// with no output. The settings go to the section buffer, not the page buffer.
	/// </summary>
	private void WriteFootnoteProperties()
	{
		if (footnotesStarted)
		{
			return;
		}
		footnotesStarted = true;
		RtfBuffer buffer = new RtfBuffer();
		// A restart rule other than these three adds no restart fragment.
		if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		}
		else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		}
		else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		}
		buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		// StartNumber is written as a plain integer right after its prefix fragment; for example,
		// a start number of 1 appends "1".
		buffer.AppendInt(document.FootnoteOptions.StartNumber);
		switch (document.FootnoteOptions.NumberFormat)
		{
		case FootnoteNumberFormat.Arabic:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
			break;
		case FootnoteNumberFormat.UpperCaseRoman:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
			break;
		case FootnoteNumberFormat.LowerCaseRoman:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
			break;
		case FootnoteNumberFormat.UpperCaseLetter:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
			break;
		case FootnoteNumberFormat.LowerCaseLetter:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
			break;
		default:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
			break;
		}
		if (document.FootnoteOptions.Position == FootnotePosition.PrintAtBottomOfPage)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		}
		else if (document.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		}
		else if (document.FootnoteOptions.Position == FootnotePosition.PrintAsEndOfSection
			&& document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 7));
		}
		GetSectionBuffer().AppendAll(buffer);
	}

	/// <summary>
	/// Follows the shape of WriteFootnoteProperties but reads EndnoteOptions and uses aerg as its
	/// once-only flag. Only the do-not-restart and restart-section rules are handled, and the
	/// format switch has no default, so an unlisted format adds nothing.
	/// </summary>
	private void WriteEndnoteProperties()
	{
		if (aerg)
		{
			return;
		}
		aerg = true;
		RtfBuffer buffer = new RtfBuffer();
		if (document.EndnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
		}
		else if (document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
		}
		buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
		buffer.AppendInt(document.EndnoteOptions.StartNumber);
		switch (document.EndnoteOptions.NumberFormat)
		{
		case FootnoteNumberFormat.Arabic:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
			break;
		case FootnoteNumberFormat.UpperCaseRoman:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
			break;
		case FootnoteNumberFormat.LowerCaseRoman:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
			break;
		case FootnoteNumberFormat.UpperCaseLetter:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
			break;
		case FootnoteNumberFormat.LowerCaseLetter:
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
			break;
		}
		if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
		}
		else if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
		}
		GetSectionBuffer().AppendAll(buffer);
	}

	private void WriteFieldMark(FieldMark fieldMark)
	{
		// With no open field, including a null stateStack (checked before GetStateStack is
		// called), the mark is ignored.
		if (stateStack == null || GetStateStack().Count == 0)
		{
			return;
		}
		switch (fieldMark.Type)
		{
		// A separator writes its fragments and returns without touching either stack; only a field
		// end pops.
		case FieldMarkType.FieldSeparator:
			GetPageBuffer().AppendText(BookmarkStart.b("", 4));
			GetPageBuffer().AppendText(BookmarkStart.b("", 4) + controlPrefix + BookmarkStart.b("", 4));
			return;
		case FieldMarkType.FieldEnd:
		{
			// The top of the stack may be a field or a table of contents, whose TOCField then
			// picks the closing fragment; any other object closes with no fragment.
			object current = GetStateStack().Peek();
			Field field;
			if (current is Field)
			{
				field = current as Field;
			}
			else if (current is TableOfContent)
			{
				field = (current as TableOfContent).TOCField;
			}
			else
			{
				field = null;
			}
			if (field != null)
			{
				if (field.Separator != null || field is TextFormField)
				{
					GetPageBuffer().AppendText(BookmarkStart.b("", 4));
				}
				else
				{
					GetPageBuffer().AppendText(BookmarkStart.b("", 4));
				}
			}
			// The state stack is popped for every field end even when its top was not a field;
			// fieldStack is popped only when it has entries.
			GetStateStack().Pop();
			if (fieldStack != null && fieldStack.Count > 0)
			{
				fieldStack.Pop();
			}
			// If closing this field leaves a text form field on top, that form field's output from
			// WriteTextFormField follows straight after.
			if (GetStateStack().Count > 0 && GetStateStack().Peek() is TextFormField)
			{
				GetPageBuffer().AppendAll(WriteTextFormField(GetStateStack().Peek() as TextFormField));
			}
			break;
		}
		}
	}

	/// <summary>
	/// Pushes the field before building the text so the matching FieldEnd finds it on top. The
	/// buffer is returned, not appended, so the caller decides where it goes.
	/// </summary>
	private RtfBuffer WriteField(Field field)
	{
		GetStateStack().Push(field);
		RtfBuffer buffer = new RtfBuffer();
		buffer.AppendText(BookmarkStart.b("", 13) + controlPrefix + BookmarkStart.b("", 13));
		if (field.IsLocked)
		{
			buffer.AppendText(controlPrefix + BookmarkStart.b("", 13));
		}
		buffer.AppendText(string.Concat(BookmarkStart.b("", 13), controlPrefix, BookmarkStart.b("", 13), controlPrefix, BookmarkStart.b("", 13)));
		buffer.AppendText(CharacterFormatToRtf(field.CharacterFormat));
		buffer.AppendText(BookmarkStart.b("", 13));
		// A stored code is escaped and used as it is. Otherwise the code is rebuilt from the type
		// name, the value with every BackslashChar doubled, and the formatting string.
		if (!string.IsNullOrEmpty(field.Code))
		{
			buffer.AppendText(EscapeText(field.Code));
		}
		else
		{
			buffer.AppendText(FieldTypeName(field.Type));
			buffer.AppendText(field.Value.Replace(BackslashChar, BackslashChar + BackslashChar));
			if (field.Type == FieldType.FieldTime)
			{
				// This changes the Field object itself: after the export its FormattingString
				// keeps the trimmed form with controlPrefix in front.
				field.FormattingString = controlPrefix + field.FormattingString.Trim();
			}
			buffer.AppendText(field.FormattingString);
		}
		return buffer;
	}

	/// <summary>
	/// Collects the break in its own writer and appends it to the page buffer in one step; a break
	/// type not listed gets only the opening fragment, the format and the closing fragment.
	/// </summary>
	private void WriteBreak(Break breakItem)
	{
		BufferedTextWriter writer;
		writer = new BufferedTextWriter();
		writer.Append(BookmarkStart.b("", 7));
		writer.Append(CharacterFormatToRtf(breakItem.TextRange.CharacterFormat));
		switch (breakItem.BreakType)
		{
		case BreakType.PageBreak:
			writer.Append(controlPrefix + BookmarkStart.b("", 7));
			break;
		case BreakType.ColumnBreak:
			writer.Append(controlPrefix + BookmarkStart.b("", 7));
			break;
		case BreakType.LineBreak:
			// A CR line break also writes its clear type as the enum's integer value, for example
			// 2 appends "2", before the usual line-break fragment.
			if (breakItem.IsCrBreak)
			{
				int clearType = (int)breakItem.ClearType;
				writer.Append(controlPrefix + BookmarkStart.b("", 7) + clearType.ToString());
			}
			writer.Append(controlPrefix + BookmarkStart.b("", 7));
			break;
		}
		writer.Append(BookmarkStart.b("", 7));
		GetPageBuffer().Append(writer);
	}

	private BufferedTextWriter WriteTextRange(TextRange textRange)
	{
		string text = textRange.Text;
		BufferedTextWriter writer = new BufferedTextWriter();
		// A leading U+0002 marks a note reference, styled with the nearest owning footnote's
		// MarkerCharacterFormat, or with the range's own format when there is none. Both branches
		// remove every U+0002.
		if (text.StartsWith("\u0002"))
		{
			text = text.Replace("\u0002", string.Empty);
			Footnote footnote = FindOwnerFootnote(textRange);
			writer.Append(BookmarkStart.b("", 16));
			CharacterFormat markerFormat = footnote != null ? footnote.MarkerCharacterFormat : textRange.CharacterFormat;
			writer.Append(CharacterFormatToRtf(markerFormat));
			writer.Append(string.Concat(controlPrefix, BookmarkStart.b("", 16)));
			writer.Append(BookmarkStart.b("", 16));
		}
		else
		{
			text = text.Replace("\u0002", string.Empty);
		}
		// A range that held only the marker character ends here, after the marker.
		if (string.IsNullOrEmpty(text))
		{
			writer.Append(string.Empty);
			return writer;
		}
		string remaining = NormalizeNewlines(text);
		char paragraphBreak = '\r';
		// After newlines are normalised, text with no CR goes out as a single styled group.
		if (remaining.IndexOf(paragraphBreak) == -1)
		{
			writer.Append(BuildStyleGroup(textRange.CharacterFormat, EscapeText(remaining)));
			return writer;
		}
		CharacterFormat breakFormat;
		// Breaks use the owning paragraph's BreakCharacterFormat, or the document default for a
		// range with no paragraph.
		if (textRange.OwnerParagraph != null)
		{
			breakFormat = textRange.OwnerParagraph.BreakCharacterFormat;
		}
		else
		{
			breakFormat = document.DefCharFormat;
		}
		string segment = string.Empty;
		// For example, "ab\rc" yields a group for "ab", a break group, then a group for "c". Each
		// CR in a run of CRs gets its own break group, and every pass removes at least one
		// character, so the loop ends.
		while (remaining.Length != 0)
		{
			int index = remaining.IndexOf(paragraphBreak);
			if (index == 0)
			{
				writer.Append(BuildStyleGroup(breakFormat, string.Concat(controlPrefix, BookmarkStart.b("", 16))));
				remaining = remaining.Remove(0, 1);
			}
			else
			{
				// With no CR left, the rest of the string is the last segment.
				if (index == -1)
				{
					index = remaining.Length;
				}
				segment = remaining.Substring(0, index);
				writer.Append(BuildStyleGroup(textRange.CharacterFormat, EscapeText(segment)));
				remaining = remaining.Remove(0, index);
			}
		}
		return writer;
	}

	/// <summary>
	/// Walks up the Owner links from the item and returns the nearest Footnote ancestor, or null
	/// once the chain runs out.
	/// </summary>
	private Footnote FindOwnerFootnote(ParagraphBase item)
	{
		DocumentObject owner = item.Owner;
		while (owner != null)
		{
			if (owner is Footnote)
			{
				return owner as Footnote;
			}
			owner = owner.Owner;
		}
		return null;
	}

	private void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
	{
		BufferedTextWriter writer;
		writer = new BufferedTextWriter();
		writer.Append(BookmarkStart.b("", 17));
		writer.Append(controlPrefix + BookmarkStart.b("", 17) + controlPrefix + BookmarkStart.b("", 17));
		// The bookmark name goes through EncodeRtfText rather than EscapeText, and a newline
		// follows the closing fragment.
		writer.Append(EncodeRtfText(bookmarkEnd.Name));
		writer.Append(BookmarkStart.b("", 17));
		writer.Append(Environment.NewLine);
		GetPageBuffer().Append(writer);
	}
}
