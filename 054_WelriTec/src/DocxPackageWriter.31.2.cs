/*
 * Writes field marks and pictures into a DOCX document through a shared writer, with element names
 * taken from BookmarkStart.b lookups and namespaces from namespaceMap. WriteFieldMark emits a run
 * for a field mark unless its field is one of several kinds that are left out, and it pops the
 * field stacks when a field ends. Pictures go through WritePicture2, then WritePictureWrapping,
 * which calls WritePictureExtent for inline pictures and WritePicture3 for the rest. The helpers
 * convert sizes to EMUs and format counts as unsigned 32-bit text.
 */
using System;
using System.Linq;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.OMath;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteFieldMark(FieldMark A_0)
    {
        TextFormField textInput = null;
        Field field = FindPrecedingTocField(A_0) as Field;
        // The mark is left out for database, next, skip-if, shape and file-name fields, and for a
        // hyperlink in the same paragraph whose Code equals pl().
        bool skipped = field != null && (field.Type == FieldType.FieldDatabase || field.Type == FieldType.FieldNext || field.Type == FieldType.FieldSkipIf || field.Type == FieldType.FieldShape || (field.Type == FieldType.FieldHyperlink && field.Code == field.pl() && field.IsInSamePara) || field.Type == FieldType.FieldFileName);
        if (!skipped)
        {
            writer.aext(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
            // A mark with default formatting first takes the field's character format, so its run
            // matches the field it belongs to.
            if (A_0.CharacterFormat.IsDefault && field != null)
            {
                A_0.CharacterFormat.ImportContainer(field.CharacterFormat);
                A_0.CharacterFormat.jcs(field.CharacterFormat);
            }
            CharacterFormat formatX = A_0.CharacterFormat;
            // When a field is active, its character format is written in place of the mark's own.
            if (PeekActiveField() != null)
            {
                formatX = PeekActiveField().CharacterFormat;
            }
            WriteCharacterProperties(formatX);
            writer.aext(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
            var text = A_0.Type == 0 ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11);
            writer.aexs(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], text);
            writer.aexs();
            writer.aexs();
            if (field != null && field.Type == FieldType.FieldFormTextInput && A_0.Type == 0)
            {
                textInput = field as TextFormField;
                // A text form field is written only when the document was not detected as RTF and
                // its range holds fewer than three items, or exactly three with default text.
                if (textInput != null && PeekActiveField().Document.DetectedFormatType != FileFormat.Rtf
                    && (textInput.Range.Count < 3 || (textInput.Range.Count == 3 && textInput.IsDefaultText)))
                {
                    WriteTextField(textInput);
                }
            }
        }
        // Pops happen even for skipped marks, so each field end removes one entry from each stack
        // that is not empty, keeping begins and ends in step.
        if (A_0.Type == FieldMarkType.FieldEnd && fieldStack != null && fieldStack.Count > 0)
        {
            fieldStack.Pop();
        }
        if (A_0.Type == FieldMarkType.FieldEnd && PeekActiveField() != null)
        {
            ActiveFieldStack().Pop();
        }
    }

    /// <summary>
    /// If the preceding field is a same-paragraph hyperlink, the result is whether its Code equals
    /// pl(). For any other field, the method asks the same question of that field.
    /// </summary>
    private bool IsFieldCodeDefault(ParagraphBase A_0)
    {
        Field field = FindPrecedingTocField(A_0) as Field;
        if (field == null)
            return false;
        if (field.Type == FieldType.FieldHyperlink && field.IsInSamePara)
        {
            return field.Code == field.pl();
        }
        return IsFieldCodeDefault((ParagraphBase)field);
    }

    /// <summary>
    /// Unlike IsFieldCodeDefault, this checks the given item itself and does not look for a
    /// preceding field. String.Equals also accepts null on either side.
    /// </summary>
    private bool HasMatchingFieldCode(ParagraphBase A_0)
    {
        Field field = A_0 as Field;
        if (field == null || field.Type != FieldType.FieldHyperlink || !field.IsInSamePara)
            return false;
        string text = field.pl();
        return String.Equals(field.Code, text);
    }

    private void WritePicture2(DocPicture A_0)
    {
        if (A_0.SkipDocxItem)
            return;
        if (!A_0.HasImage || ContainsBookmarkStart(A_0))
            return;
        // The negated comparisons also reject a NaN width or height, not only zero and negative
        // values.
        if (!(A_0.Width > 0f) || !(A_0.Height > 0f))
            return;
        writer.aexu(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
        WriteCharacterProperties(A_0.CharacterFormat);
        if (A_0.IsShape)
        {
            writer.aexu(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
            writer.aexu(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
            writer.aext(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        }
        WritePictureWrapping(A_0);
        // The parameterless aexs calls in this branch close elements opened in the earlier IsShape
        // branch, so both branches must keep the same condition.
        if (A_0.IsShape)
        {
            writer.aexs();
            writer.aexu(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
            ExportPictureProperties(A_0);
            writer.aexs();
            writer.aexs();
        }
        writer.aexs();
    }

    /// <summary>
    /// Reports whether the picture's owning paragraph or inline content control holds a bookmark
    /// start with one particular name. It returns false for any other kind of owner.
    /// </summary>
    private bool ContainsBookmarkStart(DocPicture A_0)
    {
        var n2 = false;
        ParagraphItemCollection collection = null;
        if (A_0.Owner is Paragraph)
        {
            collection = (A_0.Owner as Paragraph).Items;
        }
        else if (A_0.Owner is SDTInlineContent)
        {
            collection = (A_0.Owner as SDTInlineContent).Items;
        }
        if (collection == null)
            return false;
        foreach (ParagraphBase item in collection)
        {
            BookmarkStart bookmark = item as BookmarkStart;
            if (bookmark == null || bookmark.Name != BookmarkStart.b("", 4))
                continue;
            n2 = true;
            break;
        }
        return n2;
    }

    private void WritePictureWrapping(DocPicture A_0)
    {
        if (A_0.ImageBytes == null)
            return;
        writer.aexu(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
        // A Behind wrap style sets IsUnderText on the picture itself before it is written, so the
        // model changes as it is exported.
        if (A_0.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            A_0.IsUnderText = true;
        }
        if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            WritePictureExtent(A_0);
        }
        else
        {
            WritePicture3(A_0);
        }
        writer.aexs();
    }

    private void WritePictureExtent(DocPicture A_0)
    {
        writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        // Sizes are scaled by a percentage and converted at 12700 EMUs per point. For example, a
        // width of 72 at scale 100 gives 72 × 1 × 12700 = 914400.
        int length = (int)Math.Round(A_0.Width * A_0.WidthScale / 100 * 12700.0f);
        writer.aext(BookmarkStart.b("", 6), length.ToString());
        int width = (int)Math.Round(A_0.Height * A_0.HeightScale / 100 * 12700.0f);
        writer.aext(BookmarkStart.b("", 6), width.ToString());
        writer.aexs();
        writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        // Effect extents are not scaled, only converted. The four values are written in the order
        // left, top, right, bottom.
        int left = (int)Math.Round(A_0.EffectExtentLeft * 12700.0f);
        writer.aext(BookmarkStart.b("", 6), left.ToString());
        int top = (int)Math.Round(A_0.EffectExtentTop * 12700.0f);
        writer.aext(BookmarkStart.b("", 6), top.ToString());
        int right = (int)Math.Round(A_0.EffectExtentRight * 12700.0f);
        writer.aext(BookmarkStart.b("", 6), right.ToString());
        int bottom = (int)Math.Round(A_0.EffectExtentBottom * 12700.0f);
        writer.aext(BookmarkStart.b("", 6), bottom.ToString());
        writer.aexs();
        // After the extent elements, the custom properties, picture and relative size follow in
        // the output, in the order of these calls.
        WriteCustomProps(A_0);
        WritePicture(A_0);
        WriteRelativeSize(A_0);
        writer.aexs();
    }

    private void WriteAspectRatioLock(DocPicture A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        writer.aext(BookmarkStart.b("", 17), BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
        writer.aext(BookmarkStart.b("", 17), BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
        // Which of the two lookups is written as the value depends on LockAspectRatio.
        writer.aext(BookmarkStart.b("", 17), A_0.LockAspectRatio ? BookmarkStart.b("", 17) : BookmarkStart.b("", 17));
        writer.aexs();
        writer.aexs();
    }

    private string FormatUInt32(long A_0)
    {
        if (A_0 < 0)
            A_0 = Math.Abs(A_0) + 6;
        // Values above 4294967295, the largest unsigned 32-bit value, are clamped to it. The
        // result is formatted with the invariant culture, so it is the same under every locale.
        if (A_0 > 4294967295)
            A_0 = 4294967295;

        return A_0.ToString(CultureInfo.InvariantCulture);
    }
}
