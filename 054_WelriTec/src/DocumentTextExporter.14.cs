/*
 * Serializes footnote and endnote options, fields and field marks, breaks, text ranges, bookmark
 * marks and permission marks by appending encoded tokens joined by separator to text buffers. The
 * two option writers each run once per exporter, guarded by a flag, and send their output to
 * CommentBuffer(). Most element writers append to EndnoteBuffer(), while WriteField and
 * WriteTextRange return their buffer to the caller. WriteField pushes each field onto
 * ObjectStack(), and WriteFieldMark pops it when the field's end mark arrives, so a field's start
 * must be written before its marks. Permission starts receive sequential ids stored in fontCounts
 * under the permission's Id, and the matching end looks the id up there.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	/// <summary>
	/// Writes the footnote options once per document.
	/// </summary>
	private void WriteFootnoteOptions()
	{
		TextBuffer buffer;
		FootnoteNumberFormat numberFormat;

		// The flag is set before anything is written, so every later call returns at once, even
		// when this call appended nothing for some setting.
		if (footnotesStarted)
			return;

		footnotesStarted = true;
		buffer = new TextBuffer();

		#region footnote

		// Restart rules not listed here add nothing for this setting.
		switch (document.FootnoteOptions.RestartRule)
		{
			case FootnoteRestartRule.DoNotRestart:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnoteRestartRule.RestartPage:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnoteRestartRule.RestartSection:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;
		}

		buffer.Append(separator + BookmarkStart.Decode("T", 1));
		// The start number follows its token directly, with no separator between them.
		buffer.Append(document.FootnoteOptions.StartNumber);

		numberFormat = document.FootnoteOptions.NumberFormat;

		switch (numberFormat)
		{
			case FootnoteNumberFormat.Arabic:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnoteNumberFormat.UpperCaseRoman:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnoteNumberFormat.LowerCaseRoman:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnoteNumberFormat.UpperCaseLetter:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnoteNumberFormat.LowerCaseLetter:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			// Any number format other than the five named still gets a token here, while the
			// endnote switch has no default.
			default:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;
		}

		switch (document.FootnoteOptions.Position)
		{
			case FootnotePosition.PrintAtBottomOfPage:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			case FootnotePosition.PrintImmediatelyBeneathText:
				buffer.Append(separator + BookmarkStart.Decode("T", 1));
				break;

			// For end-of-section footnotes, a token is written only when endnotes are placed at
			// the end of the document; otherwise nothing is written for the position.
			case FootnotePosition.PrintAsEndOfSection:
				if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
				{
					buffer.Append(separator + BookmarkStart.Decode("T", 1));
				}
				break;
		}
		#endregion

		// The whole options block reaches CommentBuffer() in a single append.
		CommentBuffer().Append(buffer);
	}

	/// <summary>
	/// Writes the endnote options once per document.
	/// </summary>
	private void WriteEndnoteOptions()
	{
		TextBuffer buffer;
		FootnoteNumberFormat numberFormat;

		if (endnotesStarted)
			return;

		endnotesStarted = true;
		buffer = new TextBuffer();

		#region endnote

		// Only DoNotRestart and RestartSection produce output; any other rule adds nothing.
		switch (document.EndnoteOptions.RestartRule)
		{
			case FootnoteRestartRule.DoNotRestart:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case FootnoteRestartRule.RestartSection:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;
		}

		buffer.Append(separator + BookmarkStart.Decode("T", 5));
		buffer.Append(document.EndnoteOptions.StartNumber);

		numberFormat = document.EndnoteOptions.NumberFormat;

		// With no default case, a format outside the five listed adds nothing.
		switch (numberFormat)
		{
			case FootnoteNumberFormat.Arabic:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case FootnoteNumberFormat.UpperCaseRoman:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case FootnoteNumberFormat.LowerCaseRoman:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case FootnoteNumberFormat.UpperCaseLetter:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case FootnoteNumberFormat.LowerCaseLetter:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;
		}

		switch (document.EndnoteOptions.Position)
		{
			case FootnotePosition.PrintAsEndOfDocument:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case FootnotePosition.PrintAsEndOfSection:
				buffer.Append(separator + BookmarkStart.Decode("T", 5));
				break;
		}
		#endregion

		CommentBuffer().Append(buffer);
	}

	/// <summary>
	/// Serializes a field mark.
	/// </summary>
	/// <param name="mark">Field mark for serialization.</param>
	private void WriteFieldMark(FieldMark mark)
	{
		object current;
		Field field;

		// The mark is ignored when the objectStack field is null or the stack is empty, because no
		// field is open to receive it.
		if (objectStack == null)
			return;

		if (ObjectStack().Count == 0)
			return;

		switch (mark.Type)
		{
			// A separator mark writes its tokens and returns without touching the stack, so the
			// field stays open until its end mark.
			case FieldMarkType.FieldSeparator:
				EndnoteBuffer().Append(BookmarkStart.Decode("T", 7));
				EndnoteBuffer().Append(BookmarkStart.Decode("T", 7) + separator + BookmarkStart.Decode("T", 7));
				return;

			case FieldMarkType.FieldEnd:
				break;

			// Mark types other than separator and end are ignored.
			default:
				return;
		}

		// The top of the stack is the innermost open object, and a TableOfContent contributes its
		// TOCField.
		current = ObjectStack().Peek();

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
			// Any other object on top writes nothing here but is still popped below.
			field = null;
		}

		if (field != null)
		{
			// The closing token depends on whether the field has a separator or is a text form
			// field.
			if (field.Separator != null || field is TextFormField)
			{
				EndnoteBuffer().Append(BookmarkStart.Decode("T", 7));
			}
			else
			{
				EndnoteBuffer().Append(BookmarkStart.Decode("T", 7));
			}
		}

		// Once an end mark gets this far, the top object is popped. fieldStack is popped with it
		// when it holds entries.
		ObjectStack().Pop();

		if (fieldStack != null && fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}

		// If closing the inner field leaves a TextFormField on top, that form field's serialized
		// output is appended next.
		if (ObjectStack().Count > 0 && ObjectStack().Peek() is TextFormField)
		{
			EndnoteBuffer().Append(WriteTextFormField(ObjectStack().Peek() as TextFormField));
		}
	}

	/// <summary>
	/// Serializes a field.
	/// </summary>
	/// <param name="field">Field object for serialization.</param>
	/// <returns>Serialized field start.</returns>
	private TextBuffer WriteField(Field field)
	{
		TextBuffer result;

		// This push pairs with the pop in WriteFieldMark when the field's end mark is written.
		ObjectStack().Push(field);

		result = new TextBuffer();
		result.Append(BookmarkStart.Decode("T", 18) + separator + BookmarkStart.Decode("T", 18));

		if (field.IsLocked)
		{
			result.Append(separator + BookmarkStart.Decode("T", 18));
		}

		result.Append(string.Concat(BookmarkStart.Decode("T", 18), separator, BookmarkStart.Decode("T", 18), separator, BookmarkStart.Decode("T", 18)));
		result.Append(WriteCharacterFormat(field.CharacterFormat));
		result.Append(BookmarkStart.Decode("T", 18));

		// A non-empty Code is encoded and returned as is, skipping the keyword, value and
		// formatting string.
		if (!string.IsNullOrEmpty(field.Code))
		{
			result.Append(EncodeText(field.Code));
			return result;
		}

		result.Append(GetFieldKeyword(field.Type));
		// Each Backslash in Value is doubled, so one occurrence becomes two.
		result.Append(field.Value.Replace(Backslash, Backslash + Backslash));

		if (field.Type == FieldType.FieldTime)
		{
			// For time fields, the field's own stored formatting string is trimmed and prefixed
			// with separator, which changes the field object itself.
			field.m_formattingString = separator + field.m_formattingString.Trim();
		}

		result.Append(field.FormattingString);
		return result;
	}

	/// <summary>
	/// Serializes a break.
	/// </summary>
	/// <param name="breakItem">Break object for serialization.</param>
	private void WriteBreak(Break breakItem)
	{
		OutputBuffer result = new OutputBuffer();
		result.Append(BookmarkStart.Decode("T", 5));
		result.Append(WriteCharacterFormat(breakItem.TextRange.CharacterFormat));

		// Break types other than these three get only the opening token, the character format and
		// the closing token.
		switch (breakItem.BreakType)
		{
			case BreakType.PageBreak:
				result.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case BreakType.ColumnBreak:
				result.Append(separator + BookmarkStart.Decode("T", 5));
				break;

			case BreakType.LineBreak:
				// A CR line break adds its ClearType as a byte number, so a ClearType with value 2
				// is written as "2", followed by the common line-break token.
				if (breakItem.IsCrBreak)
				{
					result.Append(separator + BookmarkStart.Decode("T", 5) + ((byte)breakItem.ClearType).ToString());
				}
				result.Append(separator + BookmarkStart.Decode("T", 5));
				break;
		}

		result.Append(BookmarkStart.Decode("T", 5));
		EndnoteBuffer().Append(result);
	}

	/// <summary>
	/// Serializes a text range.
	/// </summary>
	/// <param name="range">A TextRange object for serialization.</param>
	private OutputBuffer WriteTextRange(TextRange range)
	{
		Footnote footnote;
		// A text that starts with this marker gets the marker formatting below. Every marker
		// character is removed from the text in both branches.
		char marker = '\u0002';
		char value = '\r';
		CharacterFormat format;
		CharacterFormat breakFormat;
		int index;
		string mapped;

		OutputBuffer result = new OutputBuffer();

		string text = range.Text;

		if (text.StartsWith(marker.ToString()))
		{
			text = text.Replace(marker.ToString(), string.Empty);

			// The formatting comes from the enclosing footnote's marker format when the range sits
			// inside a footnote, and from the range itself otherwise.
			footnote = FindOwnerFootnote(range);

			result.Append(BookmarkStart.Decode("T", 18));

			if (footnote != null)
			{
				format = footnote.MarkerCharacterFormat;
			}
			else
			{
				format = range.CharacterFormat;
			}

			result.Append(WriteCharacterFormat(format));
			result.Append(separator + BookmarkStart.Decode("T", 18));
			result.Append(BookmarkStart.Decode("T", 18));
		}
		else
		{
			text = text.Replace(marker.ToString(), string.Empty);
		}

		// A text that was empty or held only markers returns with just the marker tokens already
		// appended.
		if (string.IsNullOrEmpty(text))
		{
			result.Append(string.Empty);
			return result;
		}

		mapped = NormalizeNewlines(text);

		// Without a '\r' after normalization, the whole text becomes one formatted run.
		if (mapped.IndexOf(value) == -1)
		{
			result.Append(WrapFormattedText(range.CharacterFormat, EncodeText(mapped)));
			return result;
		}

		// Break tokens use the owning paragraph's break format, or the document default when the
		// range has no paragraph.
		if (range.OwnerParagraph != null)
		{
			breakFormat = range.OwnerParagraph.BreakCharacterFormat;
		}
		else
		{
			breakFormat = document.DefCharFormat;
		}

		// Each pass removes at least one character, so the loop ends. For "ab\rc": index 2 writes
		// run "ab", index 0 writes a break and leaves "c", and index -1 becomes length 1, which
		// writes "c" and empties the string.
		do
		{
			index = mapped.IndexOf(value);
			if (index == 0)
			{
				result.Append(WrapFormattedText(breakFormat, separator + BookmarkStart.Decode("T", 18)));
				mapped = mapped.Remove(0, 1);
			}
			else
			{
				if (index == -1)
				{
					index = mapped.Length;
				}

				string charString = mapped.Substring(0, index);
				result.Append(WrapFormattedText(range.CharacterFormat, EncodeText(charString)));
				mapped = mapped.Remove(0, index);
			}
		}
		while (mapped.Length != 0);

		return result;
	}

	private Footnote FindOwnerFootnote(ParagraphBase paragraph)
	{
		// The owner chain is walked upward, returning the first Footnote found, or null when the
		// root is reached without one.
		DocumentObject owner = paragraph.Owner;

		while (owner != null)
		{
			if (owner is Footnote)
				return owner as Footnote;

			owner = owner.Owner;
		}

		return null;
	}

	/// <summary>
	/// Serializes <see cref="BookmarkEnd"/>.
	/// </summary>
	/// <param name="bookmark">Bookmark end mark object for serialization.</param>
	private void WriteBookmarkEnd(BookmarkEnd bookmark)
	{
		OutputBuffer paragraph;
		paragraph = new OutputBuffer();
		paragraph.Append(BookmarkStart.Decode("T", 2));
		paragraph.Append(separator + BookmarkStart.Decode("T", 2) + separator + BookmarkStart.Decode("T", 2));
		// The bookmark name passes through EscapeText before it is written.
		paragraph.Append(EscapeText(bookmark.Name));
		paragraph.Append(BookmarkStart.Decode("T", 2));
		paragraph.Append(Environment.NewLine);
		EndnoteBuffer().Append(paragraph);
	}

	/// <summary>
	/// Serializes <see cref="BookmarkStart"/>.
	/// </summary>
	/// <param name="bookmark">Bookmark start mark object for serialization.</param>
	private void WriteBookmarkStart(BookmarkStart bookmark)
	{
		TextBuffer result = new TextBuffer();

		result.Append(BookmarkStart.Decode("T", 4));
		result.Append(separator + BookmarkStart.Decode("T", 4) + separator + BookmarkStart.Decode("T", 4));
		result.Append(EscapeText(bookmark.Name));

		// Negative column values are omitted. ColumnFirst is written as is, but ColumnLast is
		// written plus one, so 3 becomes 4.
		if (bookmark.ColumnFirst >= 0)
		{
			result.Append(separator + BookmarkStart.Decode("T", 4) + bookmark.ColumnFirst);
		}

		if (bookmark.ColumnLast >= 0)
		{
			result.Append(separator + BookmarkStart.Decode("T", 4) + (bookmark.ColumnLast + 1));
		}

		result.Append(BookmarkStart.Decode("T", 4));
		result.Append(Environment.NewLine);
		EndnoteBuffer().Append(result);
	}

	/// <summary>
	/// Serializes the start of a permission range.
	/// </summary>
	/// <param name="permission">Permission object for serialization.</param>
	private void WritePermissionStart(PermissionStart permission)
	{
		string key = permission.Id;
		// The written id is a fresh counter value, not permission.Id. A repeated Id overwrites the
		// earlier entry, so the end mark uses the latest start's number.
		int id = NextPermissionId();

		if (fontCounts.ContainsKey(key))
		{
			fontCounts[key] = id;
		}
		else
		{
			fontCounts.Add(key, id);
		}

		TextBuffer result = new TextBuffer();
		result.Append(BookmarkStart.Decode("T", 2));
		result.Append(separator + BookmarkStart.Decode("T", 2) + separator + BookmarkStart.Decode("T", 2));
		result.Append(EscapeText(id.ToString()));
		result.Append(BookmarkStart.Decode("T", 2));
		result.Append(Environment.NewLine);
		EndnoteBuffer().Append(result);
	}

	/// <summary>
	/// Serializes the end of a permission range.
	/// </summary>
	/// <param name="permission">Permission object for serialization.</param>
	private void WritePermissionEnd(PermissionEnd permission)
	{
		TextBuffer result;
		int id;

		// An end mark with no recorded start writes nothing. The entry stays in fontCounts
		// afterwards.
		if (!fontCounts.ContainsKey(permission.Id))
			return;

		result = new TextBuffer();
		result.Append(BookmarkStart.Decode("T", 13));
		result.Append(separator + BookmarkStart.Decode("T", 13) + separator + BookmarkStart.Decode("T", 13));

		id = fontCounts[permission.Id];
		result.Append(EscapeText(id.ToString()));

		result.Append(BookmarkStart.Decode("T", 13));
		result.Append(Environment.NewLine);
		EndnoteBuffer().Append(result);
	}

	/// <summary>
	/// Obtains the next id for a permission range.
	/// </summary>
	/// <returns>The permission's new identifier.</returns>
	private int NextPermissionId()
	{
		// The counter is pre-incremented, so if fourthCounter starts at 0 the first id is 1, and
		// each call yields a new value.
		return ++fourthCounter;
	}
}
