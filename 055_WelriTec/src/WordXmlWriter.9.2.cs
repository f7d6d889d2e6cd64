/*
 * Writes merge fields, field marks and inline pictures as nested XML elements through the shared
 * xmlWriter. A merge field is written either as plain formatted text or, when its normalized text
 * contains SpecialChars.ᝄ, handed to WriteParagraph after any trailing text is folded into it. A
 * field mark writes an element carrying a format and a mark-type attribute unless its enclosing
 * field has one of seven types; on a field end it also pops fieldStack and the doy() stack.
 * WritePicture3 filters pictures, then routes them to WritePicture or through WritePictureWrapping
 * to WritePictureSize or WritePictureLayout.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class WordXmlWriter : System.IDisposable
{
    private void WriteMergeField(MergeField field)
    {
        int key = 7;
        // Null or empty text writes nothing at all, not even TextBefore.
        if (string.IsNullOrEmpty(field.Text))
        {
            return;
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        ᜉ(field.CharacterFormat);

        if (!string.IsNullOrEmpty(field.TextBefore))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteString(field.TextBefore);
            xmlWriter.WriteEndElement();
        }

        // Text is overwritten with field.ᜃ() before writing, so writing changes the field object
        // itself.
        field.Text = field.ᜃ();
        string text = NormalizeNewlines(field.Text);
        int index = text.IndexOf(SpecialChars.ᝄ);

        if (index == -1)
        {
            WriteFormattedText(field.Text, field.CharacterFormat.IsDeleteRevision);
            if (!string.IsNullOrEmpty(field.TextAfter))
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteString(field.TextAfter);
                xmlWriter.WriteEndElement();
            }
        }
        else
        {
            // TextAfter is appended to Text and then cleared, so WriteParagraph emits it exactly
            // once and no separate element follows.
            if (!string.IsNullOrEmpty(field.TextAfter))
            {
                field.Text += field.TextAfter;
                field.TextAfter = string.Empty;
            }
            WriteParagraph((ParagraphBase)field);
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteFieldMark(FieldMark mark)
    {
        int key = 2;
        Field field = FindTocField((ParagraphBase)mark) as Field;

        // Marks of fields with these seven types write no element, but the end-of-field
        // bookkeeping below still runs for them.
        bool skipped = field != null
            && (field.Type == FieldType.FieldDatabase
                || field.Type == FieldType.FieldNext
                || field.Type == FieldType.FieldSkipIf
                || field.Type == FieldType.FieldShape
                || field.Type == FieldType.FieldHyperlink
                || field.Type == FieldType.FieldFileName
                || field.Type == FieldType.FieldIncludePicture);

        if (!skipped)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

            // A mark that has a default format and an enclosing field takes on that field's
            // character format.
            if (mark.CharacterFormat.IsDefault && field != null)
            {
                mark.CharacterFormat.ImportContainer(field.CharacterFormat);
                ((FormatBase)mark.CharacterFormat).ᜄ(field.CharacterFormat);
            }

            CharacterFormat format;
            // When doz() is non-null, its CharacterFormat takes precedence over the mark's own
            // format.
            if (doz() != null)
            {
                format = doz().CharacterFormat;
            }
            else
            {
                format = mark.CharacterFormat;
            }
            ᜉ(format);
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

            string markType;
            // Mark type 0 selects one attribute value and every other type selects the other.
            if ((int)mark.Type == 0)
            {
                markType = BookmarkStart.b("", key);
            }
            else
            {
                markType = BookmarkStart.b("", key);
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), markType);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            // An extra text-field element is written only at a type-0 mark of a text input field,
            // when the source was not RTF and its Range holds fewer than 3 items.
            if (field != null && field.Type == FieldType.FieldFormTextInput && (int)mark.Type == 0)
            {
                TextFormField textField = field as TextFormField;
                if (textField != null
                    && doz().Document.DetectedFormatType != FileFormat.Rtf
                    && textField.Range.Count < 3)
                {
                    WriteTextField(textField);
                }
            }
        }

        // On a field end, both stacks are popped even when the mark itself was skipped above,
        // which keeps them in step with the field nesting.
        if (mark.Type == FieldMarkType.FieldEnd)
        {
            // The guard stops an unmatched end mark from popping a missing or empty stack.
            if (fieldStack != null && fieldStack.Count > 0)
            {
                fieldStack.Pop();
            }
            if (doz() != null)
            {
                doy().Pop();
            }
        }
    }

    private bool HasHyperlinkField(ParagraphBase item)
    {
        // Recurses outward through enclosing fields until a hyperlink field is found or none is
        // left, which returns false.
        Field field = FindTocField(item) as Field;
        if (field == null)
        {
            return false;
        }
        if (field.Type != FieldType.FieldHyperlink)
        {
            return HasHyperlinkField((ParagraphBase)field);
        }
        // Only a hyperlink field whose Code equals its NestedFieldCode counts.
        return field.Code == field.NestedFieldCode;
    }

    private void WritePicture3(DocPicture picture)
    {
        int key = 15;
        if (picture.SkipDocxItem || !picture.HasImage)
        {
            return;
        }
        // A picture whose owner holds a bookmark start with one fixed name is not written.
        if (ContainsBookmark(picture))
        {
            return;
        }
        // The negated comparisons also reject NaN, so zero, negative and NaN sizes are all
        // skipped.
        if (!(picture.Width > 0f) || !(picture.Height > 0f))
        {
            return;
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        ᜉ(picture.PictureCharacterFormat);
        if (picture.IsShape)
        {
            WritePicture(picture);
        }
        else
        {
            WritePictureWrapping(picture);
        }
        xmlWriter.WriteEndElement();
    }

    private bool ContainsBookmark(DocPicture picture)
    {
        int key = 17;
        ParagraphItemCollection items = null;
        // Owners other than Paragraph or SDTInlineContent leave items null, so the check returns
        // false.
        if (picture.Owner is Paragraph)
        {
            items = (picture.Owner as Paragraph).Items;
        }
        else if (picture.Owner is SDTInlineContent)
        {
            items = (picture.Owner as SDTInlineContent).Items;
        }

        if (items == null)
        {
            return false;
        }

        foreach (ParagraphBase item in items)
        {
            BookmarkStart bookmarkStart = item as BookmarkStart;
            if (bookmarkStart != null && bookmarkStart.Name == BookmarkStart.b("", key))
            {
                return true;
            }
        }
        return false;
    }

    private void WritePictureWrapping(DocPicture picture)
    {
        int key = 9;
        if (picture.ImageBytes == null)
        {
            return;
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // IsUnderText is set on the picture before either path runs, so Behind-wrapped pictures
        // are marked as under text.
        if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            picture.IsUnderText = true;
        }

        // Wrapping style value 0 takes the size-only path, and every other style takes the layout
        // path.
        if ((int)picture.TextWrappingStyle == 0)
        {
            WritePictureSize(picture);
        }
        else
        {
            WritePictureLayout(picture);
        }
        xmlWriter.WriteEndElement();
    }

    private void WritePictureSize(DocPicture picture)
    {
        int key = 1;
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // The factor 12700 converts points to English Metric Units after scaling; for example, a
        // width of 100 at WidthScale 50 gives 100 × 50 / 100 × 12700 = 635000.
        int width = (int)System.Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), width.ToString());
        int height = (int)System.Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), height.ToString());
        xmlWriter.WriteEndElement();

        double ratio = picture.PictureShape.ᜊ().ᜃ().ᜊ() / 8d;
        // The offsets element is written only for a positive ratio and when the picture has no
        // DocxProps.
        if (ratio > 0d && picture.DocxProps.Count == 0)
        {
            long offsetHorizontal = 0L;
            long offsetVertical = 0L;
            // Both offsets start at zero and are filled by reference from the ratio.
            picture.PictureShape.ᜀ(ratio, ref offsetHorizontal, ref offsetVertical);
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), offsetHorizontal.ToString());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), offsetHorizontal.ToString());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), offsetVertical.ToString());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), offsetVertical.ToString());
            xmlWriter.WriteEndElement();
        }

        WriteDocxProperties(picture);
        WritePicture2(picture);
        xmlWriter.WriteEndElement();
    }
}
