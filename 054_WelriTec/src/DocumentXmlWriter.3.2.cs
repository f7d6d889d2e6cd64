/*
 * Writes breaks, text boxes, footnotes and endnotes, form fields and paragraphs as markup through
 * the shared XmlTextWriter. Text boxes are rebuilt as a positioned one-cell table and sent through
 * WriteTable, so they share the table output path. Paragraph output depends on flags kept across
 * calls. inStyleBlock is opened by WriteParagraphProperties and read by WriteParagraph2 and
 * WriteParagraphStyleAttribute. hasCustomBullet and bulletText are reset for each paragraph in
 * WriteParagraph2 and then read after its list branch has run. Footnotes and endnotes are numbered
 * from the count of their own collection after each addition.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class DocumentXmlWriter
{
    #region Methods
    /// <summary>
    /// Writes raw markup for line breaks and page breaks, and nothing for any other break type.
    /// Because the cast uses as and is then dereferenced, the item must be a Break, or reading
    /// BreakType throws.
    /// </summary>
    void WriteBreak(ParagraphBase item)
    {
        Break lineBreak = item as Break;
        if (lineBreak.BreakType == BreakType.LineBreak)
        {
            this.writer.WriteRaw(BookmarkStart.b("&lgs;\0Å.;%«Ý76Ð¯aÔ^/ìÅ", 4));
        }
        else if (lineBreak.BreakType == BreakType.PageBreak)
        {
            this.writer.WriteRaw(BookmarkStart.b("&lgs;\0Å.;%«Ý76Ð¯aÔ^/ìÅ", 4));
        }
    }

    /// <summary>
    /// Copies the text box's position, size, fill, border and contents onto a one-cell
    /// TextBoxLayout table, then writes it as an ordinary table.
    /// </summary>
    void WriteTextBox(TextBox textBox)
    {
        WelriTec.Table table = new TextBoxLayout(textBox);
        table.ResetCells(1, 1);
        table.TableFormat.HorizontalAlignment = this.ConvertHorizontalAlignment(textBox.Format.HorizontalAlignment);
        table.TableFormat.Positioning.HorizRelationTo = this.ConvertHorizontalOrigin(textBox.Format.HorizontalOrigin);
        table.TableFormat.Positioning.HorizPositionEx = textBox.Format.HorizontalPosition;
        table.TableFormat.Positioning.VertRelationTo = this.ConvertVerticalOrigin(textBox.Format.VerticalOrigin);
        WelriTec.TableRow row = table.Rows[0];
        WelriTec.TableCell cell = row.Cells[0];
        cell.Width = textBox.Format.Width;
        cell.CellFormat.BackColor = textBox.Format.FillColor;
        cell.CellFormat.VerticalAlignment = this.ConvertVerticalAlignment(textBox.Format.VerticalAlignment);
        // Each body item is cloned, so the table cell receives copies and the text box keeps its
        // own items.
        int i = 0;
        int count = textBox.Body.Items.Count;
        while (i < count)
        {
            var body = textBox.Body.Items[i];
            cell.Items.Add(body.Clone());
            i++;
        }
        row.Height = textBox.Format.Height;
        // When NoLine is set, borders are cleared on both the row and the cell. Otherwise only the
        // cell receives the line width, colour and converted style.
        if (textBox.Format.NoLine)
        {
            row.RowFormat.Borders.BorderType = BorderStyle.Cleared;
            cell.CellFormat.Borders.BorderType = BorderStyle.Cleared;
        }
        else
        {
            cell.CellFormat.Borders.LineWidth = textBox.Format.LineWidth;
            cell.CellFormat.Borders.Color = textBox.Format.LineColor;
            cell.CellFormat.Borders.BorderType = ConvertBorderStyle(textBox.Format.LineStyle);
        }
        // A paragraph-relative box has the owner paragraph's before-spacing subtracted from its
        // offset. For example, a vertical position of 20 with before-spacing of 6 gives 14.
        // Without an owner paragraph, the offset is used unchanged.
        if (textBox.OwnerParagraph != null && (table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph))
        {
            table.TableFormat.Positioning.VertPositionEx = textBox.Format.VerticalPosition - textBox.OwnerParagraph.Format.BeforeSpacing;
        }
        else
        {
            table.TableFormat.Positioning.VertPositionEx = textBox.Format.VerticalPosition;
        }
        this.WriteTable(table);
    }

    /// <summary>
    /// Page and Column map directly. Every other origin falls back to Margin.
    /// </summary>
    HorizontalRelation ConvertHorizontalOrigin(HorizontalOrigin origin)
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
    /// Page and Margin map directly. Every other origin falls back to Paragraph, and in
    /// WriteTextBox that triggers the before-spacing adjustment when an owner paragraph exists.
    /// </summary>
    VerticalRelation ConvertVerticalOrigin(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Page:
                return VerticalRelation.Page;

            case VerticalOrigin.Margin:
                return VerticalRelation.Margin;
        }
        return VerticalRelation.Paragraph;
    }

    /// <summary>
    /// Any type other than FootnoteType.Footnote takes the endnote branch.
    /// </summary>
    void WriteFootnote(Footnote footnote)
    {
        if (footnote.FootnoteType == FootnoteType.Footnote)
        {
            // The key is the count before the addition, so keys run 0, 1, 2. The count read
            // afterwards is the 1-based number used in the attributes. For example, the third
            // footnote gets key 2 and number 3.
            this.GetFootnotes().Add(this.GetFootnotes().Count, footnote);
            this.writer.WriteStartElement(BookmarkStart.b("Ð¯aÔ^/ìÅ", 2));
            XmlTextWriter writer = this.writer;
            string text = BookmarkStart.b("Ð¯aÔ^/ìÅ", 2);
            object[] array = new object[4];
            array[0] = BookmarkStart.b("Ð¯aÔ^/ìÅ", 2);
            // The attribute value joins fixed text, noteNumber, more fixed text and the current
            // footnote count with string.Concat.
            array[1] = this.noteNumber;
            array[2] = BookmarkStart.b("Ð¯aÔ^/ìÅ", 2);
            array[3] = this.GetFootnotes().Count;
            writer.WriteAttributeString(text, string.Concat(array));
            XmlTextWriter writer2 = this.writer;
            string localName = BookmarkStart.b("Ð¯aÔ^/ìÅ", 2);
            object[] array2 = new object[4];
            array2[0] = BookmarkStart.b("Ð¯aÔ^/ìÅ", 2);
            array2[1] = this.noteNumber;
            array2[2] = BookmarkStart.b("Ð¯aÔ^/ìÅ", 2);
            array2[3] = this.GetFootnotes().Count;
            writer2.WriteAttributeString(localName, string.Concat(array2));
            this.writer.WriteAttributeString(BookmarkStart.b("Ð¯aÔ^/ìÅ", 2), BookmarkStart.b("Ð¯aÔ^/ìÅ", 2));
            // The raw fragment embeds this.footnotes.Count between two fixed pieces of text.
            this.writer.WriteRaw(BookmarkStart.b("òÊF/gE·à½'", 2) + this.footnotes.Count.ToString() + BookmarkStart.b("®ê`sø9Ýè»jõË&", 2));
            this.writer.WriteEndElement();
        }
        else
        {
            // Endnotes use the same key-then-count scheme with their own collection, so their
            // numbers run independently of footnote numbers.
            this.GetEndnotes().Add(this.GetEndnotes().Count, footnote);
            this.writer.WriteStartElement(BookmarkStart.b("Ð¯aÔ^/ìÅ", 2));
            this.writer.WriteAttributeString(BookmarkStart.b("Ð¯aÔ^/ìÅ", 2), BookmarkStart.b("Ð¯aÔ^/ìÅ", 2) + this.GetEndnotes().Count);
            this.writer.WriteAttributeString(BookmarkStart.b("Ð¯aÔ^/ìÅ", 2), BookmarkStart.b("Ð¯aÔ^/ìÅ", 2) + this.GetEndnotes().Count);
            this.writer.WriteAttributeString(BookmarkStart.b("Ð¯aÔ^/ìÅ", 2), BookmarkStart.b("Ð¯aÔ^/ìÅ", 2));
            this.writer.WriteRaw(BookmarkStart.b("òÊF/gE·à½'", 2) + this.GetEndnotes().Count.ToString() + BookmarkStart.b("®ê`sø9Ýè»jõË&", 2));
            this.writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the pending element only when both noteMarkerStart and noteBodyText are set. Clearing
    /// those two fields afterwards means a repeated call writes nothing until both are set again.
    /// </summary>
    void FlushPendingElement()
    {
        if (this.noteMarkerStart != null && this.noteBodyText != null)
        {
            this.writer.WriteStartElement(BookmarkStart.b("YæT<jÈÈ.°ñ\u008d", 13));
            this.writer.WriteAttributeString(BookmarkStart.b("YæT<jÈÈ.°ñ\u008d", 13), this.noteMarkerStart);
            this.writer.WriteAttributeString(BookmarkStart.b("YæT<jÈÈ.°ñ\u008d", 13), this.noteMarkerEnd);
            this.writer.WriteString(this.noteBodyText);
            this.writer.WriteEndElement();
            this.noteMarkerStart = null;
            this.noteBodyText = null;
        }
    }

    /// <summary>
    /// Dispatches on the field type. Text input, checkbox and dropdown fields each first write an
    /// element carrying the field's name. Any other type writes nothing.
    /// </summary>
    void WriteFormField(FormField formField)
    {
        FieldType type = formField.Type;
        if (type != FieldType.FieldFormTextInput)
        {
            if (type == FieldType.FieldFormCheckBox)
            {
                CheckBoxFormField checkBoxFormField = formField as CheckBoxFormField;
                this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), checkBoxFormField.Name);
                this.writer.WriteEndElement();
                this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), checkBoxFormField.Name);
                // The extra attribute is added only when the box is checked, so an unchecked box
                // has one attribute fewer.
                if (checkBoxFormField.Checked)
                {
                    this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), BookmarkStart.b("òÊF/gE·à½'", 9));
                }
                this.writer.WriteEndElement();
            }
            else if (type == FieldType.FieldFormDropDown)
            {
                var dropDownFormField = formField as DropDownFormField;
                this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), dropDownFormField.Name);
                this.writer.WriteEndElement();
                this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), dropDownFormField.Name);
                // Each item becomes a child element containing its text. The enclosing element
                // opened before the loop is closed after it.
                foreach (DropDownItem dropDownItem in dropDownFormField.DropDownItems)
                {
                    this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
                    // An item is marked by comparing its text with DropDownValue, so every item
                    // whose text matches is marked, including duplicates.
                    if (dropDownFormField.DropDownValue == dropDownItem.Text)
                    {
                        this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), BookmarkStart.b("òÊF/gE·à½'", 9));
                    }
                    this.writer.WriteString(dropDownItem.Text);
                    this.writer.WriteEndElement();
                }
                this.writer.WriteEndElement();
            }
        }
        else
        {
            var textFormField = formField as TextFormField;
            this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
            this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), textFormField.Name);
            this.writer.WriteEndElement();
            // With the text-as-text export option, a plain element holding the field text is
            // written only when Range has fewer than 3 items. Otherwise nothing follows the name
            // element.
            if (formField.Document.HtmlExportOptions.IsTextInputFormFieldAsText)
            {
                if (textFormField.Range.Count < 3)
                {
                    this.writer.WriteElementString(BookmarkStart.b("òÊF/gE·à½'", 9), textFormField.Text);
                }
            }
            else
            {
                this.writer.WriteStartElement(BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), this.ToStyleString(textFormField.TextRange.CharacterFormat));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), BookmarkStart.b("òÊF/gE·à½'", 9));
                this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), textFormField.Name);
                // With at least 3 range items, DefaultText is used unless it is empty while
                // TextRange has text; in that case TextRange.Text is written instead.
                if (textFormField.Range.Count >= 3)
                {
                    if (string.IsNullOrEmpty(textFormField.DefaultText) && !string.IsNullOrEmpty(textFormField.TextRange.Text))
                    {
                        this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), textFormField.TextRange.Text);
                    }
                    else
                    {
                        this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), textFormField.DefaultText);
                    }
                }
                else
                {
                    this.writer.WriteAttributeString(BookmarkStart.b("òÊF/gE·à½'", 9), textFormField.Text);
                }
                this.writer.WriteEndElement();
                // formFieldWritten is set only on this path, after an input element has been
                // written.
                this.formFieldWritten = true;
            }
        }
    }
    #endregion
    /// <summary>
    /// List paragraphs, meaning those whose list type is not NoList and whose format has key 1,
    /// open their element through WriteListParagraph. Other paragraphs open one of two elements
    /// depending on HasTextBox.
    /// </summary>
    void WriteParagraph2(Paragraph paragraph)
    {
        WelriTec.Formatting.ListFormat listFormat = this.GetParagraphListFormat(paragraph);
        // CloseTocEntry receives the new paragraph's list level before currentLevel is updated to
        // that level.
        this.CloseTocEntry(this.GetListLevel(listFormat));
        this.bulletText = string.Empty;
        this.hasCustomBullet = false;
        this.hasStyleAttribute = false;
        string text = string.Empty;
        this.currentLevel = this.GetListLevel(listFormat);
        if (listFormat.ListType != WelriTec.Documents.ListType.NoList && listFormat.HasKey(1))
        {
            text = this.WriteListParagraph(listFormat, paragraph, text);
        }
        else
        {
            if (paragraph.HasTextBox)
            {
                this.writer.WriteStartElement(BookmarkStart.b("&lgs;\0Å.;%«Ý76Ð¯aÔ^/ìÅ", 8));
            }
            else
            {
                this.writer.WriteStartElement(BookmarkStart.b("YæT<jÈÈ.°ñ\u008d", 8));
            }
            // Inside a style block, no style string is built here, because the wrapper element
            // already carries the style.
            if (this.inStyleBlock)
            {
                if (!this.hasStyleAttribute)
                {
                    this.WriteHeadingEntry(paragraph);
                }
            }
            else
            {
                text = this.BuildParagraphStyle(paragraph, paragraph.Format, false, null);
            }
            // The paragraph-style name drives ApplyKeyedReplacements on the built style, but only
            // outside a style block.
            if (paragraph.ParaStyle != null && !this.inStyleBlock)
            {
                text = this.ApplyKeyedReplacements(paragraph.ParaStyle.Name, text);
            }
            this.WriteParagraphStyleAttribute(paragraph, text);
        }
        // The list condition is checked again so that the attributes go onto the element
        // WriteListParagraph opened, using the style string it returned.
        if (listFormat.ListType != WelriTec.Documents.ListType.NoList && listFormat.HasKey(1))
        {
            this.WriteParagraphStyleAttribute(paragraph, text);
            // For a custom bullet, currentLevel is set to -1. The bullet element's style joins the
            // break-character format with the list level's character format. It carries that style
            // attribute only when the combined text is non-empty, then holds bulletText as raw
            // markup.
            if (this.hasCustomBullet)
            {
                this.currentLevel = -1;
                string text2 = this.ToStyleString(paragraph.BreakCharacterFormat);
                text2 += this.ToStyleString(listFormat.CurrentListLevel.CharacterFormat);
                this.writer.WriteStartElement(BookmarkStart.b("&lgs;\0Å.;%«Ý76²f7k»§yæ¯aÔ^/ìÅ", 8));
                if (text2.Length > 0)
                {
                    this.writer.WriteAttributeString(BookmarkStart.b("²f7k»§yæ¯aÔ^/ìÅ", 8), text2);
                }
                this.writer.WriteRaw(this.bulletText);
                this.writer.WriteEndElement();
                this.WriteIndentElement(listFormat);
            }
        }
    }

    /// <summary>
    /// A KeepLines paragraph opens a wrapper element only when no style block is open, so
    /// consecutive KeepLines paragraphs share one wrapper. The first paragraph without KeepLines
    /// closes it and clears inStyleBlock.
    /// </summary>
    void WriteParagraphProperties(Paragraph paragraph)
    {
        if (paragraph.Format.KeepLines)
        {
            if (!this.inStyleBlock)
            {
                this.writer.WriteStartElement(BookmarkStart.b("&lgs;\0Å.;%«Ý76°îs«©Ý_.½Ü(", 12));
                string text = this.BuildParagraphStyle(paragraph, paragraph.Format, false, null);
                // The style found by name is passed to BuildStyleChain, which produces the value
                // of the first attribute.
                WelriTec.Documents.Style paragraphStyle = paragraph.Document.Styles.FindByName(paragraph.StyleName);
                string text2 = this.BuildStyleChain(paragraphStyle, paragraph.Document);
                this.writer.WriteAttributeString(BookmarkStart.b("YæT<jÈÈ/ÿñ\u008d", 12), text2);
                if (!string.IsNullOrEmpty(paragraph.StyleName))
                {
                    this.WriteHeadingEntry(paragraph);
                }
                // Keyed replacements are applied only to a non-empty style string, and the result
                // is written even when empty.
                if (!string.IsNullOrEmpty(text))
                {
                    text = this.ApplyKeyedReplacements(paragraph.StyleName, text);
                }
                this.writer.WriteAttributeString(BookmarkStart.b("YæT<jÈÈ/ðñ\u008d", 12), text);
                // Setting these flags makes later paragraph writes skip their own style attributes
                // until the wrapper is closed.
                this.inStyleBlock = true;
                this.hasStyleAttribute = true;
            }
        }
        else if (this.inStyleBlock)
        {
            this.writer.WriteEndElement();
            this.inStyleBlock = false;
        }
    }

    /// <summary>
    /// The style-name attribute is written only for a non-empty StyleName outside a style block.
    /// The style returned by FindByName is dereferenced, so it must exist.
    /// </summary>
    void WriteParagraphStyleAttribute(Paragraph paragraph, string style)
    {
        if (paragraph.StyleName != null && paragraph.StyleName.Length > 0 && !this.inStyleBlock)
        {
            WelriTec.Documents.Style paragraphStyle = paragraph.Document.Styles.FindByName(paragraph.StyleName);
            string text = this.NormalizeStyleName(paragraphStyle.Name);
            this.writer.WriteAttributeString(BookmarkStart.b("°îs«©Ý_.½Ü(", 1), text);
            this.WriteHeadingEntry(paragraph);
            if (paragraph.ParaStyle != null)
            {
                style = this.ApplyKeyedReplacements(paragraph.StyleName, style);
            }
        }
        // The style attribute is skipped when the string is empty. The string must not be null.
        if (style.Length > 0)
        {
            this.writer.WriteAttributeString(BookmarkStart.b("°îs«©Ý_.½Ü(", 1), style);
        }
    }

    /// <summary>
    /// Decides the bullet for a list paragraph, opens its element and returns the built style
    /// string. The incoming style argument is overwritten.
    /// </summary>
    string WriteListParagraph(WelriTec.Formatting.ListFormat listFormat, Paragraph paragraph, string style)
    {
        // An empty paragraph gets currentLevel -1, and no bullet is computed for it.
        if (string.IsNullOrEmpty(paragraph.Text))
        {
            this.currentLevel = -1;
        }
        else
        {
            int num = 0;
            // Bullet patterns use start number 0. Numbered patterns take their number from
            // GetStartNumber before SetBulletCharacter runs.
            if (listFormat.CurrentListLevel.PatternType != WelriTec.Documents.ListPatternType.Bullet)
            {
                num = this.GetStartNumber(listFormat);
            }
            this.SetBulletCharacter(listFormat, num, paragraph);
        }
        // A custom bullet or empty text selects the first element name. A numbered or bulleted
        // paragraph with text and no custom bullet selects the second.
        if (this.hasCustomBullet || string.IsNullOrEmpty(paragraph.Text))
        {
            this.writer.WriteStartElement(BookmarkStart.b("YæT<jÈÈ/¾ñ\u008d", 13));
        }
        else
        {
            this.writer.WriteStartElement(BookmarkStart.b("YæT<jÈÈ/«ñ\u008d", 13));
        }
        style = this.BuildParagraphStyle(paragraph, paragraph.Format, true, listFormat);
        return style;
    }
}
