/*
 * Writes merge fields, field marks and pictures as nested XML elements through the shared writer,
 * and looks up each element's namespace in namespaceMap. A merge field goes out as a run of text
 * segments, unless its normalized text contains Markers.uvd; in that case TextAfter is folded into
 * Text and the field is passed to WriteParagraph. A field mark checks the preceding field found by
 * FindPreviousTocParagraph, and at a field end it pops both fieldStack and the active-field stack,
 * so start and end marks must arrive in matching order. A picture passes several skip checks
 * before WritePictureWrap chooses inline extents or floating layout.
 */
using System;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentFieldWriter : IDisposable
{
    private void WriteMergeFieldSegments(MergeField mergeField)
    {
        // An empty Text writes nothing, even when TextBefore or TextAfter is set.
        if (String.IsNullOrEmpty(mergeField.Text))
        {
            return;
        }
        // One outer element holds the character properties and a child per non-empty segment, in
        // the order before, main, after; the final EndElement closes it, so starts and ends stay
        // balanced.
        this.writer.StartElementInNamespace(BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
        this.WriteCharacterProperties(mergeField.CharacterFormat);
        if (!String.IsNullOrEmpty(mergeField.TextBefore))
        {
            this.writer.StartElementInNamespace(BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
            this.writer.WriteFullAttribute(BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            this.writer.AddText(mergeField.TextBefore);
            this.writer.EndElement();
        }
        this.writer.StartElementInNamespace(BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
        this.writer.WriteFullAttribute(BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        this.writer.AddText(mergeField.Text);
        this.writer.EndElement();
        if (!String.IsNullOrEmpty(mergeField.TextAfter))
        {
            this.writer.StartElementInNamespace(BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
            this.writer.WriteFullAttribute(BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            this.writer.AddText(mergeField.TextAfter);
            this.writer.EndElement();
        }
        this.writer.EndElement();
    }

    private void WriteMergeField2(MergeField mergeField)
    {
        if (String.IsNullOrEmpty(mergeField.Text))
        {
            return;
        }
        // The marker test runs on the normalized copy, but the single-run branch below joins the
        // raw, unnormalized segments.
        string text = NormalizeLineBreaks(mergeField.Text);
        int num15 = text.IndexOf(Markers.uvd);
        if (num15 == -1)
        {
            // For example, TextBefore "Dear ", Text "Ann" and TextAfter "," join to "Dear Ann,",
            // which passes through anp and is written as one run.
            string str = String.Concat(mergeField.TextBefore, mergeField.Text, mergeField.TextAfter);
            str = mergeField.anp(str);
            this.writer.StartElementInNamespace(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            this.WriteCharacterProperties(mergeField.CharacterFormat);
            this.WriteRunText(str, mergeField.CharacterFormat.IsDeleteRevision);
            this.writer.EndElement();
            return;
        }
        // From here the field itself is changed: Text is replaced by the result of anq, and
        // TextAfter is moved into Text and cleared, so a later call no longer sees the separate
        // TextAfter.
        mergeField.Text = mergeField.anq();
        // TextBefore gets a run of its own, with its own character properties, ahead of the
        // paragraph output.
        if (!String.IsNullOrEmpty(mergeField.TextBefore))
        {
            this.writer.StartElementInNamespace(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            this.WriteCharacterProperties(mergeField.CharacterFormat);
            this.writer.StartElementInNamespace(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            this.writer.WriteFullAttribute(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1));
            this.writer.AddText(mergeField.TextBefore);
            this.writer.EndElement();
            this.writer.EndElement();
        }
        if (!String.IsNullOrEmpty(mergeField.TextAfter))
        {
            mergeField.Text += mergeField.TextAfter;
            mergeField.TextAfter = String.Empty;
        }
        this.WriteParagraph((ParagraphBase)mergeField);
    }

    private void WriteFieldMark(FieldMark fieldMark)
    {
        TextFormField textFormField = null;
        Field field = FindPreviousTocParagraph((ParagraphBase)fieldMark) as Field;
        // For these field types the mark element is not written, but the FieldEnd handling below
        // still runs, so the stacks stay balanced. The hyperlink case is the same test that
        // HasFieldCodeMatch makes.
        bool skipMark = field != null && (field.Type == FieldType.FieldDatabase || field.Type == FieldType.FieldNext || field.Type == FieldType.FieldSkipIf || field.Type == FieldType.FieldShape || field.Type == FieldType.FieldFileName || (field.Type == FieldType.FieldHyperlink && field.IsInSamePara && field.Code == field.pi()));
        if (!skipMark)
        {
            this.writer.StartFullElement(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
            // A mark with default formatting takes on its field's formatting, and this change
            // stays on the mark after the call.
            if (fieldMark.CharacterFormat.IsDefault && field != null)
            {
                fieldMark.CharacterFormat.ImportContainer(field.CharacterFormat);
                fieldMark.CharacterFormat.jdf(field.CharacterFormat);
            }
            // When a field is active, its formatting takes precedence over the mark's own
            // formatting.
            CharacterFormat characterFormat = (this.PeekActiveField() != null) ? this.PeekActiveField().CharacterFormat : fieldMark.CharacterFormat;
            WriteCharacterProperties(characterFormat);
            this.writer.StartFullElement(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
            string text = (fieldMark.Type == FieldMarkType.FieldSeparator) ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16);
            this.writer.WriteFullAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], text);
            this.writer.EndElement();
            this.writer.EndElement();
            if (field != null && field.Type == FieldType.FieldFormTextInput && fieldMark.Type == FieldMarkType.FieldSeparator)
            {
                textFormField = field as TextFormField;
                // A text input field in a non-RTF document gets its value written after the
                // separator when its range holds fewer than 3 items, or exactly 3 items with
                // default text.
                if (textFormField != null && this.PeekActiveField().Document.DetectedFormatType != FileFormat.Rtf && (textFormField.Range.Count < 3 || (textFormField.Range.Count == 3 && textFormField.IsDefaultText)))
                {
                    WriteTextFieldValue(textFormField);
                }
            }
        }
        if (fieldMark.Type == FieldMarkType.FieldEnd)
        {
            // Both pops are guarded, so an end mark without a matching entry pops nothing from
            // that stack.
            if (fieldStack != null && fieldStack.Count > 0)
            {
                fieldStack.Pop();
            }
            if (this.PeekActiveField() != null)
            {
                this.EnsureActiveFieldStack().Pop();
            }
        }
    }

    private bool HasHyperlinkCode(ParagraphBase paragraphItem)
    {
        // Steps back through the preceding fields one recursive call at a time and stops at the
        // first same-paragraph hyperlink, whose Code-to-pi comparison decides the result. A step
        // that finds no field returns false.
        Field field = FindPreviousTocParagraph(paragraphItem) as Field;
        if (field == null)
        {
            return false;
        }
        if (field.Type == FieldType.FieldHyperlink && field.IsInSamePara)
        {
            return field.Code == field.pi();
        }
        return this.HasHyperlinkCode((ParagraphBase)field);
    }

    private bool HasFieldCodeMatch(ParagraphBase paragraphItem)
    {
        // Unlike HasHyperlinkCode, this tests only the given item and does not walk back through
        // earlier fields.
        Field field = paragraphItem as Field;
        if (field == null || field.Type != FieldType.FieldHyperlink || !field.IsInSamePara)
        {
            return false;
        }
        string text = field.pi();
        return string.Equals(field.Code, text);
    }

    private void WritePicture2(DocPicture picture)
    {
        // Nothing is written for a skipped item, a picture without an image, an owner that holds
        // the bookmark name tested by HasMatchingBookmark, or a size that is not positive.
        if (picture.SkipDocxItem)
        {
            return;
        }
        if (!picture.HasImage)
        {
            return;
        }
        bool flag = HasMatchingBookmark(picture);
        if (flag)
        {
            return;
        }
        // Because the test is written as not-greater-than-zero, a NaN width or height is also
        // rejected.
        if (!(picture.Width > 0f) || !(picture.Height > 0f))
        {
            return;
        }
        this.writer.StartElementInNamespace(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
        this.WriteCharacterProperties(picture.CharacterFormat);
        // Shapes get two extra wrapper elements. The second IsShape block closes the inner one,
        // writes a sibling holding ExportPicture, then closes the outer one, so both checks must
        // see the same IsShape value.
        if (picture.IsShape)
        {
            this.writer.StartElementInNamespace(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
            this.writer.StartElementInNamespace(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
            this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        }
        WritePictureWrap(picture);
        if (picture.IsShape)
        {
            this.writer.EndElement();
            this.writer.StartElementInNamespace(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
            this.ExportPicture(picture);
            this.writer.EndElement();
            this.writer.EndElement();
        }
        this.writer.EndElement();
    }

    private bool HasMatchingBookmark(DocPicture picture)
    {
        ParagraphItemCollection paragraphItemCollection = null;
        // Only Paragraph and SDTInlineContent owners are searched; any other owner gives false.
        if (picture.Owner is Paragraph)
        {
            paragraphItemCollection = (picture.Owner as Paragraph).Items;
        }
        else if (picture.Owner is SDTInlineContent)
        {
            paragraphItemCollection = (picture.Owner as SDTInlineContent).Items;
        }
        if (paragraphItemCollection == null)
        {
            return false;
        }
        foreach (ParagraphBase paragraphBase in paragraphItemCollection)
        {
            BookmarkStart bookmarkStart = paragraphBase as BookmarkStart;
            // Returns on the first BookmarkStart with the tested name and otherwise checks every
            // item.
            if (bookmarkStart != null && bookmarkStart.Name == BookmarkStart.b("", 13))
            {
                return true;
            }
        }
        return false;
    }

    private void WritePictureWrap(DocPicture picture)
    {
        // A null ImageBytes writes nothing here, even though the caller already checked HasImage.
        if (picture.ImageBytes == null)
        {
            return;
        }
        this.writer.StartElementInNamespace(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            // Behind wrapping also sets IsUnderText on the picture as a side effect.
            picture.IsUnderText = true;
        }
        // Inline pictures get extents; every other wrapping style goes through
        // WriteFloatingPicture.
        if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            this.WritePictureExtents(picture);
        }
        else
        {
            this.WriteFloatingPicture(picture);
        }
        this.writer.EndElement();
    }

    private void WritePictureExtents(DocPicture picture)
    {
        this.writer.StartElementInNamespace(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
        this.writer.StartElementInNamespace(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
        // The scale is a percentage, and 12700 is the number of English Metric Units in one point.
        // For example, Width 72 at WidthScale 50 gives 36 × 12700 = 457200. Math.Round rounds
        // midpoints to even.
        int num = (int)Math.Round(picture.Width * picture.WidthScale / 100F * 12700F);
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), num.ToString());
        int num2 = (int)Math.Round(picture.Height * picture.HeightScale / 100F * 12700F);
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), num2.ToString());
        this.writer.EndElement();
        this.writer.StartElementInNamespace(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
        // Effect extents use the same factor without any scale; for example, 1.5 becomes 19050.
        int num3 = (int)Math.Round(picture.EffectExtentLeft * 12700F);
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), num3.ToString());
        int num4 = (int)Math.Round(picture.EffectExtentTop * 12700F);
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), num4.ToString());
        int num5 = (int)Math.Round(picture.EffectExtentRight * 12700F);
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), num5.ToString());
        int num6 = (int)Math.Round(picture.EffectExtentBottom * 12700F);
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), num6.ToString());
        this.writer.EndElement();
        // Properties, the picture and the relative size are written in this order, inside the
        // element opened first.
        WriteDocxProperties(picture);
        WritePicture(picture);
        WriteRelativeSize(picture);
        this.writer.EndElement();
    }

    private void WritePictureLock(DocPicture picture)
    {
        if (picture == null)
        {
            return;
        }
        this.writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        this.writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        // Only the attribute value depends on LockAspectRatio; the two nested elements are always
        // written for a non-null picture.
        this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 6), picture.LockAspectRatio ? BookmarkStart.b("", 6) : BookmarkStart.b("", 6));
        this.writer.EndElement();
        this.writer.EndElement();
    }

    private string FormatLongValue(long value)
    {
        long num;
        // A negative value maps to its magnitude plus 6, so -3 becomes 9, while 5 stays 5.
        if (value < 0L)
        {
            num = Math.Abs(value) + 6L;
        }
        else
        {
            num = value;
        }
        // Results are capped at 4294967295, the largest unsigned 32-bit value; for example,
        // 5000000000 becomes 4294967295.
        if (num > 4294967295L)
        {
            num = 4294967295L;
        }
        // The invariant culture keeps the digits free of culture-specific formatting.
        return num.ToString(CultureInfo.InvariantCulture);
    }
}
