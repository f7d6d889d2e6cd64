/*
 * Helpers for the RTF reader that turn parsed field and picture data into document objects. They
 * normalize backslash-separated paths, walk nested FieldCode items to find table-of-contents
 * entries, and copy the pending settings in currentStyleRecord onto drop-down, text and check-box
 * form fields. They also build merge, hyperlink and TOC fields in the current paragraph. Picture
 * data arrives as hex text: HexToBytes decodes it, and InsertPicture stores it on the current
 * shape, holds it for a hyperlink, or appends it. Most methods read instance fields such as
 * currentStyleRecord, characterStyle, currentParagraph, shape and the picture flags rather than
 * parameters, so their results depend on what was set before the call.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

#endregion

internal partial class RtfDocumentReader : IDisposable
{
    #region Utilities

    /// <summary>
    /// Empty segments are dropped, so a\\b\ (with a doubled and a trailing backslash) yields the
    /// parts a and b, joined by one separator.
    /// </summary>
    private string NormalizePath(string path)
    {
        return NormalizePathParts(path, false);
    }

    /// <summary>
    /// Trims the whole path and then each part of spaces, and joins the parts with the string from
    /// ColumnCollection.b("", 3). A null path throws at Trim, and a blank one gives an empty
    /// string.
    /// </summary>
    private string NormalizePathParts(string path, bool keepEmptyParts)
    {
        string[] parts;

        path = path.Trim();
        if (string.IsNullOrEmpty(path))
            return string.Empty;

        StringBuilder builder = new StringBuilder();
        // With keepEmptyParts, consecutive backslashes keep their empty segments, so a\\b splits
        // into a, an empty part and b, giving two separators.
        if (keepEmptyParts)
        {
            parts = path.Split('\\');
        }
        else
        {
            parts = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }
        int count = parts.Length;
        for (int i = 0; i < count; i++)
        {
            builder.Append(parts[i].Trim(' '));
            // The separator goes only between parts, so a single part is returned without one.
            if (count > 1 && i < count - 1)
            {
                builder.Append(ColumnCollection.b("", 3));
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Refreshes the field through RebuildField and returns its items. If the field is not itself a
    /// TOC field and its second item is a nested FieldCode, it descends into that field, so the
    /// result comes from the innermost such field. A null field yields an empty list.
    /// </summary>
    private List<object> CollectTocEntries(FieldCode field)
    {
        List<object> entries = new List<object>();

        if (field == null)
        {
            return entries;
        }

        this.RebuildField(field);
        entries = field.GetItems();

        if (entries.Count > 1)
        {
            FieldCode nestedField = entries[1] as FieldCode;
            if (nestedField != null)
            {
                if (field.GetFieldType() != FieldType.FieldTOC)
                {
                    entries = this.CollectTocEntries(nestedField);
                }
            }
        }
        return entries;
    }

    /// <summary>
    /// Removes every occurrence of value and then trims, so removing "x" from " ax b " gives "a b".
    /// </summary>
    private string RemoveSubstring(string text, string value)
    {
        string result = string.Empty;
        result = text.Replace(value, string.Empty);
        return result.Trim();
    }

    /// <summary>
    /// Returns the code from the first match of the marker string onward, including the marker
    /// itself, or an empty string when there is no match.
    /// </summary>
    private string ExtractSwitchArguments(string code)
    {

        string arguments = string.Empty;

        int i = code.IndexOf(ColumnCollection.b("", 14));
        if (i == -1)
        {
            i = code.IndexOf(ColumnCollection.b("", 14));
        }
        if (i > -1)
        {
            arguments = code.Substring(i);
        }

        return arguments;
    }

    /// <summary>
    /// The pending drop-down index becomes the field's default selection.
    /// </summary>
    private void ApplyDropDownField(DropDownFormField field)
    {
        field.DefaultDropDownValue = currentStyleRecord.DropDownIndex;
    }

    /// <summary>
    /// The field gets empty default text when the record has no text and has a nonzero maximum
    /// length shorter than the fallback string. For example, a maximum of 3 with a five-character
    /// fallback gives empty text. Otherwise the field gets the record's text or, failing that, the
    /// fallback.
    /// </summary>
    private void ApplyTextFormField(TextFormField field)
    {
        if (currentStyleRecord.GetDefaultText() == null
            && currentStyleRecord.GetMaxLength() < ColumnCollection.b("", 18).Length
            && currentStyleRecord.GetMaxLength() != 0)
        {
            field.DefaultText = string.Empty;
        }
        else
        {
            field.DefaultText = currentStyleRecord.GetDefaultText() != null ? currentStyleRecord.GetDefaultText() : ColumnCollection.b("", 18);
        }
        // A zero or negative length leaves MaximumLength as the field already had it.
        if (currentStyleRecord.GetMaxLength() > 0)
        {
            field.MaximumLength = currentStyleRecord.GetMaxLength();
        }
        field.StringFormat = currentStyleRecord.GetFormat() != null ? currentStyleRecord.GetFormat() : string.Empty;
    }

    private void ApplyCheckBoxField(CheckBoxFormField field)
    {
        field.SizeType = currentStyleRecord.GetSizeType();
        field.CheckBoxSize = currentStyleRecord.GetCheckBoxSize();
        field.Checked = currentStyleRecord.GetChecked();
    }

    private void ApplyFormField(FormField field)
    {
        // The name is assigned only when no bookmark in the document already uses it; otherwise
        // the field keeps its current name.
        if (currentStyleRecord.GetName() != null)
        {
            if (this.document.Bookmarks[currentStyleRecord.GetName()] == null)
            {
                field.Name = currentStyleRecord.GetName();
            }
        }
        field.Help = currentStyleRecord.GetHelp();
        field.StatusBarHelp = currentStyleRecord.GetStatusBarHelp();
        field.MacroOnStart = currentStyleRecord.GetMacroOnStart();
        field.MacroOnEnd = currentStyleRecord.GetMacroOnEnd();
        field.Enabled = currentStyleRecord.GetEnabled();
        field.CalculateOnExit = currentStyleRecord.GetCalculateOnExit();
    }

    /// <summary>
    /// The field name is the display text without guillemets, so «Name» becomes Name. The original
    /// text and the full code are still stored on the field.
    /// </summary>
    private void AppendMergeField(string code, string text)
    {
        string fieldName = text.Replace('«'.ToString(), string.Empty).Replace('»'.ToString(), string.Empty);
        MergeField newField = GetCurrentParagraph().AppendField(fieldName, FieldType.FieldMergeField) as MergeField;
        newField.Text = text;
        newField.Code = code;
        // FormattingString holds whatever ExtractSwitchArguments finds from the marker onward, or
        // an empty string.
        newField.FormattingString = (ExtractSwitchArguments(code));
        ApplyCharacterStyle(newField.CharacterFormat, characterStyle);
    }

    /// <summary>
    /// Replaces the trailing paragraphs that were built for the TOC items with a TableOfContent.
    /// One paragraph is removed per field item. A new paragraph then receives the TOC start and a
    /// separator mark, each nested FieldCode item adds a body paragraph, and an end mark closes the
    /// field.
    /// </summary>
    private void ApplyTableOfContents(FieldCode field)
    {
        int paragraphCount = currentSection.Paragraphs.Count;
        int index = paragraphCount - 1;

        // With 10 paragraphs and 3 items, indexes 9, 8 and 7 are removed.
        while (index >= paragraphCount - field.GetItems().Count)
        {
            currentSection.Paragraphs.RemoveAt(index);
            index--;
        }

        currentParagraph = new Paragraph(this.document);
        ApplyParagraphFormat(GetCurrentParagraph().Format);

        // The first five characters of the code are dropped, and the rest becomes the TOC's field
        // code and formatting string.
        string fieldCode = field.GetCode().Substring(5);

        TableOfContent toc = new TableOfContent(document, fieldCode);
        this.document.TOC = toc;
        toc.FormattingString = fieldCode;

        AppendObject(toc);
        GetCurrentParagraph().IsTOCPara = true;

        FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
        AppendObject(fieldMark);
        toc.TOCField.Separator = fieldMark;

        for (int i = 0; i < field.GetItems().Count; i++)
        {
            // Items 0 and 1 share the paragraph that already holds the TOC start and separator.
            // From index 2 on, each item gets a fresh paragraph with the current paragraph format.
            if (i > 1)
            {
                currentParagraph = new Paragraph(this.document);
                ApplyParagraphFormat(GetCurrentParagraph().Format);
            }

            if (field.GetItems()[i] is FieldCode)
            {
                // The nested item's own paragraph format is copied onto the current paragraph
                // before that paragraph is added to the body.
                CopyParagraphFormat((field.GetItems()[i] as FieldCode).GetParagraphFormat(), GetCurrentParagraph().Format);
                CollectTocEntries(field.GetItems()[i] as FieldCode);
                AddParagraphToBody((IParagraph)GetCurrentParagraph());
            }
        }

        FieldMark fieldMarkEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendObject(fieldMarkEnd);
    }

    /// <summary>
    /// Takes the link target from between the first and last occurrence of the marker string, then
    /// classifies it by prefix as an e-mail, web, bookmark or file link. Afterwards the result text
    /// runs that follow a separator mark are restyled up to the field end.
    /// </summary>
    private void AppendHyperlinkField(string code, string text)
    {
        // start is one past the first marker, so a missing marker gives 0. With markers at 10 and
        // 30, start is 11 and end is 30, so the target is characters 11 through 29.
        int start = code.IndexOf(ColumnCollection.b("", 14)) + 1;
        int end = code.LastIndexOf(ColumnCollection.b("", 14));
        string target = null;
        if (start != 0 || end != -1)
        {
            target = code.Substring(start, end - start);
        }
        else
        {
            // Otherwise the whole code, with the marker removed and trimmed, is the target.
            target = code.Replace(ColumnCollection.b("", 14), string.Empty).Trim();

        }
        IField field = GetCurrentParagraph().AppendField(text, FieldType.FieldHyperlink);
        (field as Field).Code = code;
        Hyperlink link = new Hyperlink(field as Field);
        if (target.StartsWith(ColumnCollection.b("", 14)))
        {
            link.Type = HyperlinkType.EMailLink;
            link.Uri = target;
        }
        else if (target.StartsWith(ColumnCollection.b("", 14))
            || target.StartsWith(ColumnCollection.b("", 14))
            || target.StartsWith(ColumnCollection.b("", 14))
            || target.StartsWith(ColumnCollection.b("", 14)))
        {
            link.Type = HyperlinkType.WebLink;
            link.Uri = target;

            // A held picture is attached to this web link and then cleared, so a later link cannot
            // pick it up again.
            if (picture2 != null)
            {
                link.PictureToDisplay = picture2;
                picture2 = null;
            }
        }
        else if (code.Substring(0, start + 1).Contains(ColumnCollection.b("", 14))
            || code.Substring(0, start + 1).Contains(ColumnCollection.b("", 14)))
        {
            link.Type = HyperlinkType.Bookmark;
            link.BookmarkName = target;
        }
        else
        {
            link.Type = HyperlinkType.FileLink;
            link.FilePath = target;
        }

        IDocumentObject item = link.Field;

        // Result runs are restyled only when the field is directly followed by a separator mark.
        // The walk starts after the separator and stops at the field end mark.
        if (item.NextSibling != null
            && item.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark
            && (item.NextSibling as FieldMark).Type == FieldMarkType.FieldSeparator)
        {
            item = item.NextSibling.NextSibling;
            while (item != null)
            {
                if (item.DocumentObjectType == DocumentObjectType.TextRange)
                {
                    TextRange textRange = item as TextRange;
                    ApplyCharacterStyle(textRange.CharacterFormat, characterStyle);
                    textRange.CharacterFormat.TextColor = RtfColor.ConvertToColor(characterStyle.ForeColor);
                    // Runs are underlined exactly when HasPosition is True, and their color is
                    // converted from the style's ForeColor.
                    if (characterStyle.HasPosition == ThreeState.True)
                    {
                        textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    }
                    else
                    {
                        textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                    }
                }
                else if (item.DocumentObjectType == DocumentObjectType.FieldMark
                    && (item as FieldMark).Type == FieldMarkType.FieldEnd)
                {
                    break;
                }

                item = item.NextSibling;
            }
        }
        ApplyCharacterStyle(link.Field.CharacterFormat, characterStyle);
    }

    /// <summary>
    /// Maps 8, 4 and 24 bits per pixel to the matching format. Any other value, 32 for example,
    /// falls back to 1 bpp indexed.
    /// </summary>
    private PixelFormat GetPixelFormat(int bitsPerPixel)
    {
        switch (bitsPerPixel)
        {
            case 8: return PixelFormat.Format8bppIndexed;
            case 4: return PixelFormat.Format4bppIndexed;
            case 24: return PixelFormat.Format24bppRgb;
        }
        return PixelFormat.Format1bppIndexed;
    }

    /// <summary>
    /// Inline and header pictures create no DocPicture here; in a header with a shape attribute,
    /// the decoded bytes are set as the shape's pib property. Every other picture is created and
    /// then replaces the paragraph's last item, becomes the shape's image, is held in picture for a
    /// hyperlink, or is appended. hasPendingPicture is cleared in every case.
    /// </summary>
    void InsertPicture(string data)
    {
        DocPicture docPicture;
        if (currentPicture.IsInline || isHeader)
        {
            if (isHeader && hasShapeAttribute)
            {
                shape.SetShapeAttribute(ShapePropertyOpid.pib, HexToBytes(data));
            }
        }
        else
        {
            docPicture = CreatePicture(data);
            // A shape marked as an image that still has no bytes is waiting for this data.
            bool emptyImageShape = shape != null && shape.IsImage && !shape.HasImageBytes;

            // If the last item is not a ShapeItem, it is removed. The picture takes its place
            // unless a hyperlink is open, in which case the picture is held in picture instead.
            if (shape != null && (emptyImageShape || hasPicture)
                && GetCurrentParagraph().LastItem != null
                && !(GetCurrentParagraph().LastItem is ShapeItem))
            {
                docPicture.IsHeaderPicture = shape.IsHeaderAutoShape;
                GetCurrentParagraph().Items.RemoveAt(GetCurrentParagraph().Items.Count - 1);
                if (isHyperlink)
                {
                    picture = docPicture;
                }
                else
                {
                    AppendObject(docPicture);
                }
            }
            else if (GetCurrentParagraph().LastItem is ShapeObject)
            {
                // A ShapeItem awaiting image data takes the picture as its image rather than as a
                // separate item. Other ShapeObject last items get nothing.
                if (GetCurrentParagraph().LastItem is ShapeItem && shape != null && (emptyImageShape || hasPicture))
                {
                    shape.ImageData = docPicture;
                }
            }
            else if (isHyperlink)
            {
                picture = docPicture;
            }
            else
            {
                AppendObject(docPicture);
            }
        }
        hasPendingPicture = false;
    }

    /// <summary>
    /// Removes the marker strings and spaces, then parses each pair of hex digits. An odd trailing
    /// digit is ignored, and a non-hex pair makes int.Parse throw. For example, "0aFF" gives the
    /// bytes 10 and 255.
    /// </summary>
    private byte[] HexToBytes(string hex)
    {
        hex = hex.Replace(ColumnCollection.b("", 14), string.Empty);
        hex = hex.Replace(ColumnCollection.b("", 14), string.Empty);
        hex = hex.Replace(" ", string.Empty);
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0, j = 0; i < (hex.Length / 2); i++)
        {
            string pair = hex.Substring(i * 2, 2);
            int value = int.Parse(pair, NumberStyles.HexNumber);
            bytes[j++] = Convert.ToByte(value);
        }
        // Hex mode on the tokenizer is switched off once the bytes are decoded.
        tokenizer.SetHexMode(false);
        return bytes;
    }

    #endregion
}
