/*
 * Turns document elements into XML through the shared writer: text boxes, footnotes and endnotes,
 * form fields, and paragraphs with their list markers and style attributes. Text boxes are rebuilt
 * as a one-cell floating table and handed to WriteTable, so they reuse the table output path.
 * Paragraph output relies on fields shared across calls: WriteParagraphStart opens a wrapper
 * element for a run of KeepLines paragraphs and sets inStyleElement, and WriteParagraph and
 * WriteStyleAttribute check that flag to decide which style attributes to emit. WriteParagraph
 * resets bulletText, hasListItem and hasStyleAttribute for each paragraph, and writes the list
 * marker only if hasListItem is true after ComposeListMarker.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentXmlWriter
{
    private void WriteTextBox(TextBox textBox)
    {
        Table table = new Table((IDocument)textBox.Document);
        table.IsTextBox = true;
        table.ResetCells(1, 1);
        table.TableFormat.HorizontalAlignment = ConvertHorizontalAlignment(textBox.Format.HorizontalAlignment);
        table.TableFormat.Positioning.HorizRelationTo = ToHorizontalRelation(textBox.Format.HorizontalOrigin);
        table.TableFormat.Positioning.HorizPosition = textBox.Format.HorizontalPosition;
        table.TableFormat.Positioning.VertRelationTo = ToVerticalRelation(textBox.Format.VerticalOrigin);
        // ToVerticalRelation returns Paragraph for every origin except Margin and Page, so this
        // branch also covers unmapped origins. Example: VerticalPosition 30 with owner
        // BeforeSpacing 12 gives VertPosition 18. Without an owner paragraph the raw position is
        // used.
        if (textBox.OwnerParagraph != null && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph)
        {
            table.TableFormat.Positioning.VertPosition = textBox.Format.VerticalPosition - textBox.OwnerParagraph.Format.BeforeSpacing;
        }
        else
        {
            table.TableFormat.Positioning.VertPosition = textBox.Format.VerticalPosition;
        }

        TableRow row = table.Rows[0];
        TableCell cell = row.Cells[0];
        row.Height = textBox.Format.Height;
        // With a line, only the row borders are set and the cell borders stay as they are. With
        // NoLine, both row and cell borders are cleared so that no edge is drawn.
        if (!textBox.Format.NoLine)
        {
            row.RowFormat.Borders.LineWidth = textBox.Format.LineWidth;
            row.RowFormat.Borders.Color = textBox.Format.LineColor;
            row.RowFormat.Borders.BorderType = ConvertBorderStyle(textBox.Format.LineStyle);
        }
        else
        {
            row.RowFormat.Borders.BorderType = BorderStyle.Cleared;
            cell.CellFormat.Borders.BorderType = BorderStyle.Cleared;
        }

        cell.Width = textBox.Format.Width;
        cell.CellFormat.BackColor = textBox.Format.FillColor;
        cell.CellFormat.VerticalAlignment = ConvertVerticalAlignment(textBox.Format.VerticalAlignment);
        // The count is read once before the loop. Items are cloned and added to the cell, so the
        // text box's own body keeps its regions.
        int index = 0;
        int count = textBox.Body.Items.Count;
        while (index < count)
        {
            BodyRegion region = textBox.Body.Items[index];
            cell.Items.Add(region.Clone());
            index++;
        }

        WriteTable(table);
    }

    /// <summary>
    /// Column and Page map directly; any other origin becomes Margin.
    /// </summary>
    private HorizontalRelation ToHorizontalRelation(HorizontalOrigin origin)
    {
        switch (origin)
        {
        case HorizontalOrigin.Column:
            return HorizontalRelation.Column;
        case HorizontalOrigin.Page:
            return HorizontalRelation.Page;
        default:
            return HorizontalRelation.Margin;
        }
    }

    /// <summary>
    /// Margin and Page map directly; any other origin becomes Paragraph.
    /// </summary>
    private VerticalRelation ToVerticalRelation(VerticalOrigin origin)
    {
        switch (origin)
        {
        case VerticalOrigin.Margin:
            return VerticalRelation.Margin;
        case VerticalOrigin.Page:
            return VerticalRelation.Page;
        default:
            return VerticalRelation.Paragraph;
        }
    }

    /// <summary>
    /// Every name and literal here comes from BookmarkStart.b with key 4. FootnoteType.Footnote
    /// goes to the footnote map, and every other type goes to the endnote map. Each note is stored
    /// under the map's count before Add, and the written attributes read the count after Add.
    /// Example: with 2 entries, the note is stored under key 2 and written with number 3.
    /// </summary>
    private void WriteFootnote(Footnote footnote)
    {
        int key = 4;
        if (footnote.FootnoteType == FootnoteType.Footnote)
        {
            GetFootnoteMap().Add(GetFootnoteMap().Count, footnote);
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key) + footnoteNumber + BookmarkStart.b("", key) + GetFootnoteMap().Count);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key) + footnoteNumber + BookmarkStart.b("", key) + GetFootnoteMap().Count);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The raw text uses footnotes.Count. In the endnote branch it uses the endnote map
            // count instead.
            writer.WriteRaw(BookmarkStart.b("", key) + footnotes.Count.ToString() + BookmarkStart.b("", key));
            writer.WriteEndElement();
        }
        else
        {
            GetEndnoteMap().Add(GetEndnoteMap().Count, footnote);
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key) + GetEndnoteMap().Count);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key) + GetEndnoteMap().Count);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteRaw(BookmarkStart.b("", key) + GetEndnoteMap().Count.ToString() + BookmarkStart.b("", key));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The element is written only when both documentTitle and footnoteTextXml are set, and its
    /// text goes through WriteString rather than WriteRaw. Clearing both fields afterward makes a
    /// repeat call a no-op until both are assigned again.
    /// </summary>
    private void FlushPendingElement()
    {
        int key = 9;
        if (footnoteTextXml != null && documentTitle != null)
        {
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), documentTitle);
            writer.WriteAttributeString(BookmarkStart.b("", key), baseUrl);
            writer.WriteString(footnoteTextXml);
            writer.WriteEndElement();
            documentTitle = null;
            footnoteTextXml = null;
        }
    }

    /// <summary>
    /// Only text input, check box and drop-down fields produce output, and any other type writes
    /// nothing. Each kind first writes a closed element carrying the field name, then the control
    /// element. Names come from BookmarkStart.b with key 3.
    /// </summary>
    private void WriteFormField(FormField formField)
    {
        int key = 3;
        FieldType type = formField.Type;
        if (type == FieldType.FieldFormTextInput)
        {
            TextFormField textFormField = formField as TextFormField;
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), textFormField.Name);
            writer.WriteEndElement();
            // With IsTextInputFormFieldAsText set, only the field text is written, as element
            // content. Otherwise an element with the field name and text as attributes is written.
            if (formField.Document.HtmlExportOptions.IsTextInputFormFieldAsText)
            {
                writer.WriteElementString(BookmarkStart.b("", key), textFormField.Text);
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", key));
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                writer.WriteAttributeString(BookmarkStart.b("", key), textFormField.Name);
                writer.WriteAttributeString(BookmarkStart.b("", key), textFormField.Text);
                writer.WriteEndElement();
            }
        }
        else if (type == FieldType.FieldFormCheckBox)
        {
            CheckBoxFormField checkBoxFormField = formField as CheckBoxFormField;
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), checkBoxFormField.Name);
            writer.WriteEndElement();
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), checkBoxFormField.Name);
            // The extra attribute is added only for a checked box, so an unchecked box carries
            // just its two attributes.
            if (checkBoxFormField.Checked)
            {
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            }

            writer.WriteEndElement();
        }
        else if (type == FieldType.FieldFormDropDown)
        {
            DropDownFormField dropDownFormField = formField as DropDownFormField;
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), dropDownFormField.Name);
            writer.WriteEndElement();
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), dropDownFormField.Name);
            foreach (DropDownItem dropDownItem in dropDownFormField.DropDownItems)
            {
                writer.WriteStartElement(BookmarkStart.b("", key));
                // Matching is plain string equality against DropDownValue, so every item whose
                // text equals the value gets the extra attribute.
                if (dropDownFormField.DropDownValue == dropDownItem.Text)
                {
                    writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                }

                writer.WriteString(dropDownItem.Text);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }

    private void WriteParagraph(Paragraph paragraph)
    {
        int key = 18;
        // ApplyBase changes the paragraph's own Format, so the table style formatting applies to
        // everything built from it below.
        if (paragraph.IsInCell && paragraph.Format.TableStyleParagraphFormat != null)
        {
            paragraph.Format.ApplyBase(paragraph.Format.TableStyleParagraphFormat);
        }

        ListFormat listFormat = ResolveListFormat(paragraph);
        // CloseListLevel runs before the per-paragraph fields are reset, so it sees the previous
        // paragraph's state.
        CloseListLevel(GetListLevel(listFormat));
        bulletText = string.Empty;
        hasListItem = false;
        hasStyleAttribute = false;
        string style = string.Empty;
        defaultLevel = GetListLevel(listFormat);
        // For list paragraphs, ComposeListMarker opens the element and returns the style. For
        // other paragraphs the element is opened here and its attributes are written at once.
        if (listFormat.ListType != ListType.NoList)
        {
            style = ComposeListMarker(listFormat, paragraph, style);
        }
        else
        {
            if (paragraph.HasTextBox)
            {
                writer.WriteStartElement(BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", key));
            }

            // Inside a KeepLines wrapper, the style is derived only from the style name through
            // RemoveMappedTokens. Outside it, the style is built from the paragraph format without
            // list data.
            if (inStyleElement)
            {
                if (!hasStyleAttribute)
                {
                    WriteHeadingBookmark(paragraph);
                }

                style = RemoveMappedTokens(paragraph.StyleName, style);
            }
            else
            {
                style = BuildListParagraphStyle(paragraph, paragraph.Format, false, null);
            }

            WriteStyleAttribute(paragraph, style);
        }

        // Non-list paragraphs return with their element still open.
        if (listFormat.ListType == ListType.NoList)
        {
            return;
        }

        WriteStyleAttribute(paragraph, style);
        // hasListItem is set during ComposeListMarker. When it stays false, for example for an
        // empty paragraph, no marker element or list indent is written.
        if (!hasListItem)
        {
            return;
        }

        defaultLevel = -1;
        // Bulleted markers carry the list level's run properties as an attribute, and numbered
        // markers are written without one. bulletText goes out through WriteRaw, unescaped.
        if (listFormat.ListType != ListType.Bulleted)
        {
            writer.WriteStartElement(BookmarkStart.b("", key));
        }
        else
        {
            string runProperties = BuildRunProperties(listFormat.CurrentListLevel.CharacterFormat);
            writer.WriteStartElement(BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), runProperties);
        }

        writer.WriteRaw(bulletText);
        writer.WriteEndElement();
        WriteListIndent(listFormat);
    }

    /// <summary>
    /// The first KeepLines paragraph opens a wrapper with the style hierarchy and style attributes,
    /// and later KeepLines paragraphs add nothing. The first paragraph without KeepLines closes the
    /// wrapper, so consecutive KeepLines paragraphs share one element.
    /// </summary>
    private void WriteParagraphStart(Paragraph paragraph)
    {
        int key = 10;
        if (paragraph.Format.KeepLines)
        {
            if (!inStyleElement)
            {
                writer.WriteStartElement(BookmarkStart.b("", key));
                string style = BuildListParagraphStyle(paragraph, paragraph.Format, false, null);
                Style paragraphStyle = paragraph.Document.Styles.FindByName(paragraph.StyleName);
                string text = GetStyleHierarchy(paragraphStyle, paragraph.Document);
                writer.WriteAttributeString(BookmarkStart.b("", key), text);
                // The heading bookmark is written only for a paragraph with a non-empty style
                // name.
                if (!string.IsNullOrEmpty(paragraph.StyleName))
                {
                    WriteHeadingBookmark(paragraph);
                }

                if (!string.IsNullOrEmpty(style))
                {
                    style = RemoveMappedTokens(paragraph.StyleName, style);
                }

                writer.WriteAttributeString(BookmarkStart.b("", key), style);
                inStyleElement = true;
                hasStyleAttribute = true;
            }
        }
        else if (inStyleElement)
        {
            writer.WriteEndElement();
            inStyleElement = false;
        }
    }

    /// <summary>
    /// The named-style attribute is skipped for an empty style name, for the fixed name from
    /// BookmarkStart.b, and inside a KeepLines wrapper. The style string is written only if it is
    /// non-empty after token removal.
    /// </summary>
    private void WriteStyleAttribute(Paragraph paragraph, string style)
    {
        int key = 5;
        if (paragraph.StyleName != null && paragraph.StyleName.Length > 0 && paragraph.StyleName != BookmarkStart.b("", key) && !inStyleElement)
        {
            Style paragraphStyle = paragraph.Document.Styles.FindByName(paragraph.StyleName);
            string text = NormalizeName(paragraphStyle.Name);
            writer.WriteAttributeString(BookmarkStart.b("", key), text);
            WriteHeadingBookmark(paragraph);
            style = RemoveMappedTokens(paragraph.StyleName, style);
        }

        if (style.Length > 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), style);
        }
    }

    /// <summary>
    /// The incoming style argument is always overwritten. For empty paragraph text, defaultLevel
    /// becomes -1 and no bullet text is resolved. For other text, bullet levels use number 0 and
    /// the other levels get theirs from GetListNumber.
    /// </summary>
    private string ComposeListMarker(ListFormat listFormat, Paragraph paragraph, string style)
    {
        int key = 12;
        string listStyle = null;
        if (string.IsNullOrEmpty(paragraph.Text))
        {
            defaultLevel = -1;
        }
        else
        {
            int number = 0;
            if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet)
            {
                number = GetListNumber(listFormat);
            }

            ResolveBulletText(listFormat, number, paragraph);
        }

        // The element name depends on whether a list item was resolved or the paragraph text is
        // empty.
        if (hasListItem || string.IsNullOrEmpty(paragraph.Text))
        {
            writer.WriteStartElement(BookmarkStart.b("", key));
        }
        else
        {
            writer.WriteStartElement(BookmarkStart.b("", key));
        }

        // The break character's run properties are appended to the style. The list level's run
        // properties then go through ReplaceTokens whenever a current level exists.
        style = BuildListParagraphStyle(paragraph, paragraph.Format, true, listFormat);
        if (paragraph.BreakCharacterFormat != null)
        {
            style += BuildRunProperties(paragraph.BreakCharacterFormat);
        }

        if (listFormat != null && listFormat.CurrentListLevel != null)
        {
            listStyle = BuildRunProperties(listFormat.CurrentListLevel.CharacterFormat);
        }

        if (listStyle != null)
        {
            style = ReplaceTokens(listStyle, style);
        }

        return style;
    }

    /// <summary>
    /// Builds the same style string as ComposeListMarker without writing anything or touching
    /// bullet state. It uses BuildParagraphStyle with the includeListNumber field, and the incoming
    /// style argument is discarded.
    /// </summary>
    private string ComposeListNumbering(ListFormat listFormat, Paragraph paragraph, string style)
    {
        string listStyle = null;
        style = BuildParagraphStyle(paragraph, paragraph.Format, true, includeListNumber, listFormat);
        if (paragraph.BreakCharacterFormat != null)
        {
            style += BuildRunProperties(paragraph.BreakCharacterFormat);
        }

        if (listFormat != null && listFormat.CurrentListLevel != null)
        {
            listStyle = BuildRunProperties(listFormat.CurrentListLevel.CharacterFormat);
        }

        if (listStyle != null)
        {
            style = ReplaceTokens(listStyle, style);
        }

        return style;
    }
}
