/*
 * Turns document elements into markup written through the shared xmlWriter. Text boxes are rebuilt
 * as a one-cell table flagged as a text box and passed to WriteTable. Footnotes and endnotes are
 * recorded in their collections and written as a reference numbered by the collection count. Form
 * fields become elements chosen by field type, and paragraphs open an element and receive style
 * attributes. Paragraph output depends on fields shared across calls (hasPendingFlag, isBodyOpen,
 * isFontExported, currentListIndex, currentStyleName), so an element opened by
 * WriteParagraphProperties for a KeepLines paragraph stays open until a later paragraph without
 * KeepLines closes it.
 */
using System;
using System.Drawing;

using WelriTec;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

#pragma warning disable
internal partial class CharacterFormatSerializer
{
	/// <summary>
	/// Copies the text box's alignment, origin and position onto the table's positioning, and its
	/// height, borders, width, fill and vertical alignment onto the single row and cell. Clones of
	/// each body region are added to the cell before WriteTable writes the result.
	/// </summary>
	private void WriteTextBox(TextBox textbox)
	{
		Table table = new Table(textbox.Document);
		table.IsTextBox = true;
		table.ResetCells(1, 1);

		table.TableFormat.HorizontalAlignment = ToRowAlignment(textbox.Format.HorizontalAlignment);
		table.TableFormat.Positioning.HorizRelationTo = ConvertHorizontalOrigin(textbox.Format.HorizontalOrigin);
		table.TableFormat.Positioning.HorizPosition = textbox.Format.HorizontalPosition;
		table.TableFormat.Positioning.VertRelationTo = ConvertVerticalOrigin(textbox.Format.VerticalOrigin);
		// The owner paragraph's BeforeSpacing is subtracted only for paragraph-relative placement
		// with a known owner; for example, VerticalPosition 20 and BeforeSpacing 6 give
		// VertPosition 14.
		if (textbox.OwnerParagraph != null && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph)
		{
			table.TableFormat.Positioning.VertPosition = textbox.Format.VerticalPosition - textbox.OwnerParagraph.Format.BeforeSpacing;
		}
		else
		{
			table.TableFormat.Positioning.VertPosition = textbox.Format.VerticalPosition;
		}

		TableRow row = table.Rows[0];
		TableCell cell = row.Cells[0];
		row.Height = textbox.Format.Height;
		// With a line, only the row borders get width, colour and style. With NoLine, both row and
		// cell borders are cleared.
		if (!textbox.Format.NoLine)
		{
			row.RowFormat.Borders.LineWidth = textbox.Format.LineWidth;
			row.RowFormat.Borders.Color = textbox.Format.LineColor;
			row.RowFormat.Borders.BorderType = ToBorderStyle(textbox.Format.LineStyle);
		}
		else
		{
			row.RowFormat.Borders.BorderType = BorderStyle.Cleared;
			cell.CellFormat.Borders.BorderType = BorderStyle.Cleared;
		}
		cell.Width = textbox.Format.Width;
		cell.CellFormat.BackColor = textbox.Format.FillColor;
		cell.CellFormat.VerticalAlignment = ToVerticalAlignment(textbox.Format.VerticalAlignment);

		for (int i = 0; i < textbox.Body.Items.Count; i++)
		{
			BodyRegion region = textbox.Body.Items[i];
			cell.Items.Add(region.Clone());
		}

		WriteTable(table);
	}

	/// <summary>
	/// Page and Column map directly, and every other origin falls back to Margin.
	/// </summary>
	private HorizontalRelation ConvertHorizontalOrigin(HorizontalOrigin origin)
	{
		switch (origin)
		{
		case HorizontalOrigin.Page:
			return HorizontalRelation.Page;
		case HorizontalOrigin.Column:
			return HorizontalRelation.Column;
		}
		return HorizontalRelation.Margin;
	}

	/// <summary>
	/// Margin and Page map directly, and every other origin becomes Paragraph, which brings it
	/// under the BeforeSpacing adjustment in WriteTextBox.
	/// </summary>
	private VerticalRelation ConvertVerticalOrigin(VerticalOrigin origin)
	{
		switch (origin)
		{
		case VerticalOrigin.Margin:
			return VerticalRelation.Margin;
		case VerticalOrigin.Page:
			return VerticalRelation.Page;
		}
		return VerticalRelation.Paragraph;
	}

	/// <summary>
	/// Footnotes and endnotes go into separate collections, and any FootnoteType other than
	/// Footnote is treated as an endnote. After Add, Count is the one-based number of this note and
	/// is used in the attributes and the raw content; for example, a third footnote is stored under
	/// key 2, and 3 is written. Footnote attributes also include footnoteCount.
	/// </summary>
	private void WriteFootnote(Footnote footnote)
	{
		if (footnote.FootnoteType == FootnoteType.Footnote)
		{
			// The key is the Count before adding, so keys run 0, 1, 2 in insertion order.
			EnsureFootnotes().Add(EnsureFootnotes().Count, footnote);
			xmlWriter.WriteStartElement(ClipboardData.b("ZqUxgMBcigr", 18));
			xmlWriter.WriteAttributeString(ClipboardData.b("frqiQX", 18), ClipboardData.b("tIl", 18) + footnoteCount + ClipboardData.b("ok", 18) + EnsureFootnotes().Count);
			xmlWriter.WriteAttributeString(ClipboardData.b("VyYMgX", 18), ClipboardData.b("pj", 18) + footnoteCount + ClipboardData.b("ok", 18) + EnsureFootnotes().Count);
			xmlWriter.WriteAttributeString(ClipboardData.b("RVEd", 18), ClipboardData.b("gQ", 18));
			// WriteRaw emits the text unescaped, so the concatenated pieces go into the output
			// exactly as built.
			xmlWriter.WriteRaw(ClipboardData.b("XHKDrLIe", 18) + EnsureFootnotes().Count + ClipboardData.b("coarHMe", 18));
			xmlWriter.WriteEndElement();
		}
		else
		{
			EnsureEndnotes().Add(EnsureEndnotes().Count, footnote);
			xmlWriter.WriteStartElement(ClipboardData.b("ZqUxgMBcigr", 18));
			xmlWriter.WriteAttributeString(ClipboardData.b("frqiQX", 18), ClipboardData.b("MBUAs", 18) + EnsureEndnotes().Count);
			xmlWriter.WriteAttributeString(ClipboardData.b("VyYMgX", 18), ClipboardData.b("IxCA", 18) + EnsureEndnotes().Count);
			xmlWriter.WriteAttributeString(ClipboardData.b("RVEd", 18), ClipboardData.b("GZYsAE", 18));
			xmlWriter.WriteRaw(ClipboardData.b("XHKDrLIe", 18) + EnsureEndnotes().Count + ClipboardData.b("coarHMe", 18));
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes nothing unless both currentFileName and currentTitle are set. Clearing them
	/// afterwards makes a repeat call a no-op until they are set again. currentHref is neither
	/// checked nor cleared, so it carries over to the next write.
	/// </summary>
	private void FlushPendingText()
	{
		if (currentFileName == null || currentTitle == null)
		{
			return;
		}
		xmlWriter.WriteStartElement(ClipboardData.b("cOUV", 18));
		xmlWriter.WriteAttributeString(ClipboardData.b("prcL", 18), currentTitle);
		xmlWriter.WriteAttributeString(ClipboardData.b("ynZWhwJt", 18), currentHref);
		xmlWriter.WriteString(currentFileName);
		xmlWriter.WriteEndElement();
		currentTitle = null;
		currentFileName = null;
	}

	/// <summary>
	/// Handles only text input, check box and drop-down fields, and any other type writes nothing.
	/// Each handled type first writes an element carrying the field name, then its control element.
	/// The cast result is used without a null check, so Type must match the concrete subclass.
	/// </summary>
	private void WriteFormField(FormField formfield)
	{
		FieldType type = formfield.Type;
		if (type == FieldType.FieldFormTextInput)
		{
			TextFormField textFormField = formfield as TextFormField;
			xmlWriter.WriteStartElement(ClipboardData.b("wBtqUmn", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("ilKmODO", 15), textFormField.Name);
			xmlWriter.WriteEndElement();
			// With IsTextInputFormFieldAsText set, only the field text is written and the method
			// returns before the input element.
			if (formfield.Document.HtmlExportOptions.IsTextInputFormFieldAsText)
			{
				xmlWriter.WriteElementString(ClipboardData.b("TFFP", 15), textFormField.Text);
				return;
			}
			xmlWriter.WriteStartElement(ClipboardData.b("zSRdLFjIMwb", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("axZGv", 15), textFormField.Name);
			xmlWriter.WriteAttributeString(ClipboardData.b("", 15), textFormField.Text);
			xmlWriter.WriteEndElement();
		}
		else if (type == FieldType.FieldFormCheckBox)
		{
			CheckBoxFormField checkBoxFormField = formfield as CheckBoxFormField;
			xmlWriter.WriteStartElement(ClipboardData.b("ryq", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("nYl", 15), checkBoxFormField.Name);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(ClipboardData.b("VLPAjtgV", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("gCNK", 15), ClipboardData.b("Cq", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("uerJeC", 15), checkBoxFormField.Name);
			// The extra attribute is written only for a checked box, so its absence marks an
			// unchecked one.
			if (checkBoxFormField.Checked)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("YCr", 15), ClipboardData.b("hisa", 15));
			}
			xmlWriter.WriteEndElement();
		}
		else if (type == FieldType.FieldFormDropDown)
		{
			DropDownFormField dropDownFormField = formfield as DropDownFormField;
			xmlWriter.WriteStartElement(ClipboardData.b("wMTdDxHe", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("TOLD", 15), dropDownFormField.Name);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(ClipboardData.b("UFfKtveCSkK", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("DZVTh", 15), ClipboardData.b("OifpSd", 15));
			xmlWriter.WriteAttributeString(ClipboardData.b("YIzFQE", 15), dropDownFormField.Name);
			foreach (DropDownItem dropDownItem in dropDownFormField.DropDownItems)
			{
				xmlWriter.WriteStartElement(ClipboardData.b("BlUgZohCqt", 15));
				// Matching is by exact text, so every item whose text equals DropDownValue is
				// marked, and none is marked when nothing matches.
				if (dropDownFormField.DropDownValue == dropDownItem.Text)
				{
					xmlWriter.WriteAttributeString(ClipboardData.b("bzU", 15), ClipboardData.b("yMdaPo", 15));
				}
				xmlWriter.WriteString(dropDownItem.Text);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// For cell paragraphs, the table style paragraph format is applied as a base before anything
	/// else. Open list levels are then ended against this paragraph's level, and the shared
	/// per-paragraph flags are reset so state from the previous paragraph does not carry over.
	/// Paragraphs without a list open an element and return after writing style attributes. List
	/// paragraphs go through WriteListItem and then, only when isFontExported was set along the
	/// way, write a further element holding currentStyleName followed by the tab stops.
	/// </summary>
	private void WriteParagraph2(Paragraph paragraph)
	{
		if (paragraph.IsInCell && paragraph.Format.TableStyleParagraphFormat != null)
		{
			paragraph.Format.ApplyBase(paragraph.Format.TableStyleParagraphFormat);
		}
		ListFormat listFormat = ResolveParagraphListFormat(paragraph);
		EndOpenListLevel(GetListLevelNumber(listFormat));
		currentStyleName = string.Empty;
		isFontExported = false;
		isBodyOpen = false;
		string mCurCSSStyle = string.Empty;
		currentListIndex = GetListLevelNumber(listFormat);
		if (listFormat.ListType == ListType.NoList)
		{
			if (paragraph.HasTextBox)
			{
				xmlWriter.WriteStartElement(ClipboardData.b("", 18));
			}
			else
			{
				xmlWriter.WriteStartElement(ClipboardData.b("CSCGgtcwt", 18));
			}
			// While a KeepLines element is pending, the style comes from ExpandLookup on the style
			// name instead of freshly built paragraph markup.
			if (hasPendingFlag)
			{
				if (!isBodyOpen)
				{
					WriteBodyRegion(paragraph);
				}
				mCurCSSStyle = ExpandLookup(paragraph.StyleName, mCurCSSStyle);
			}
			else
			{
				mCurCSSStyle = BuildParagraphMarkup(paragraph, paragraph.Format, false, null);
			}
			WriteStyleAttribute(paragraph, mCurCSSStyle);
			return;
		}
		mCurCSSStyle = WriteListItem(listFormat, paragraph, mCurCSSStyle);
		WriteStyleAttribute(paragraph, mCurCSSStyle);
		// isFontExported was reset above, so this continues only if it was set during
		// WriteListItem.
		if (!isFontExported)
		{
			return;
		}
		currentListIndex = -1;
		if (listFormat.ListType == ListType.Bulleted)
		{
			string levelStyle = BuildCharacterStyle(listFormat.CurrentListLevel.CharacterFormat);
			xmlWriter.WriteStartElement(ClipboardData.b("", 18));
			xmlWriter.WriteAttributeString(ClipboardData.b("", 18), levelStyle);
		}
		else
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 18));
		}
		// currentStyleName is written raw, without escaping.
		xmlWriter.WriteRaw(currentStyleName);
		xmlWriter.WriteEndElement();
		WriteTabStops(listFormat);
	}

	/// <summary>
	/// A KeepLines paragraph opens an element with style name and CSS attributes, then sets
	/// hasPendingFlag and isBodyOpen. Later KeepLines paragraphs add nothing while the flag is set.
	/// The first paragraph without KeepLines closes the element and clears hasPendingFlag, but
	/// leaves isBodyOpen as it is.
	/// </summary>
	private void WriteParagraphProperties(Paragraph paragraph)
	{
		if (paragraph.Format.KeepLines)
		{
			if (hasPendingFlag)
			{
				return;
			}
			xmlWriter.WriteStartElement(ClipboardData.b("", 0));
			string cssStyle = BuildParagraphMarkup(paragraph, paragraph.Format, false, null);
			Style style = paragraph.Document.Styles.FindByName(paragraph.StyleName);
			string styleName = BuildStyleName(style, paragraph.Document);
			xmlWriter.WriteAttributeString(ClipboardData.b("", 0), styleName);
			if (!string.IsNullOrEmpty(paragraph.StyleName))
			{
				WriteBodyRegion(paragraph);
			}
			// ExpandLookup runs only on non-empty CSS, but the attribute is written even when the
			// value is empty.
			if (!string.IsNullOrEmpty(cssStyle))
			{
				cssStyle = ExpandLookup(paragraph.StyleName, cssStyle);
			}
			xmlWriter.WriteAttributeString(ClipboardData.b("", 0), cssStyle);
			hasPendingFlag = true;
			isBodyOpen = true;
		}
		else if (hasPendingFlag)
		{
			xmlWriter.WriteEndElement();
			hasPendingFlag = false;
		}
	}

	/// <summary>
	/// A named style adds a normalized style-name attribute, calls WriteBodyRegion and expands the
	/// CSS, unless a KeepLines element is pending. The style found by name is used without a null
	/// check, so it must exist. The CSS attribute is written only when non-empty.
	/// </summary>
	private void WriteStyleAttribute(Paragraph paragraph, string cssStyle)
	{
		if (paragraph.StyleName != null && paragraph.StyleName.Length > 0 && paragraph.StyleName != ClipboardData.b("", 8) && !hasPendingFlag)
		{
			Style style = paragraph.Document.Styles.FindByName(paragraph.StyleName);
			string styleName = NormalizeStyleName(style.Name);
			xmlWriter.WriteAttributeString(ClipboardData.b("", 8), styleName);
			WriteBodyRegion(paragraph);
			cssStyle = ExpandLookup(paragraph.StyleName, cssStyle);
		}
		if (cssStyle.Length > 0)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", 8), cssStyle);
		}
	}

	/// <summary>
	/// Paragraphs with empty text get no bullet text and reset currentListIndex to -1. Otherwise,
	/// non-bullet patterns take their number from GetListNumber and bullets pass 0. The returned
	/// CSS is paragraph markup built in list mode, plus the break character style, merged with the
	/// list level's character style through ReplaceTokens.
	/// </summary>
	private string WriteListItem(ListFormat listFormat, Paragraph paragraph, string cssStyle)
	{
		string levelStyle = null;
		if (string.IsNullOrEmpty(paragraph.Text))
		{
			currentListIndex = -1;
		}
		else
		{
			int number = 0;
			if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet)
			{
				number = GetListNumber(listFormat);
			}
			WriteBulletText(listFormat, number, paragraph);
		}
		if (isFontExported || string.IsNullOrEmpty(paragraph.Text))
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 18));
		}
		else
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 18));
		}
		cssStyle = BuildParagraphMarkup(paragraph, paragraph.Format, true, listFormat);
		if (paragraph.BreakCharacterFormat != null)
		{
			cssStyle += BuildCharacterStyle(paragraph.BreakCharacterFormat);
		}
		if (listFormat != null && listFormat.CurrentListLevel != null)
		{
			levelStyle = BuildCharacterStyle(listFormat.CurrentListLevel.CharacterFormat);
		}
		if (levelStyle != null)
		{
			cssStyle = ReplaceTokens(levelStyle, cssStyle);
		}
		return cssStyle;
	}

	/// <summary>
	/// Builds the same CSS as WriteListItem, but with forceListFormat passed to
	/// BuildParagraphMarkup, and writes no element or bullet text.
	/// </summary>
	private string WriteListMarker(ListFormat listFormat, Paragraph paragraph, string cssStyle)
	{
		string levelStyle = null;
		cssStyle = BuildParagraphMarkup(paragraph, paragraph.Format, true, forceListFormat, listFormat);
		if (paragraph.BreakCharacterFormat != null)
		{
			cssStyle += BuildCharacterStyle(paragraph.BreakCharacterFormat);
		}
		if (listFormat != null && listFormat.CurrentListLevel != null)
		{
			levelStyle = BuildCharacterStyle(listFormat.CurrentListLevel.CharacterFormat);
		}
		if (levelStyle != null)
		{
			cssStyle = ReplaceTokens(levelStyle, cssStyle);
		}
		return cssStyle;
	}
}
