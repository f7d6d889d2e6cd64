/*
 * Writes footnotes and endnotes, field marks, field codes and breaks into the describer's text
 * buffers. Each writer builds its text in a local TextBuffer of control words joined from
 * controlPrefix and ClipboardData.b strings, and then appends it to GetSectionBuffer(). Footnote
 * and endnote numbering options go once each to GetTableBuffer(), behind the IsFirstSection and
 * HasPendingBreak flags. BuildFieldCode pushes a field onto the scope stack, and WriteFieldMark
 * pops it when the FieldEnd mark arrives, so the two calls must stay balanced.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentDescriber
{
	/// <summary>
	/// Writes the marker text first, then the note's body, then the closing text. The option block
	/// for the note's kind is written only after that.
	/// </summary>
	private void WriteFootnote(Footnote footnote)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			// Only one of three marker forms is written. A symbol marker becomes a symbol field,
			// an empty CustomMarker gives an automatic marker, and any other CustomMarker is
			// written as literal text.
			if (footnote.CustomMarkerIsSymbol)
			{
				buffer.AppendText(BuildCharacterStyle(footnote.MarkerCharacterFormat));
				Field field = new Field(document);
				field.Type = global::WelriTec.FieldType.FieldSymbol;
				// The symbol code is stored as its decimal text, so a SymbolCode of 42 becomes the
				// field value "42".
				field.m_fieldValue = footnote.SymbolCode.ToString();
				field.m_formattingString = controlPrefix + controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 16);
				// BuildFieldCode pushes this field onto the scope stack, as it does for every
				// field it builds.
				buffer.AppendText(BuildFieldCode(field));
				buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			}
			else if (string.IsNullOrEmpty(footnote.CustomMarker))
			{
				// An automatic marker takes its style from ParaItemCharFormat, while the other two
				// branches use MarkerCharacterFormat.
				buffer.AppendText(BuildCharacterStyle(footnote.ParaItemCharFormat));
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			}
			else
			{
				buffer.AppendText(BuildCharacterStyle(footnote.MarkerCharacterFormat));
				buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16) + footnote.CustomMarker);
			}
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16) + controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			// Only endnotes get this extra control word.
			if (footnote.FootnoteType == FootnoteType.Endnote)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			}
			// This runs only for the automatic marker, the same case as the empty-marker branch
			// above, and adds a second marker styled with MarkerCharacterFormat.
			if (string.IsNullOrEmpty(footnote.CustomMarker) && !footnote.CustomMarkerIsSymbol)
			{
				buffer.AppendText(BuildCharacterStyle(footnote.MarkerCharacterFormat));
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
			}
			buffer.AppendText(Environment.NewLine);
			// The marker text is added as one block before WriteBody runs, because the body writes
			// straight into the same section buffer.
			GetSectionBuffer().AppendText(buffer.ToString());
		}
		WriteBody(footnote.TextBody.Items);
		GetSectionBuffer().AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 16));
		GetSectionBuffer().AppendText(Environment.NewLine);
		// Any type other than Footnote is treated as an endnote here.
		if (footnote.FootnoteType != FootnoteType.Footnote)
		{
			WriteEndnoteOptions();
		}
		else
		{
			WriteFootnoteOptions();
		}
	}

	/// <summary>
	/// IsFirstSection works as a run-once flag. The footnote options are written only on the first
	/// call, and every later footnote returns at once.
	/// </summary>
	private void WriteFootnoteOptions()
	{
		if (IsFirstSection)
		{
			return;
		}
		IsFirstSection = true;
		using (TextBuffer buffer = new TextBuffer())
		{
			// A RestartRule not listed here writes no restart word, and numbering continues with
			// the start-number word.
			if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			buffer.AppendInt(document.FootnoteOptions.StartNumber);
			// Any format not listed falls to the default word, so this switch always writes
			// exactly one format word.
			switch (document.FootnoteOptions.NumberFormat)
			{
			case FootEndnoteNumberFormat.Arabic:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
				break;
			default:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
				break;
			}
			if (document.FootnoteOptions.Position == FootnotePosition.PrintAtBottomOfPage)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			else if (document.FootnoteOptions.Position == FootnotePosition.PrintImmediatelyBeneathText)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			else if (document.FootnoteOptions.Position == FootnotePosition.PrintAsEndOfSection && document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			// The options go to the table buffer, not the section buffer that holds the note text.
			GetTableBuffer().AppendText(buffer.ToString());
		}
	}

	/// <summary>
	/// HasPendingBreak is the run-once flag for endnote options, in the same way IsFirstSection is
	/// for footnotes.
	/// </summary>
	private void WriteEndnoteOptions()
	{
		if (HasPendingBreak)
		{
			return;
		}
		HasPendingBreak = true;
		using (TextBuffer buffer = new TextBuffer())
		{
			// Only DoNotRestart and RestartSection write a word here. Unlike the footnote version,
			// RestartPage writes nothing.
			if (document.EndnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
			}
			else if (document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
			}
			buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
			buffer.AppendInt(document.EndnoteOptions.StartNumber);
			// This switch has no default branch, so a format not listed writes no format word.
			switch (document.EndnoteOptions.NumberFormat)
			{
			case FootEndnoteNumberFormat.Arabic:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
				break;
			}
			if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
			}
			else if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 19));
			}
			GetTableBuffer().AppendText(buffer.ToString());
		}
	}

	private void WriteFieldMark(FieldMark fieldMark)
	{
		// A field mark with no open scope is ignored entirely, so a stray separator or end mark
		// writes nothing.
		if (Scopes == null || GetScopes().Count == 0)
		{
			return;
		}
		switch (fieldMark.Type)
		{
		case FieldMarkType.FieldSeparator:
			GetSectionBuffer().AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 14));
			GetSectionBuffer().AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 14) + controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 14));
			break;
		case FieldMarkType.FieldEnd:
		{
			// Peek reads the innermost open scope, which BuildFieldCode pushed when the field was
			// opened.
			object scope = GetScopes().Peek();
			Field field;
			if (scope is Field)
			{
				field = scope as Field;
			}
			else if (scope is TableOfContent)
			{
				// A table of contents is closed through its TOCField.
				field = (scope as TableOfContent).TOCField;
			}
			else
			{
				field = null;
			}
			// The closing text depends on whether the field had a separator. When the top scope is
			// neither a Field nor a TableOfContent, nothing is written, but the scope is still
			// popped.
			if (field != null)
			{
				if (field.Separator != null)
				{
					GetSectionBuffer().AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 14));
				}
				else
				{
					GetSectionBuffer().AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 14));
				}
			}
			GetScopes().Pop();
			// fieldStack is popped only when it holds entries, so an empty or null stack is left
			// alone.
			if (fieldStack != null && fieldStack.Count > 0)
			{
				fieldStack.Pop();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Returns the opening text of a field without writing it, so the caller chooses the buffer.
	/// The field stays on the scope stack until WriteFieldMark handles its FieldEnd.
	/// </summary>
	private string BuildFieldCode(Field field)
	{
		string result;
		GetScopes().Push(field);
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 9) + controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 9));
			if (field.IsLocked)
			{
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 9));
			}
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 9) + controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 9) + controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 9));
			buffer.AppendText(BuildCharacterStyle(field.CharacterFormat));
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 9));
			// With no explicit Code, the text is built from the type name, the value and the
			// formatting string, in that order.
			if (string.IsNullOrEmpty(field.Code))
			{
				buffer.AppendText(FieldTypeName(field.Type));
				buffer.AppendText(field.Value);
				if (field.Type == FieldType.FieldTime)
				{
					// A time field's formatting string is trimmed and then given controlPrefix.
					// Because the result is stored back on the field, each later call adds another
					// prefix.
					field.m_formattingString = controlPrefix + field.m_formattingString.Trim();
				}
				buffer.AppendText(field.FormattingString);
			}
			else
			{
				// Each Backslash is doubled, and the result is written back to field.Code. "a\b"
				// becomes "a\\b", and a second call on the same field would make it "a\\\\b".
				field.Code = field.Code.Replace(Backslash, Backslash + Backslash);
				buffer.AppendText(EncodeText(field.Code));
			}
			result = buffer.ToString();
		}
		return result;
	}

	private void WriteBreak(Break lineBreak)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 7));
			buffer.AppendText(BuildCharacterStyle(lineBreak.TextRange.CharacterFormat));
			// A break type not listed adds only the wrapping text and the character style.
			switch (lineBreak.BreakType)
			{
			case BreakType.PageBreak:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 7));
				break;
			case BreakType.ColumnBreak:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 7));
				break;
			case BreakType.LineBreak:
				buffer.AppendText(controlPrefix + global::Spire.CompoundFile.Doc.ClipboardData.b("", 7));
				break;
			}
			buffer.AppendText(global::Spire.CompoundFile.Doc.ClipboardData.b("", 7));
			GetSectionBuffer().AppendText(buffer.ToString());
		}
	}
}
