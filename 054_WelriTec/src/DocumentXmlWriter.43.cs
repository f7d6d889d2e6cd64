/*
 * Writes WordprocessingML runs (w:r) for merge fields, field marks and pictures through the shared
 * xmlWriter, and WriteCharacterFormat3 writes each run's properties before its content.
 * WriteFieldMark also pops fieldStack and the format-source stack at each field end, so whatever
 * handles field starts must push matching entries. Pictures pass several checks before any XML is
 * written, and the helpers IsHyperlinkNestedCodeMatch and HasMatchingBookmark only read state.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Writes the merge field as one run with up to three w:t elements: TextBefore, Text and
    /// TextAfter. Null or empty Text writes nothing at all, even when TextBefore or TextAfter are
    /// set.
    /// </summary>
    private void WriteMergeFieldText(MergeField field)
    {
        if (string.IsNullOrEmpty(field.Text))
            return;

        xmlWriter.WriteStartElement("w", "r", null);
        WriteCharacterFormat3(field.CharacterFormat);

        if (!string.IsNullOrEmpty(field.TextBefore))
        {
            xmlWriter.WriteStartElement("w", "t", null);
            // xml:space="preserve" keeps leading and trailing spaces in each text piece.
            xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
            xmlWriter.WriteString(field.TextBefore);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement("w", "t", null);
        xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
        xmlWriter.WriteString(field.Text);
        xmlWriter.WriteEndElement();

        if (!string.IsNullOrEmpty(field.TextAfter))
        {
            xmlWriter.WriteStartElement("w", "t", null);
            xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
            xmlWriter.WriteString(field.TextAfter);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Unlike WriteMergeFieldText, this overwrites field.Text with GetDisplayText() before writing,
    /// so the field object is changed as a side effect.
    /// </summary>
    private void WriteMergeField2(MergeField field)
    {
        if (string.IsNullOrEmpty(field.Text))
            return;

        xmlWriter.WriteStartElement("w", "r", null);
        WriteCharacterFormat3(field.CharacterFormat);
        if (!string.IsNullOrEmpty(field.TextBefore))
        {
            xmlWriter.WriteStartElement("w", "t", null);
            xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
            xmlWriter.WriteString(field.TextBefore);
            xmlWriter.WriteEndElement();
        }

        field.Text = field.GetDisplayText();
        var text = NormalizeLineEndings(field.Text);
        // When the normalized text contains the carriage-return marker, the field goes to
        // ExportParagraph instead of WriteTextWithBreaks.
        var index = text.IndexOf(ControlCharacters.CarriageReturnAltText);
        if (index == -1)
        {
            WriteTextWithBreaks(field.Text, field.CharacterFormat.IsDeleteRevision);
            if (!string.IsNullOrEmpty(field.TextAfter))
            {
                xmlWriter.WriteStartElement("w", "t", null);
                xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
                xmlWriter.WriteString(field.TextAfter);
                xmlWriter.WriteEndElement();
            }
        }
        else
        {
            // TextAfter is appended to Text and then cleared, so ExportParagraph emits it after
            // the field text and it is not written a second time.
            if (!string.IsNullOrEmpty(field.TextAfter))
            {
                field.Text += field.TextAfter;
                field.TextAfter = string.Empty;
            }

            ExportParagraph(field);
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a fldChar run unless the field found for the mark is one of the listed types, in
    /// which case no run is written. Every mark type other than FieldSeparate is written as "end".
    /// </summary>
    private void WriteFieldMark(FieldMark mark)
    {
        var field = FindTocField(mark) as Field;

        var skipped = field != null &&
                      (field.Type == FieldType.FieldDatabase
                       || field.Type == FieldType.FieldNext
                       || field.Type == FieldType.FieldSkipIf
                       || field.Type == FieldType.FieldShape
                       || field.Type == FieldType.FieldHyperlink
                       || field.Type == FieldType.FieldFileName
                       || field.Type == FieldType.FieldIncludePicture);

        if (!skipped)
        {
            xmlWriter.WriteStartElement("w", "r", null);
            // A mark with default formatting takes on the field's character format, so the mark
            // run matches the field's look.
            if (mark.CharacterFormat.IsDefault && field != null)
            {
                mark.CharacterFormat.ImportContainer(field.CharacterFormat);
                mark.CharacterFormat.ApplyBaseFormat(field.CharacterFormat);
            }

            CharacterFormat format;
            // When the format-source stack has an entry, its format is used instead of the mark's
            // own.
            if (PeekFormatSource() != null)
            {
                format = PeekFormatSource().CharacterFormat;
            }
            else
            {
                format = mark.CharacterFormat;
            }

            WriteCharacterFormat3(format);
            xmlWriter.WriteStartElement("w", "fldChar", null);

            string markType;
            if (mark.Type == FieldMarkType.FieldSeparate)
            {
                markType = "separate";
            }
            else
            {
                markType = "end";
            }

            xmlWriter.WriteAttributeString("w", "fldCharType", null, markType);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            // At the separate mark of a text form input, the form field content follows the
            // separator run. This is skipped for documents detected as RTF and when the field's
            // Range holds 3 or more items.
            if (field != null && field.Type == FieldType.FieldFormTextInput && mark.Type == FieldMarkType.FieldSeparate)
            {
                var textFormField = field as TextFormField;
                if (textFormField != null
                    && PeekFormatSource().Document.DetectedFormatType != FileFormat.Rtf
                    && textFormField.Range.Count < 3)
                {
                    WriteTextFormFieldContent(textFormField);
                }
            }
        }

        // This cleanup also runs for skipped field types, so each end mark pops once from both
        // stacks. Separate marks leave both stacks unchanged.
        if (mark.Type != FieldMarkType.FieldEnd)
            return;

        if (fieldStack != null && fieldStack.Count > 0)
            fieldStack.Pop();

        if (PeekFormatSource() != null)
            FormatSourceStack().Pop();
    }

    /// <summary>
    /// A null field gives false. A hyperlink field gives true only when Code equals
    /// NestedFieldCode, and any other field type recurses with the field itself.
    /// </summary>
    private bool IsHyperlinkNestedCodeMatch(ParagraphBase item)
    {
        var field = FindTocField(item) as Field;
        if (field == null)
            return false;

        if (field.Type != FieldType.FieldHyperlink)
            return IsHyperlinkNestedCodeMatch(field);

        return field.Code == field.NestedFieldCode;
    }

    private void WritePicture3(DocPicture picture)
    {
        if (picture.SkipDocxItem)
            return;
        if (!picture.HasImage)
            return;
        if (HasMatchingBookmark(picture))
            return;
        // The negated comparisons also reject NaN widths and heights, not just zero or negative
        // ones.
        if (!(picture.Width > 0f) || !(picture.Height > 0f))
            return;

        xmlWriter.WriteStartElement("w", "r", null);
        WriteCharacterFormat3(picture.PictureCharacterFormat);
        // Non-shape pictures take the w:drawing path, and shapes go to WritePictureElement.
        if (!picture.IsShape)
        {
            WritePictureWrapping(picture);
        }
        else
        {
            WritePictureElement(picture);
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Only Paragraph and SDTInlineContent owners are searched, and any other owner gives false.
    /// The first BookmarkStart whose Name equals mad.l returns true.
    /// </summary>
    private bool HasMatchingBookmark(DocPicture picture)
    {
        ParagraphItemCollection items = null;
        if (picture.Owner is Paragraph)
        {
            items = (picture.Owner as Paragraph).Items;
        }
        else if (picture.Owner is SDTInlineContent)
        {
            items = (picture.Owner as SDTInlineContent).Items;
        }

        if (items == null)
            return false;

        foreach (ParagraphBase item in items)
        {
            var bookmarkStart = item as BookmarkStart;
            if (bookmarkStart != null && bookmarkStart.Name == mad.l)
                return true;
        }

        return false;
    }

    private void WritePictureWrapping(DocPicture picture)
    {
        // With null ImageBytes, not even the w:drawing element is written.
        if (picture.ImageBytes == null)
            return;

        xmlWriter.WriteStartElement("w", "drawing", null);
        // Behind wrapping sets IsUnderText on the picture itself before the layout is written.
        if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            picture.IsUnderText = true;
        }

        // Inline pictures get only their extent, and every other wrapping style goes through
        // WritePictureLayout.
        if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            WritePictureExtent(picture);
        }
        else
        {
            WritePictureLayout(picture);
        }

        xmlWriter.WriteEndElement();
    }
}
