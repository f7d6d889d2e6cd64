/*
 * Writes symbols, footnotes and endnotes, their numbering options, and fields into the exporter's
 * text buffers. Each writer builds its text in a disposable TextBuffer and appends the finished
 * string in one step, either to SectionBuffer() or to ParagraphBuffer(). FormatField pushes its
 * field onto ObjectStack(), and WriteFieldMark pops it again when it meets a FieldEnd mark, so a
 * field must be formatted before its end mark is written. Footnote and endnote options are written
 * at most once each, guarded by the emitStyles and compactOutput flags.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
	#region Methods
	void WriteSymbol(Symbol symbol)
	{
		// This is the width passed to every PadLeft call below, so each padding segment is five
		// spaces; for example, string.Empty.PadLeft(5) gives "     ".
		int interval = 5;
		using (DocumentTextExporter2.TextBuffer sb = new DocumentTextExporter2.TextBuffer())
		{
			sb.Append(string.Empty.PadLeft(interval));
			sb.Append(CharacterFormatToRtf(symbol.CharacterFormat));
			sb.Append(string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval));
			sb.Append(symbol.CharacterCode.ToString());
			sb.Append(string.Empty.PadLeft(interval) + newLine + newLine + string.Empty.PadLeft(interval) + '"' + symbol.FontName + '"' + string.Empty.PadLeft(interval));
			sb.Append(string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval) + GetStyleName(false, symbol.FontName));
			// The font size is written only when the character format reports HasValue(3);
			// otherwise nothing is added between the name and the trailing padding.
			if (symbol.CharacterFormat.HasValue(3))
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
				// The size is doubled before it is appended, so a FontSize of 12 is written as 24.
				sb.Append(symbol.CharacterFormat.FontSize * 2);
			}
			sb.Append(string.Empty.PadLeft(interval));
			sb.Append(string.Empty.PadLeft(interval));
			// All the pieces are gathered first and then appended to the section buffer as one
			// string.
			SectionBuffer().Append(sb.ToString());
		}
	}

	void WriteFootnote(Footnote footnote)
	{
		int interval = 2;
		using (DocumentTextExporter2.TextBuffer sb = new DocumentTextExporter2.TextBuffer())
		{
			sb.Append(string.Empty.PadLeft(interval));
			// There are three marker cases: an automatic marker when there is no custom text and
			// no symbol, a symbol marker, and otherwise the custom text. An empty CustomMarker
			// with CustomMarkerIsSymbol set goes to the symbol branch.
			if (string.IsNullOrEmpty(footnote.CustomMarker) && !footnote.CustomMarkerIsSymbol)
			{
				sb.Append(CharacterFormatToRtf(footnote.ParaItemCharFormat));
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			else if (footnote.CustomMarkerIsSymbol)
			{
				sb.Append(CharacterFormatToRtf(footnote.MarkerCharacterFormat));
				// A temporary symbol field is built from SymbolCode and rendered by FormatField,
				// which also pushes it onto ObjectStack().
				Field field = new Field(document);
				field.Type = FieldType.FieldSymbol;
				field.m_fieldValue = footnote.SymbolCode.ToString();
				field.m_formattingString = newLine + newLine + string.Empty.PadLeft(interval);
				sb.Append(FormatField(field));
				sb.Append(string.Empty.PadLeft(interval));
			}
			else
			{
				sb.Append(CharacterFormatToRtf(footnote.MarkerCharacterFormat));
				sb.Append(string.Empty.PadLeft(interval) + footnote.CustomMarker);
			}
			sb.Append(string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval));
			// Endnotes get one more segment here than footnotes do.
			if (footnote.FootnoteType == FootnoteType.Endnote)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			if (string.IsNullOrEmpty(footnote.CustomMarker) && !footnote.CustomMarkerIsSymbol)
			{
				sb.Append(CharacterFormatToRtf(footnote.MarkerCharacterFormat));
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			sb.Append(Environment.NewLine);
			SectionBuffer().Append(sb.ToString());
		}
		// The marker text is flushed before the body, so the body follows it in the section
		// buffer.
		WriteBodyRegion(footnote.TextBody.Items);
		SectionBuffer().Append(string.Empty.PadLeft(interval));
		SectionBuffer().Append(Environment.NewLine);
		if (footnote.FootnoteType == FootnoteType.Footnote)
		{
			WriteFootnoteOptions();
		}
		else
		{
			WriteEndnoteOptions();
		}
	}
	/// <summary>
	/// Builds the FootnoteOptions section list.
	/// </summary>
	void WriteFootnoteOptions()
	{
		int interval = 13;
		// The flag is a once-only guard. The first footnote sets it and writes the options, and
		// any later call returns at once, because nothing in this method resets it.
		if (emitStyles)
		{
			return;
		}
		emitStyles = true;
		using (DocumentTextExporter2.TextBuffer sb = new DocumentTextExporter2.TextBuffer())
		{
			// Only these three restart rules add text; any other value adds nothing.
			if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.DoNotRestart)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			else if (document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			sb.Append(newLine + string.Empty.PadLeft(interval));
			sb.Append(document.FootnoteOptions.StartNumber);
			FootEndnoteNumberFormat footnoteNumberType = document.FootnoteOptions.NumberFormat;
			switch (footnoteNumberType)
			{
				case FootEndnoteNumberFormat.Arabic:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.UpperCaseRoman:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.LowerCaseRoman:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.UpperCaseLetter:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.LowerCaseLetter:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				default:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
			}
			// PrintAsEndOfSection adds a segment only when the endnote position is
			// PrintAsEndOfDocument. Any position not listed adds nothing.
			switch (document.FootnoteOptions.Position)
			{
				case FootnotePosition.PrintAtBottomOfPage:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootnotePosition.PrintImmediatelyBeneathText:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootnotePosition.PrintAsEndOfSection:
					if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
					{
						sb.Append(newLine + string.Empty.PadLeft(interval));
					}
					break;
			}
			// The options go to the paragraph buffer, not to the section buffer that received the
			// footnote text.
			ParagraphBuffer().Append(sb.ToString());
		}
	}
	/// <summary>
	/// Builds the EndnoteOptions section list.
	/// </summary>
	void WriteEndnoteOptions()
	{
		int interval = 17;
		// This is the same once-only guard as in WriteFootnoteOptions, but it uses its own flag
		// for endnotes.
		if (compactOutput)
		{
			return;
		}
		compactOutput = true;
		using (DocumentTextExporter2.TextBuffer sb = new DocumentTextExporter2.TextBuffer())
		{
			// There is no default case here, so restart rules other than these two add nothing.
			// The number format switch below likewise adds nothing for unlisted formats, unlike
			// the footnote version, which has a default.
			switch (document.EndnoteOptions.RestartRule)
			{
				case FootnoteRestartRule.DoNotRestart:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootnoteRestartRule.RestartSection:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
			}
			sb.Append(newLine + string.Empty.PadLeft(interval));
			sb.Append(document.EndnoteOptions.StartNumber);
			FootEndnoteNumberFormat endnoteNumberType = document.EndnoteOptions.NumberFormat;
			switch (endnoteNumberType)
			{
				case FootEndnoteNumberFormat.Arabic:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.UpperCaseRoman:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.LowerCaseRoman:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.UpperCaseLetter:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
				case FootEndnoteNumberFormat.LowerCaseLetter:
					sb.Append(newLine + string.Empty.PadLeft(interval));
					break;
			}
			if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			else if (document.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			ParagraphBuffer().Append(sb.ToString());
		}
	}
	/// <summary>
	/// Parse the FieldMark
	/// </summary>
	void WriteFieldMark(FieldMark fieldMark)
	{
		int interval = 4;
		// Marks that arrive with no container stack or an empty object stack are ignored, so a
		// stray mark does not pop anything.
		if (containerStack == null)
		{
			return;
		}
		if (ObjectStack().Count == 0)
		{
			return;
		}
		switch (fieldMark.Type)
		{
			// A separator only writes padding and leaves both stacks unchanged.
			case FieldMarkType.FieldSeparator:
				SectionBuffer().Append(string.Empty.PadLeft(interval));
				SectionBuffer().Append(string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval));
				break;
			case FieldMarkType.FieldEnd:
				// Get the current field 
				object item = ObjectStack().Peek();
				Field field;
				if (item is Field)
				{
					field = item as Field;
				}
				else if (item is TableOfContent)
				{
					field = (item as TableOfContent).TOCField;
				}
				else
				{
					field = null;
				}
				if (field != null)
				{
					if (field.Separator == null)
					{
						SectionBuffer().Append(string.Empty.PadLeft(interval));
					}
					else
					{
						SectionBuffer().Append(string.Empty.PadLeft(interval));
					}
				}
				// This pop pairs with the push in FormatField and closes the innermost open field.
				ObjectStack().Pop();
				// fieldStack is popped only when it exists and is non-empty, so an empty stack
				// does not throw here.
				if (fieldStack != null && fieldStack.Count > 0)
				{
					fieldStack.Pop();
				}
				break;
		}
	}
	/// <summary>
	/// Returns the field's text instead of writing it, and leaves the field on ObjectStack() until
	/// a later FieldEnd mark pops it.
	/// </summary>
	string FormatField(Field field)
	{
		string result = string.Empty;
		int interval = 16;
		ObjectStack().Push(field);
		using (DocumentTextExporter2.TextBuffer sb = new DocumentTextExporter2.TextBuffer())
		{
			sb.Append(string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval));
			if (field.IsLocked)
			{
				sb.Append(newLine + string.Empty.PadLeft(interval));
			}
			sb.Append(string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval) + newLine + string.Empty.PadLeft(interval));
			sb.Append(CharacterFormatToRtf(field.CharacterFormat));
			sb.Append(string.Empty.PadLeft(interval));
			if (!string.IsNullOrEmpty(field.Code))
			{
				// The field's own Code is overwritten with the doubled form, so formatting the
				// same field twice doubles each backslashChar twice over.
				field.Code = field.Code.Replace(backslashChar, backslashChar + backslashChar);
				sb.Append(EscapeText(field.Code));
			}
			else
			{
				// Without code, the text is built from the type's name, the value and the
				// formatting string.
				sb.Append(FieldTypeToName(field.Type));
				sb.Append(field.Value);
				if (field.Type == FieldType.FieldTime)
				{
					// For time fields, the trimmed formatting string prefixed with newLine is
					// stored back into the field before FormattingString is appended.
					field.m_formattingString = newLine + field.m_formattingString.Trim();
				}
				sb.Append(field.FormattingString);
			}
			result = sb.ToString();
		}
		return result;
	}
	#endregion
}
