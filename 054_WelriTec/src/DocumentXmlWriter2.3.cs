/*
 * Writes single document elements (breaks, text boxes, footnotes and endnotes, form fields, and
 * the opening of paragraphs with their list and style attributes) as markup through the shared
 * xmlWriter. A text box is rebuilt as a positioned one-cell table carrying its geometry, borders,
 * fill and cloned content, and is then passed to WriteTable. Footnotes and endnotes are stored in
 * the Footnotes and Endnotes dictionaries, and each one's running count also numbers the reference
 * it writes. The paragraph writers share state fields such as isBodyOpen, isListOpen, bulletText,
 * hasCustomLabel and currentListId. WriteParagraphStyle opens a wrapper for keep-lines paragraphs,
 * which the following paragraph writers see through isBodyOpen.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;

partial class DocumentXmlWriter2
{
    #region Methods
    /// <summary>
    ///  write properties for break and line break </summary>
    private void WriteBreak(ParagraphBase pg)
    {
        // The cast assumes pg is a Break; break types other than line and page breaks fall through
        // the switch and write nothing.
        switch (((Break)pg).BreakType)
        {
            case BreakType.LineBreak:
                xmlWriter.WriteRaw(ClipboardData.b("", 3));
                break;
            case BreakType.PageBreak:
                xmlWriter.WriteRaw(ClipboardData.b("", 3));
                break;
        }
    }
    private void WriteTextBox(TextBox textbox)
    {
        // The temporary table is flagged IsTextBox and reset to exactly one row with one cell,
        // which stands in for the box's frame.
        Table table = new Table(textbox.Document);
        table.IsTextBox=true;
        table.ResetCells(1,1);
        TableRow row = null;
        TableCell cell = null;
        table.TableFormat.HorizontalAlignment = ToRowAlignment(textbox.Format.HorizontalAlignment);
        table.TableFormat.Positioning.HorizRelationTo = ToHorizontalRelation(textbox.Format.HorizontalOrigin);
        table.TableFormat.Positioning.HorizPosition = textbox.Format.HorizontalPosition;
        table.TableFormat.Positioning.VertRelationTo = ToVerticalRelation(textbox.Format.VerticalOrigin);
        // Paragraph-relative positions subtract the owner paragraph's before-spacing, e.g. a
        // vertical position of 30 with before-spacing 12 gives 18; other relations, or a box with
        // no owner paragraph, keep the position unchanged.
        if (textbox.OwnerParagraph != null && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph)
        {
            table.TableFormat.Positioning.VertPosition = textbox.Format.VerticalPosition - textbox.OwnerParagraph.Format.BeforeSpacing;
        }
        else
        {
            table.TableFormat.Positioning.VertPosition = textbox.Format.VerticalPosition;
        }

        // Both branches fetch the single row and cell; a box with a line puts its width, colour
        // and style on the row borders, while a box with no line clears both the row and the cell
        // borders.
        if (!textbox.Format.NoLine)
        {
            row = table.Rows[0];
            cell = row.Cells[0];                
            row.RowFormat.Borders.LineWidth = textbox.Format.LineWidth;
            row.RowFormat.Borders.Color = textbox.Format.LineColor;
            row.RowFormat.Borders.BorderType = ToBorderStyle(textbox.Format.LineStyle);
        }
        else
        {
            row = table.Rows[0];
            cell = row.Cells[0];
            row.RowFormat.Borders.BorderType = BorderStyle.Cleared;                
            cell.CellFormat.Borders.BorderType = BorderStyle.Cleared;
        }
        // Size, fill and vertical alignment are applied after the border choice, so they hold in
        // both branches.
        cell.Width = textbox.Format.Width;
        row.Height = textbox.Format.Height;
        cell.CellFormat.BackColor = textbox.Format.FillColor;
        cell.CellFormat.VerticalAlignment = ToVerticalAlignment(textbox.Format.VerticalAlignment);

        // The cell receives each body item's Clone() rather than the item itself, and the items
        // keep their original order.
        for (int i = 0, len = textbox.Body.Items.Count; i < len; i++)
        {
            BodyRegion br = textbox.Body.Items[i];
            cell.Items.Add(br.Clone());
        }
        // The text box is emitted through the ordinary table writer, so it appears in the output
        // as table markup.
        WriteTable(table);
    }
    /// <summary>
    /// Column and Page map directly; any other origin falls back to Margin.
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
    /// Margin and Page map directly; any other origin falls back to Paragraph, which makes
    /// WriteTextBox subtract the owner paragraph's before-spacing.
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
    private void WriteFootnote(Footnote footnote)
    {
        // Any note whose type is not Footnote is handled as an endnote.
        if (footnote.FootnoteType == FootnoteType.Footnote)
        {
            // The key is the count before Add, so keys run 0, 1, 2 while the number written after
            // Add is one higher: the first footnote is stored under 0 and written as 1, with
            // noteIndex placed in both identifying attributes.
            Footnotes.Add(Footnotes.Count, footnote);
            xmlWriter.WriteStartElement(ClipboardData.b("", 4));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4) + noteIndex + ClipboardData.b("", 4) + Footnotes.Count);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4) + noteIndex + ClipboardData.b("", 4) + Footnotes.Count);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4));
            xmlWriter.WriteRaw(ClipboardData.b("", 4) + Footnotes.Count + ClipboardData.b("", 4));
            xmlWriter.WriteEndElement();
        }
        else
        {
            // Endnotes keep their own counter and, unlike footnotes, omit noteIndex from their
            // attributes.
            Endnotes.Add(Endnotes.Count, footnote);
            xmlWriter.WriteStartElement(ClipboardData.b("", 4));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4) + Endnotes.Count);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4) + Endnotes.Count);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4));
            xmlWriter.WriteRaw(ClipboardData.b("", 4) + Endnotes.Count + ClipboardData.b("", 4));
            xmlWriter.WriteEndElement();
        }
    }
    private void FlushPendingElement()
    {
        // Output happens only when both headingText and noteLabel are set; with either one null
        // nothing is written and both values are kept. Afterwards both are nulled so the entry is
        // written once, while footerText is left as it was.
        if (headingText != null && noteLabel != null)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 8));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 8), noteLabel);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 8), footerText);
            xmlWriter.WriteString(headingText);
            xmlWriter.WriteEndElement();
            noteLabel = null;
            headingText = null;
        }
    }
    private void WriteFormField(FormField field)
    {
        CheckBoxFormField checkBoxField = null;
        DropDownFormField ddField = null;
        TextFormField textField = null;
        // Each handled field type first writes a hidden element carrying the field name and then
        // its control; any other field type writes nothing.
        if (field.Type == FieldType.FieldFormDropDown)
        {
           ddField = field as DropDownFormField;
            xmlWriter.WriteStartElement("hidden");
            xmlWriter.WriteAttributeString("name", ddField.Name);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("select");
            xmlWriter.WriteAttributeString("name", "Dropdown");
            xmlWriter.WriteAttributeString("id", ddField.Name);
            foreach (DropDownItem dropDownItem in ddField.DropDownItems)
            {
                xmlWriter.WriteStartElement("option");
                // Matching is exact string equality against DropDownValue, so several options with
                // the same text would all be marked.
                if (ddField.DropDownValue == dropDownItem.Text)
                    xmlWriter.WriteAttributeString("value", "selected");
                xmlWriter.WriteString(dropDownItem.Text);
                xmlWriter.WriteEndElement();
                
            }
            xmlWriter.WriteEndElement();
        }
        else if (field.Type == FieldType.FieldFormTextInput)
        {
            textField = field as TextFormField;
            xmlWriter.WriteStartElement("hidden");
            xmlWriter.WriteAttributeString("name", textField.Name);
            xmlWriter.WriteEndElement();
            // The export option chooses between plain text in a span and an editable text input
            // holding the same value.
            if (field.Document.HtmlExportOptions.IsTextInputFormFieldAsText)
            { 
                xmlWriter.WriteElementString("span", textField.Text);
            }
            else
            { 
                xmlWriter.WriteStartElement("input");
                xmlWriter.WriteAttributeString("type", "text");
                xmlWriter.WriteAttributeString("name", textField.Name);
                xmlWriter.WriteAttributeString("value", textField.Text);
                xmlWriter.WriteEndElement();
            }
        }
        else if (field.Type == FieldType.FieldFormCheckBox)
        {
            checkBoxField = field as CheckBoxFormField;
            xmlWriter.WriteStartElement("hidden");
            xmlWriter.WriteAttributeString("name", checkBoxField.Name);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("input");
            xmlWriter.WriteAttributeString("type", "checkbox");
            xmlWriter.WriteAttributeString("name", checkBoxField.Name);
            // The extra attribute is written only for a checked box, so an unchecked box carries
            // just its type and name.
            if (checkBoxField.Checked)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", 4), ClipboardData.b("", 4));
            }
            xmlWriter.WriteEndElement();
        }
    }
    private void WriteParagraph2(Paragraph pg)
    {
        // A paragraph in a cell takes the table style's paragraph format as its base before its
        // list format is resolved.
        if (pg.IsInCell && pg.Format.TableStyleParagraphFormat != null)
        {
            pg.Format.ApplyBase(pg.Format.TableStyleParagraphFormat);
        }
        ListFormat listFormat = GetEffectiveListFormat(pg);
        // Runs with this paragraph's list level number before the per-paragraph list state is
        // reset just below.
        EndElementIfOpen(GetListLevelNumber(listFormat));
        bulletText = string.Empty;
        hasCustomLabel = false;
        isListOpen = false;
        string tempParentListStyle = string.Empty;
        currentListId = GetListLevelNumber(listFormat);
        // A paragraph with no list opens its element, works out its style string, writes the
        // attributes and returns without any label.
        if (listFormat.ListType == ListType.NoList)
        {
            if (pg.HasTextBox)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 13));
            }
            else
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 13));
            }
            // Inside the keep-lines wrapper (isBodyOpen) the paragraph format is not rendered
            // again; only the style token is stripped from the still-empty string.
            if (isBodyOpen)
            {
                if (!isListOpen)
                {
                    WriteHeadingEntry(pg);
                }
                tempParentListStyle = RemoveStyleToken(pg.StyleName, tempParentListStyle);
            }
            else
            {
                tempParentListStyle = WriteListParagraphFormat(pg, pg.Format, false, null);
            }
            WriteStyleAttribute(pg, tempParentListStyle);
            return;
        }
        // For list paragraphs BuildListPrefix yields the style string and updates bulletText and
        // hasCustomLabel; when it sets no custom label, nothing follows the attributes.
        tempParentListStyle = BuildListPrefix(listFormat, pg, tempParentListStyle);
        WriteStyleAttribute(pg, tempParentListStyle);
        if (!hasCustomLabel)
            return;
        // currentListId drops to -1 once a custom label is written.
        currentListId = -1;
        // A bulleted label gets CSS built from the list level's character format as an attribute;
        // a numbered label is written without it.
        if (listFormat.ListType == ListType.Bulleted)
        {
            string classStyle = ToCssStyle(listFormat.CurrentListLevel.CharacterFormat);
            xmlWriter.WriteStartElement(ClipboardData.b("", 13));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 13), classStyle);
        }
        else
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 13));
        }
        // bulletText goes out through WriteRaw, so it is not escaped and must already be valid
        // markup.
        xmlWriter.WriteRaw(bulletText);
        xmlWriter.WriteEndElement();
        WriteIndentation(listFormat);
    }
    private void WriteStyleAttribute(Paragraph pg, string result)
    {
        string tempStyleName;
        // The style name attribute is written only for a non-empty name that differs from one
        // fixed name and only outside the keep-lines wrapper. The style's token is then removed
        // from result so that it does not appear twice.
        if (pg.StyleName != null && pg.StyleName.Length > 0 && pg.StyleName != ClipboardData.b("", 12) && !isBodyOpen)
        {
            Style style = pg.Document.Styles.FindByName(pg.StyleName);
            tempStyleName = NormalizeStyleName(style.Name);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 12), tempStyleName);
            WriteHeadingEntry(pg);
            result = RemoveStyleToken(pg.StyleName, result);
        }
        // The leftover style string is written only when it is non-empty.
        if (result.Length > 0)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 12), result);
        }
    }
    private void WriteParagraphStyle(Paragraph pg)
    {
        // A KeepLines paragraph outside a wrapper opens one and sets both isBodyOpen and
        // isListOpen. The first later paragraph without KeepLines closes it, so three keep-lines
        // paragraphs followed by a normal one share a single wrapper that closes at the fourth.
        if (pg.Format.KeepLines && !isBodyOpen)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 14));
            string result = WriteListParagraphFormat(pg, pg.Format, false, null);
            Style style = pg.Document.Styles.FindByName(pg.StyleName);
            string styleChain = BuildStyleChainString(style, pg.Document);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 14), styleChain);
            if (!string.IsNullOrEmpty(pg.StyleName))
            {
                WriteHeadingEntry(pg);
            }
            if (!string.IsNullOrEmpty(result))
            {
                result = RemoveStyleToken(pg.StyleName, result);
            }
            // This attribute is written even when result is empty, unlike in WriteStyleAttribute.
            xmlWriter.WriteAttributeString(ClipboardData.b("", 14), result);
            isBodyOpen = true;
            isListOpen = true;
        }
        if (!pg.Format.KeepLines && isBodyOpen)
        {
            xmlWriter.WriteEndElement();
            isBodyOpen = false;
        }
    }
    #endregion
}
