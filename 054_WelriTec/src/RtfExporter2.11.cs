/*
 * Builds RTF text for a document's footnote and endnote options and for inline content: fields and
 * their marks, breaks, text runs, bookmarks and permission ranges. Option text goes to
 * ListBuffer(), and inline marks go to ColorBuffer(), except WriteField and WriteTextRange, which
 * return their buffers to the caller. WriteField pushes each field onto the context stack, and
 * WriteFieldMark pops it when the matching FieldEnd arrives, so field output must stay nested.
 * WritePermissionStart records a number for each permission id in nameToIndex, and
 * WritePermissionEnd looks that number up, so a start must be written before its end. The flags
 * hasContent and embedImages make each options writer run at most once.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	#region "Methods"

	/// <summary>
	/// Writes the footnote options once per document.
	/// </summary>
	private void WriteFootnoteOptions()
	{
		// hasContent works as a one-time guard here: the first call sets it, and any later call
		// returns before writing anything.
		if(hasContent)
			return;
		hasContent = true;
		// The pieces are collected in a local buffer and appended in one AddRange at the end, in a
		// fixed order: restart rule, start number, number format, then position.
		ContentBuffer buffer = new ContentBuffer();
		switch(document.FootnoteOptions.RestartRule)
		{
			case FootnoteRestartRule.DoNotRestart:
				buffer.AddText(separator + BookmarkStart.b("19215", 8));
				break;
			case FootnoteRestartRule.RestartPage:
				buffer.AddText(separator + BookmarkStart.b("19215", 8));
				break;
			case FootnoteRestartRule.RestartSection:
				buffer.AddText(separator + BookmarkStart.b("19215", 8));
				break;
		}
		buffer.AddText(separator + BookmarkStart.b("19154", 8));
		// AddInt puts the start number right after its keyword text, so a StartNumber of 5 adds 5
		// after that text.
		buffer.AddInt(document.FootnoteOptions.StartNumber);
		FootnoteNumberFormat format = document.FootnoteOptions.NumberFormat;
		switch(format)
		{
			case FootnoteNumberFormat.Arabic:
				buffer.AddText(separator + BookmarkStart.b("19969", 8));
				break;
			case FootnoteNumberFormat.UpperCaseRoman:
				buffer.AddText(separator + BookmarkStart.b("19969", 8));
				break;
			case FootnoteNumberFormat.LowerCaseRoman:
				buffer.AddText(separator + BookmarkStart.b("19969", 8));
				break;
			case FootnoteNumberFormat.UpperCaseLetter:
				buffer.AddText(separator + BookmarkStart.b("19969", 8));
				break;
			case FootnoteNumberFormat.LowerCaseLetter:
				buffer.AddText(separator + BookmarkStart.b("19969", 8));
				break;
			default:
				buffer.AddText(separator + BookmarkStart.b("19969", 8));
				break;
		}
		FootnotePosition position = document.FootnoteOptions.Position;
		// An end-of-section position writes text only when endnotes are placed at the end of the
		// document; any other combination adds no position text.
		if(position == FootnotePosition.PrintAtBottomOfPage)
		{
			buffer.AddText(separator + BookmarkStart.b("19154", 8));
		}
		else if(position == FootnotePosition.PrintImmediatelyBeneathText)
		{
			buffer.AddText(separator + BookmarkStart.b("19154", 8));
		}
		else if(position == FootnotePosition.PrintAsEndOfSection
			&& document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
		{
			buffer.AddText(separator + BookmarkStart.b("19154", 8));
		}
		ListBuffer().AddRange(buffer);
	}

	/// <summary>
	/// Writes the endnote options once per document.
	/// </summary>
	private void WriteEndnoteOptions()
	{
		// embedImages is the one-time guard for the endnote options, in the same way that
		// hasContent guards the footnote options.
		if(embedImages)
			return;
		embedImages = true;
		ContentBuffer buffer = new ContentBuffer();
		// A restart rule outside the two listed cases adds no restart text, and a number format
		// outside the five listed cases adds nothing, because this switch has no default.
		switch(document.EndnoteOptions.RestartRule)
		{
			case FootnoteRestartRule.DoNotRestart:
				buffer.AddText(separator + BookmarkStart.b("19215", 1));
				break;
			case FootnoteRestartRule.RestartSection:
				buffer.AddText(separator + BookmarkStart.b("19215", 1));
				break;
		}
		buffer.AddText(separator + BookmarkStart.b("19154", 1));
		buffer.AddInt(document.EndnoteOptions.StartNumber);
		FootnoteNumberFormat format = document.EndnoteOptions.NumberFormat;
		switch(format)
		{
			case FootnoteNumberFormat.Arabic:
				buffer.AddText(separator + BookmarkStart.b("19215", 1));
				break;
			case FootnoteNumberFormat.UpperCaseRoman:
				buffer.AddText(separator + BookmarkStart.b("19154", 1));
				break;
			case FootnoteNumberFormat.LowerCaseRoman:
				buffer.AddText(separator + BookmarkStart.b("19969", 1));
				break;
			case FootnoteNumberFormat.UpperCaseLetter:
				buffer.AddText(separator + BookmarkStart.b("19969", 1));
				break;
			case FootnoteNumberFormat.LowerCaseLetter:
				buffer.AddText(separator + BookmarkStart.b("19154", 1));
				break;
		}
		if(document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
		{
			buffer.AddText(separator + BookmarkStart.b("19969", 1));
		}
		else if(document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
		{
			buffer.AddText(separator + BookmarkStart.b("19969", 1));
		}
		ListBuffer().AddRange(buffer);
	}

	/// <summary>
	/// Writes the field mark.
	/// </summary>
	/// <param name="content">The content.</param>
	private void WriteFieldMark(FieldMark content)
	{
		// A mark that arrives while no field is open is ignored, because there is nothing to
		// close.
		if(contextStack == null || ContextStack().Count == 0)
			return;

		switch(content.Type)
		{
			// A separator writes its text and returns without popping, because the field stays
			// open until its end mark.
			case FieldMarkType.FieldSeparator:
				ColorBuffer().AddText(BookmarkStart.b("", 14));
				ColorBuffer().AddText(BookmarkStart.b("", 14) + separator + BookmarkStart.b("", 14));
				return;
			case FieldMarkType.FieldEnd:
				break;
			default:
				return;
		}

		// The innermost open context decides the closing text. A table of contents closes through
		// its TOCField, and any other object yields no field and no closing text, yet it is still
		// popped below.
		object fieldOwner = ContextStack().Peek();
		Field field;
		if(fieldOwner is Field)
		{
			field = fieldOwner as Field;
		}
		else if(fieldOwner is TableOfContent)
		{
			field = (fieldOwner as TableOfContent).TOCField;
		}
		else
		{
			field = null;
		}

		if(field != null)
		{
			if(field.Separator != null || field is TextFormField)
			{
				ColorBuffer().AddText(BookmarkStart.b("", 14));
			}
			else
			{
				ColorBuffer().AddText(BookmarkStart.b("", 14));
			}
		}

		// This pop pairs with the push in WriteField. fieldStack is popped only when it is not
		// empty.
		ContextStack().Pop();
		if(fieldStack != null && fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}
		// After an inner field closes, an enclosing text form field gets its form field text from
		// BuildTextFormField.
		if(ContextStack().Count > 0 && ContextStack().Peek() is TextFormField)
		{
			ColorBuffer().AddText(BuildTextFormField(ContextStack().Peek() as TextFormField));
		}
	}

	/// <summary>
	/// Writes the field code.
	/// </summary>
	/// <param name="field">The field.</param>
	/// <returns></returns>
	private ContentBuffer WriteField(Field field)
	{
		// The field stays on the context stack until WriteFieldMark sees its FieldEnd.
		ContextStack().Push(field);
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", 13) + separator + BookmarkStart.b("", 13));
		if(field.IsLocked)
		{
			buffer.AddText(separator + BookmarkStart.b("", 13));
		}
		buffer.AddText(BookmarkStart.b("", 13) + separator + BookmarkStart.b("", 13) + separator + BookmarkStart.b("", 13));
		buffer.AddText(BuildRunProperties(field.CharacterFormat));
		buffer.AddText(BookmarkStart.b("", 13));
		// A non-empty Code is escaped and written as it is. Otherwise the code is rebuilt from the
		// mapped field type, the field value and the formatting string.
		if(!string.IsNullOrEmpty(field.Code))
		{
			buffer.AddText(EscapeTextOrNull(field.Code));
		}
		else
		{
			buffer.AddText(MapFieldType(field.Type));
			// Each backslash is doubled, so a value of C:\a is written as C:\\a.
			buffer.AddText(field.Value.Replace(backslash, backslash + backslash));
			if(field.Type == FieldType.FieldTime)
			{
				// For a time field, the field's own m_formattingString is trimmed and prefixed
				// with separator before FormattingString is added. The change stays on the field
				// object.
				field.m_formattingString = separator + field.m_formattingString.Trim();
			}
			buffer.AddText(field.FormattingString);
		}
		return buffer;
	}

	/// <summary>
	/// Writes the break.
	/// </summary>
	/// <param name="breakItem">The break.</param>
	private void WriteBreak(Break breakItem)
	{
		// The break's run properties come first, then the keyword for its type. A break type that
		// is not listed gets only the opening and closing text.
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(BookmarkStart.b("", 17));
		builder.AppendText(BuildRunProperties(breakItem.TextRange.CharacterFormat));
		switch(breakItem.BreakType)
		{
			case BreakType.PageBreak:
				builder.AppendText(separator + BookmarkStart.b("", 17));
				break;
			case BreakType.ColumnBreak:
				builder.AppendText(separator + BookmarkStart.b("", 17));
				break;
			case BreakType.LineBreak:
				if(breakItem.IsCrBreak)
				{
					// A CR line break adds an extra keyword followed by the numeric byte value of
					// its clear type, so a ClearType of value 2 appends "2", and the line break
					// keyword follows it.
					builder.AppendText(separator + BookmarkStart.b("", 17) + ((byte)breakItem.ClearType).ToString());
				}
				builder.AppendText(separator + BookmarkStart.b("", 17));
				break;
		}
		builder.AppendText(BookmarkStart.b("", 17));
		ColorBuffer().Add2(builder);
	}

	/// <summary>
	/// Writes the text range.
	/// </summary>
	/// <param name="textRange">The text range.</param>
	private RtfBuilder WriteTextRange(TextRange textRange)
	{
		string value = textRange.Text;
		RtfBuilder builder = new RtfBuilder();
		if(value.StartsWith('\u0002'.ToString()))
		{
			value = value.Replace('\u0002'.ToString(), string.Empty);
			Footnote footnote = FindOwningFootnote(textRange);
			builder.AppendText(BookmarkStart.b("19400", 19));
			CharacterFormat markerFormat = footnote != null ? footnote.MarkerCharacterFormat : textRange.CharacterFormat;
			builder.AppendText(BuildRunProperties(markerFormat));
			builder.AppendText(separator + BookmarkStart.b("19400", 19));
			builder.AppendText(BookmarkStart.b("19400", 19));
		}
		else
		{
			value = value.Replace('\u0002'.ToString(), string.Empty);
		}

		// A run that is empty after stripping returns with no text added, apart from a footnote
		// marker if one was written.
		if(string.IsNullOrEmpty(value))
		{
			builder.AppendText(string.Empty);
			return builder;
		}

		string text = NormalizeNewLines(value);
		char control = '\r';
		// Text without '\r' becomes one formatted, escaped piece.
		if(text.IndexOf(control) == -1)
		{
			builder.AppendText(WriteFormatStart(textRange.CharacterFormat, EscapeTextOrNull(text)));
			return builder;
		}

		CharacterFormat breakFormat = textRange.OwnerParagraph != null
			? textRange.OwnerParagraph.BreakCharacterFormat
			: document.DefCharFormat;
		// The text is consumed from the left. Each '\r' becomes a break keyword in the paragraph's
		// break character format, or in the document default format when there is no owner
		// paragraph. Each stretch between them becomes a piece in the run's format, so "ab\rc"
		// gives "ab", a break, then "c".
		while(text.Length != 0)
		{
			int index = text.IndexOf(control);
			if(index == 0)
			{
				builder.AppendText(WriteFormatStart(breakFormat, separator + BookmarkStart.b("19400", 19)));
				text = text.Remove(0, 1);
			}
			else
			{
				if(index == -1)
				{
					// When no '\r' is left, the rest of the text is the last piece, and the loop
					// ends once the text is empty.
					index = text.Length;
				}
				string part = text.Substring(0, index);
				builder.AppendText(WriteFormatStart(textRange.CharacterFormat, EscapeTextOrNull(part)));
				text = text.Remove(0, index);
			}
		}
		return builder;
	}

	/// <summary>
	/// Finds the footnote that holds the item, if any.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <returns></returns>
	private Footnote FindOwningFootnote(ParagraphBase item)
	{
		// This walks up the owner chain to the root and returns the first Footnote it finds, or
		// null when no ancestor is a Footnote.
		DocumentObject owner = item.Owner;
		while(owner != null)
		{
			if(owner is Footnote)
			{
				return owner as Footnote;
			}
			owner = owner.Owner;
		}
		return null;
	}

	/// <summary>
	/// Writes the bookmark end.
	/// </summary>
	/// <param name="content">The content.</param>
	private void WriteBookmarkEnd(BookmarkEnd content)
	{
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(BookmarkStart.b("", 8));
		builder.AppendText(separator + BookmarkStart.b("", 8) + separator + BookmarkStart.b("", 8));
		builder.AppendText(EscapeString(content.Name));
		builder.AppendText(BookmarkStart.b("", 8));
		builder.AppendText(Environment.NewLine);
		ColorBuffer().Add2(builder);
	}

	/// <summary>
	/// Writes the bookmark start.
	/// </summary>
	/// <param name="content">The content.</param>
	private void WriteBookmarkStart(BookmarkStart content)
	{
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", 18));
		buffer.AddText(separator + BookmarkStart.b("", 18) + separator + BookmarkStart.b("", 18));
		buffer.AddText(EscapeString(content.Name));
		// Negative column values are skipped. ColumnFirst is written as it is, but ColumnLast is
		// written plus one, so a ColumnLast of 2 is written as 3.
		if(content.ColumnFirst >= 0)
		{
			buffer.AddText(separator + BookmarkStart.b("", 18) + content.ColumnFirst);
		}
		if(content.ColumnLast >= 0)
		{
			buffer.AddText(separator + BookmarkStart.b("", 18) + (content.ColumnLast + 1));
		}
		buffer.AddText(BookmarkStart.b("", 18));
		buffer.AddText(Environment.NewLine);
		ColorBuffer().AddRange(buffer);
	}

	/// <summary>
	/// Writes the permission start.
	/// </summary>
	/// <param name="content">The content.</param>
	private void WritePermissionStart(PermissionStart content)
	{
		string id = content.Id;
		// Each start gets a fresh number. A repeated id overwrites its earlier number, so the
		// matching end uses the latest one.
		int number = NextPermissionId();
		if(nameToIndex.ContainsKey(id))
			nameToIndex[id] = number;
		else
			nameToIndex.Add(id, number);
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", 11));
		buffer.AddText(separator + BookmarkStart.b("", 11) + separator + BookmarkStart.b("", 11));
		// The generated number is written in place of the id itself.
		buffer.AddText(EscapeString(number.ToString()));
		buffer.AddText(BookmarkStart.b("", 11));
		buffer.AddText(Environment.NewLine);
		ColorBuffer().AddRange(buffer);
	}

	/// <summary>
	/// Writes the permission end.
	/// </summary>
	/// <param name="content">The content.</param>
	private void WritePermissionEnd(PermissionEnd content)
	{
		// An end whose id has no recorded start writes nothing.
		if(!nameToIndex.ContainsKey(content.Id))
			return;
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", 2));
		buffer.AddText(separator + BookmarkStart.b("", 2) + separator + BookmarkStart.b("", 2));
		int value = nameToIndex[content.Id];
		buffer.AddText(EscapeString(value.ToString()));
		buffer.AddText(BookmarkStart.b("", 2));
		buffer.AddText(Environment.NewLine);
		ColorBuffer().AddRange(buffer);
	}

	/// <summary>
	/// Gets the next permission identifier.
	/// </summary>
	/// <returns></returns>
	private int NextPermissionId()
	{
		// The counter is incremented before it is returned, so each call gives one more than the
		// previous call.
		return ++idCounter2;
	}

	#endregion "Methods"
}
