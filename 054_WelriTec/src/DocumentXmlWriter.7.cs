/*
 * Renders paragraph-level items (breaks, text boxes, footnotes and endnotes, form fields, list and
 * keep-lines paragraphs) as markup through the shared xmlWriter. A text box is not written
 * directly: it is rebuilt as a one-cell positioned table and handed to WriteTable. List paragraphs
 * go through WriteListParagraph, which calls WriteListNumbering to open the element and then
 * WriteStyleAttribute to fill its attributes, so these calls must happen in that order while the
 * start tag is still open. The fields inStyleElement, isWritingBody, listLevelIndex, bulletText
 * and bulletSymbolUsed carry state between these methods and across paragraphs.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    private void WriteBreak(ParagraphBase item)
    {
        // The item must be a Break; a line break becomes a raw br tag, a page break becomes a
        // non-breaking space, and any other break type writes nothing.
        Break breakItem = item as Break;
        if (breakItem.BreakType == BreakType.LineBreak)
            xmlWriter.WriteRaw("<br/>");
        else if (breakItem.BreakType == BreakType.PageBreak)
            xmlWriter.WriteRaw("&nbsp;");
    }

    /// <summary>
    /// This method writes a text box contents to the output file.
    /// </summary>
    private void WriteTextBox(WelriTec.Fields.TextBox textBox)
    {
        WelriTec.Table table;
        TableRow row;
        TableCell cell;
        BodyRegion bodyItem;

        // The text box becomes a 1x1 table so that position, size, fill and borders can reuse the
        // table writer's output.
        table = new ShapeContainer(textBox);
        table.ResetCells(1, 1);
        table.TableFormat.HorizontalAlignment = this.ConvertHorizontalAlignment(textBox.Format.HorizontalAlignment);
        table.TableFormat.Positioning.HorizRelationTo = this.ToHorizontalRelation(textBox.Format.HorizontalOrigin);
        table.TableFormat.Positioning.HorizPositionEx = textBox.Format.HorizontalPosition;
        table.TableFormat.Positioning.VertRelationTo = this.ToVerticalRelation(textBox.Format.VerticalOrigin);

        // When placed relative to the paragraph, the owner's before-spacing is taken off, e.g. a
        // vertical position of 20 with 6 points before-spacing gives 14; without an owner
        // paragraph the position is used unchanged.
        if (textBox.OwnerParagraph != null &&
            table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph)
        {
            table.TableFormat.Positioning.VertPositionEx = textBox.Format.VerticalPosition - textBox.OwnerParagraph.Format.BeforeSpacing;
        }
        else
        {
            table.TableFormat.Positioning.VertPositionEx = textBox.Format.VerticalPosition;
        }

        row = table.Rows[0];
        cell = row.Cells[0];

        cell.Width = textBox.Format.Width;
        row.Height = textBox.Format.Height;

        cell.CellFormat.BackColor = textBox.Format.FillColor;
        cell.CellFormat.VerticalAlignment = this.ConvertVerticalAlignment(textBox.Format.VerticalAlignment);

        // Each body item is cloned so the table cell gets its own copies and the text box body
        // keeps its originals.
        for (int index = 0, count = textBox.Body.Items.Count; index < count; ++index)
        {
            bodyItem = textBox.Body.Items[index];
            cell.Items.Add(bodyItem.Clone());
        }

        // With no outline, borders are cleared on both the row and the cell so neither level draws
        // a line.
        if (textBox.Format.NoLine)
        {
            row.RowFormat.Borders.BorderType = WelriTec.Documents.BorderStyle.Cleared;
            cell.CellFormat.Borders.BorderType = WelriTec.Documents.BorderStyle.Cleared;
        }
        else
        {
            cell.CellFormat.Borders.LineWidth = textBox.Format.LineWidth;
            cell.CellFormat.Borders.Color = textBox.Format.LineColor;
            cell.CellFormat.Borders.BorderType = this.ConvertBorderStyle(textBox.Format.LineStyle);
        }

        this.WriteTable(table);
    }

    /// <summary>
    /// Page and Column map directly; every other origin falls back to Margin.
    /// </summary>
    private HorizontalRelation ToHorizontalRelation(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Page:
                return HorizontalRelation.Page;
            case HorizontalOrigin.Column:
                return HorizontalRelation.Column;
            default:
                return HorizontalRelation.Margin;
        }
    }

    /// <summary>
    /// Margin and Page map directly; any other origin becomes Paragraph, which is the case where
    /// WriteTextBox subtracts the owner paragraph's before-spacing.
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
    /// Writes a footnote value.
    /// </summary>
    private void WriteFootnote(WelriTec.Fields.Footnote footnote)
    {
        // The note is keyed by the count before adding (0, 1, 2, ...), while the ids and visible
        // number use the count after adding, so they are 1-based; e.g. with footnoteCounter 2 the
        // first footnote gets "s2fn1" and shows 1.
        if (footnote.FootnoteType == FootnoteType.Footnote)
        {
            Footnotes().Add(Footnotes().Count, footnote);
            xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 3));
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 3), "s" + footnoteCounter + "fn" + Footnotes().Count);
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 3), "s" + footnoteCounter + "fn" + Footnotes().Count);
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 3), BookmarkStart.b(string.Empty, 3));
            xmlWriter.WriteRaw(BookmarkStart.b(string.Empty, 3) + Footnotes().Count + BookmarkStart.b(string.Empty, 3));
            xmlWriter.WriteEndElement();
        }
        else
        {
            // Endnotes follow the same scheme in their own collection, so footnote and endnote
            // numbering run independently.
            Endnotes().Add(Endnotes().Count, footnote);
            xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 3));
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 3), BookmarkStart.b(string.Empty, 3) + Endnotes().Count);
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 3), BookmarkStart.b(string.Empty, 3) + Endnotes().Count);
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 3), BookmarkStart.b(string.Empty, 3));
            xmlWriter.WriteRaw(BookmarkStart.b(string.Empty, 3) + Endnotes().Count + BookmarkStart.b(string.Empty, 3));
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes only when both headingPrefix and imageNamePrefix are set, then clears both so the
    /// pending element is emitted at most once.
    /// </summary>
    private void WritePendingElement()
    {
        if (headingPrefix == null || imageNamePrefix == null)
            return;

        xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 14));
        xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 14), headingPrefix);
        xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 14), cssLinkName);
        xmlWriter.WriteString(imageNamePrefix);
        xmlWriter.WriteEndElement();

        headingPrefix = null;
        imageNamePrefix = null;
    }

    /// <summary>
    /// Writes a form field.
    /// </summary>
    private void WriteFormField(WelriTec.Fields.FormField formField)
    {
        // Each case first writes an element carrying the field name, then the control itself;
        // field types not listed here produce no output.
        switch (formField.Type)
        {
            case FieldType.FieldFormCheckBox:
                {
                    WelriTec.Fields.CheckBoxFormField checkBox = formField as WelriTec.Fields.CheckBoxFormField;

                    xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), checkBox.Name);
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), checkBox.Name);
                    // The checked attribute is only written for a checked box; an unchecked box
                    // simply omits it.
                    if (checkBox.Checked)
                        xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteEndElement();
                }
                break;

            case FieldType.FieldFormTextInput:
                {
                    WelriTec.Fields.TextFormField textField = formField as WelriTec.Fields.TextFormField;

                    xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), textField.Name);
                    xmlWriter.WriteEndElement();

                    // When text input fields are exported as text, no input element is written and
                    // formFieldWritten is left unchanged.
                    if (!formField.Document.HtmlExportOptions.IsTextInputFormFieldAsText)
                    {
                        xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                        xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), GetCharacterFormatText(textField.TextRange.CharacterFormat));
                        xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16));
                        xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), textField.Name);

                        // With fewer than three range items the field's Text is the value;
                        // otherwise DefaultText is used unless it is empty and the text range has
                        // text, in which case the range text is used.
                        if (textField.Range.Count < 3)
                        {
                            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), textField.Text);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(textField.DefaultText) && !String.IsNullOrEmpty(textField.TextRange.Text))
                                xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), textField.TextRange.Text);
                            else
                                xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), textField.DefaultText);
                        }

                        xmlWriter.WriteEndElement();
                        formFieldWritten = true;
                    }
                    else if (textField.Range.Count < 3)
                    {
                        xmlWriter.WriteElementString(BookmarkStart.b(string.Empty, 16), textField.Text);
                    }
                }
                break;

            case FieldType.FieldFormDropDown:
                {
                    WelriTec.Fields.DropDownFormField dropDown = formField as WelriTec.Fields.DropDownFormField;

                    xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), dropDown.Name);
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16));
                    xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), dropDown.Name);

                    // An item is marked selected when its text equals DropDownValue exactly, so
                    // duplicate texts are all marked and a value matching no item marks none.
                    foreach (DropDownItem item in dropDown.DropDownItems)
                    {
                        xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 16));
                        if (dropDown.DropDownValue == item.Text)
                            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16));

                        xmlWriter.WriteString(item.Text);
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                }
                break;
        }
    }

    private void WriteListParagraph(Paragraph paragraph)
    {
        // Per-paragraph bullet state is reset before anything is written so that values from the
        // previous list paragraph cannot leak into this one.
        ListFormat listFormat = GetListFormat(paragraph);
        ApplyListLevel(GetListLevel(listFormat));
        bulletText = string.Empty;
        bulletSymbolUsed = false;
        isWritingBody = false;

        string styleText = string.Empty;
        listLevelIndex = GetListLevel(listFormat);

        // Paragraphs without a list, or whose list format lacks key 1, get a plain element and
        // return with that element still open.
        if (listFormat.ListType == ListType.NoList || !listFormat.HasKey(1))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 17));

            // Because isWritingBody was cleared above, the second branch runs whenever
            // inStyleElement is set.
            if (!inStyleElement)
                styleText = BuildParagraphSpacingMarkup(paragraph, paragraph.Format, false, null);
            else if (!isWritingBody)
                WriteParagraphFormat(paragraph);

            if (paragraph.ParaStyle != null && !inStyleElement)
                styleText = ReplaceKeyedValues(paragraph.ParaStyle.Name, styleText);

            WriteStyleAttribute(paragraph, styleText);
            return;
        }

        // WriteListNumbering opens the element and returns its spacing markup; attributes have to
        // follow immediately while the start tag is open.
        styleText = WriteListNumbering(listFormat, paragraph, styleText);
        WriteStyleAttribute(paragraph, styleText);

        // Only when a bullet or number was captured is a separate marker element written.
        if (!bulletSymbolUsed)
            return;

        // listLevelIndex is cleared before the marker element so that its markup is not treated as
        // list content.
        listLevelIndex = -1;
        // Marker formatting combines the paragraph's break character format with the list level's
        // character format, and the attribute is omitted when both are empty.
        string characterText = GetCharacterFormatText(paragraph.BreakCharacterFormat);
        characterText += GetCharacterFormatText(listFormat.CurrentListLevel.CharacterFormat);
        xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 17));
        if (characterText.Length > 0)
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 17), characterText);

        xmlWriter.WriteRaw(bulletText);
        xmlWriter.WriteEndElement();
        WriteIndentElement(listFormat);
    }

    private void WriteParagraphStyle(Paragraph paragraph)
    {
        string styleText = string.Empty;

        // Consecutive keep-lines paragraphs share one wrapper element: the first opens it and sets
        // inStyleElement, later ones return early, and the first paragraph without keep-lines
        // closes it.
        if (paragraph.Format.KeepLines)
        {
            if (inStyleElement)
                return;

            xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 17));
            styleText = BuildParagraphSpacingMarkup(paragraph, paragraph.Format, false, null);
            Style style = paragraph.Document.Styles.FindByName(paragraph.StyleName);
            string styleDefinition = BuildStyleText(style, paragraph.Document);
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 17), styleDefinition);

            if (!string.IsNullOrEmpty(paragraph.StyleName))
                WriteParagraphFormat(paragraph);

            if (!string.IsNullOrEmpty(styleText))
                styleText = ReplaceKeyedValues(paragraph.StyleName, styleText);

            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 17), styleText);
            // isWritingBody marks that paragraph formatting has already gone into this wrapper.
            inStyleElement = true;
            isWritingBody = true;
        }
        else if (inStyleElement)
        {
            xmlWriter.WriteEndElement();
            inStyleElement = false;
        }
    }

    private void WriteStyleAttribute(Paragraph paragraph, string styleText)
    {
        // The class attribute and paragraph format are written only outside a keep-lines wrapper,
        // since the wrapper already carries the style definition.
        if (!string.IsNullOrEmpty(paragraph.StyleName) && !inStyleElement)
        {
            Style style = paragraph.Document.Styles.FindByName(paragraph.StyleName);
            string className = GetStyleClassName(style.Name);
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 2), className);
            WriteParagraphFormat(paragraph);

            if (paragraph.ParaStyle != null)
                styleText = ReplaceKeyedValues(paragraph.StyleName, styleText);
        }

        // Empty style text writes no attribute, so elements without spacing markup stay bare.
        if (styleText.Length > 0)
            xmlWriter.WriteAttributeString(BookmarkStart.b(string.Empty, 2), styleText);
    }

    private string WriteListNumbering(ListFormat listFormat, Paragraph paragraph, string styleText)
    {
        int number = 0;

        // Paragraphs with empty text get no number or bullet; CaptureBulletText is not called and
        // listLevelIndex is cleared.
        if (string.IsNullOrEmpty(paragraph.Text))
        {
            listLevelIndex = -1;
        }
        else
        {
            // Bullet levels keep number at 0; only numbered patterns ask GetListNumber for the
            // current count.
            if (listFormat.CurrentListLevel.PatternType != ListPatternType.Bullet)
                number = GetListNumber(listFormat);

            CaptureBulletText(listFormat, number, paragraph);
        }

        xmlWriter.WriteStartElement(BookmarkStart.b(string.Empty, 17));

        // The incoming styleText is discarded and replaced by spacing markup built with the list
        // flag set and the list format.
        styleText = BuildParagraphSpacingMarkup(paragraph, paragraph.Format, true, listFormat);

        return styleText;
    }
}
