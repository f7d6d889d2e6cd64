/*
 * Turns RTF field, form-field, hyperlink, table-of-contents and picture data into document objects
 * attached to the paragraph returned by CurrentParagraph(). Field code strings are split, trimmed
 * and searched for delimiter strings, and the pieces go to the methods that append merge fields,
 * hyperlinks, TOC fields and pictures. The form-field helpers copy settings held in Items onto a
 * form field object. InsertHyperlink and InsertPicture read reader state (CurrentFrame,
 * currentShape, LastToken, IsFirstPass, Picture2), so that state must be set before they run.
 * InsertPicture resets isBottomLocked on every path, and HexToBytes calls Lexer.HasPending(false)
 * after each conversion.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    #region Field Compose
    /// <summary>
    /// Returns empty unless the field is a hyperlink and the decoded data is longer than 68 bytes.
    /// Otherwise it takes bytes.Length - 68 bytes starting at offset 44, decodes them as ASCII and
    /// removes every occurrence of the ColumnCollection.b("", 2) string. For example, 100 bytes
    /// yield 32 bytes, offsets 44 through 75.
    /// </summary>
    private string ExtractFieldCode(string A_0, WelriTec.FieldType A_1)
    {
        if (string.IsNullOrEmpty(A_0))
        {
            return string.Empty;
        }
        byte[] bytes = DocumentConversionHelpers.HexStringToBytes(A_0);
        int headerLength = 68;
        if ((bytes.Length <= headerLength) || (A_1 != WelriTec.FieldType.FieldHyperlink))
        {
            return string.Empty;
        }
        int itemNumber = bytes.Length - headerLength;
        byte[] buffer = new byte[itemNumber];
        // The copied range ends at offset bytes.Length - 24, so it always fits inside the array
        // and the last 24 bytes are never read.
        Array.Copy(bytes, 44, buffer, 0, itemNumber);
        // Encoding.ASCII replaces any byte above 127 with '?'.
        string result = Encoding.ASCII.GetString(buffer, 0, itemNumber);
        result = result.Replace(ColumnCollection.b("", 2), string.Empty);
        return result;
    }

    /// <summary>
    /// Passes false, so empty segments between adjacent backslashes are kept.
    /// </summary>
    private string GetFieldText(string content)
    {
        return this.JoinLines(content, false);
    }

    /// <summary>
    /// Trims the input, splits it on backslashes, trims spaces from each piece and rejoins the
    /// pieces with the ColumnCollection.b("", 2) string. With A_1 true, empty pieces are dropped
    /// first. With A_1 false, they stay, so two adjacent backslashes give two separators in a row.
    /// For example, the text a\ b becomes "a", the separator, then "b".
    /// </summary>
    private string JoinLines(string A_0, bool A_1)
    {
        A_0 = A_0.Trim();
        if (string.IsNullOrEmpty(A_0))
        {
            return string.Empty;
        }
        string[] textArr = null;
        int num = 0;
        int length = 0;
        StringBuilder builder = new StringBuilder();
        if (A_1)
        {
            textArr = A_0.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
            string[] textArr3 = A_0.Split(new char[] { '\\' });
            textArr = textArr3;
        }
        num = 0;
        length = textArr.Length;
        for (num = 0; num < length; num++)
        {
            // Only spaces are trimmed here; tabs and other whitespace inside a piece remain.
            builder.Append(textArr[num].Trim(new char[] { ' ' }));
            // The separator goes between pieces only: a single piece gets none, and no separator
            // follows the last piece.
            if (length > 1 && num < length - 1)
            {
                builder.Append(ColumnCollection.b("", 2));
            }
        }
        return builder.ToString();
    }
    #endregion

    #region Parse

    /// <summary>
    /// Calls InsertField on the node and returns its children. If the second child is itself a
    /// FieldNode and this node is not a TOC, it recurses, so every node along that chain gets
    /// InsertField and the innermost node's children are returned. A null node gives an empty list.
    /// </summary>
    private System.Collections.Generic.List<object> CollectParagraphs(FieldNode A_0)
    {
        List<object> list = new List<object>();

        if (A_0 == null)
            return list;

        InsertField(A_0);
        list = A_0.GetChildren();

        if (list.Count > 1 && list[1] is FieldNode)
        {
            if (A_0.GetFieldType() != FieldType.FieldTOC)
            {
                list = CollectParagraphs(list[1] as FieldNode);
            }
        }
        return list;
    }
    #endregion

    #region Formatting
    /// <summary>
    /// Removes all occurrences of A_1, then trims whitespace from both ends of what is left.
    /// </summary>
    string RemoveSubstring(string A_0, string A_1)
    {
        return A_0.Replace(A_1, string.Empty).Trim();
    }


    /// <summary>
    /// Returns the tail of A_0 from the first occurrence of the searched string, including that
    /// string, or empty when it is not found.
    /// </summary>
    private string GetFormattingString(string A_0)
    {
        string str = string.Empty;
        int index = A_0.IndexOf(ColumnCollection.b("", 13));
        if (index == -1)
        {
            index = A_0.IndexOf(ColumnCollection.b("", 13));
        }
        if (index != -1)
        {
            str = A_0.Substring(index);
        }
        return str;
    }
    #endregion

    void ApplyDropDownDefault(DropDownFormField A_0)
    {
        A_0.DefaultDropDownValue = Items.DefaultDropDownIndex;
    }

    /// <summary>
    /// Uses the default text from Items when it is set. Without it, the ColumnCollection.b("", 5)
    /// string is used only when the maximum length is 0 or at least that string's length; otherwise
    /// the default becomes empty. A maximum length is copied only when positive, so 0 or a negative
    /// value leaves the field's own limit unchanged.
    /// </summary>
    void ApplyTextFormField(TextFormField A_0)
    {
        if (Items.GetDefaultText() != null || Items.GetMaxLength() >= ColumnCollection.b("", 5).Length || Items.GetMaxLength() == 0)
        {
            A_0.DefaultText = (Items.GetDefaultText() != null) ? Items.GetDefaultText() : ColumnCollection.b("", 5);
        }
        else
        {
            A_0.DefaultText = string.Empty;
        }
        if (Items.GetMaxLength() > 0)
        {
            A_0.MaximumLength = Items.GetMaxLength();
        }

        // A null string format from Items becomes an empty string.
        A_0.StringFormat = (Items.GetStringFormat() != null) ? Items.GetStringFormat() : string.Empty;
    }

    void ApplyCheckBoxFormField(CheckBoxFormField A_0)
    {
        A_0.SizeType = Items.GetSizeType();
        A_0.CheckBoxSize = Items.GetCheckBoxSize();
        A_0.Checked = Items.GetChecked();
    }

    void ApplyFormField(FormField A_0)
    {
        // The name is applied only when it is set and no bookmark in the document already has it;
        // otherwise the field keeps its current name.
        if (Items.GetName() != null && document.Bookmarks[Items.GetName()] == null)
        {
            A_0.Name = Items.GetName();
        }
        A_0.Help = Items.GetHelp();
        A_0.StatusBarHelp = Items.GetStatusBarHelp();
        A_0.MacroOnStart = Items.GetMacroOnStart();
        A_0.MacroOnEnd = Items.GetMacroOnEnd();
        A_0.Enabled = Items.GetEnabled();
        A_0.CalculateOnExit = Items.GetCalculateOnExit();
    }

    void AppendMergeField(string A_0, string A_1)
    {
        // The « and » characters are stripped for the appended text range, while the unstripped
        // A_1 is kept as the field's Text.
        string textRange = A_1.Replace("«", "").Replace("»", "");
        MergeField mergeField = CurrentParagraph().AppendField(textRange, FieldType.FieldMergeField) as MergeField;
        mergeField.Text = A_1;
        mergeField.Code = A_0;
        // The formatting string is the tail of the field code found by GetFormattingString, or
        // empty.
        mergeField.FormattingString = GetFormattingString(A_0);
        ApplyCharacterFormat(mergeField.CharacterFormat, CurrentFrame);
    }

    /// <summary>
    /// Removes the section's trailing paragraphs, one per child of the node. For example, with 10
    /// paragraphs and 3 children, it removes indices 9, 8 and 7. It then rebuilds the content as a
    /// TOC field: start, separator, one paragraph per child, and end mark.
    /// </summary>
    void InsertTableOfContents(FieldNode A_0)
    {
        int paragraphCount = currentSection.Paragraphs.Count;
        int paragraphIndex = paragraphCount - 1;

        while (paragraphIndex >= paragraphCount - A_0.GetChildren().Count)
        {
            currentSection.Paragraphs.RemoveAt(paragraphIndex);
            paragraphIndex--;
        }
        currentParagraph = new Paragraph(document);
        DisableWidowControl(CurrentParagraph().Format);
        // The code must be at least 5 characters long, or Substring throws
        // ArgumentOutOfRangeException; the rest of the code becomes the TOC's formatting string.
        string width = A_0.GetCode().Substring(5);
        WelriTec.Fields.TableOfContent toc = new WelriTec.Fields.TableOfContent(document, width);
        document.TOC = toc;
        toc.FormattingString = width;
        AppendItem(toc);
        CurrentParagraph().IsTOCPara = true;
        FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);

        AppendItem(separator);
        toc.TOCField.Separator = separator;
        for (int i = 0; i < A_0.GetChildren().Count; i++)
        {
            // Children 0 and 1 both write into the first paragraph, which holds the TOC start and
            // separator; a fresh paragraph begins only from the third child.
            if (i > 1)
            {
                currentParagraph = new Paragraph(document);
                DisableWidowControl(CurrentParagraph().Format);
            }
            FieldNode child = A_0.GetChildren()[i] as FieldNode;
            if (child == null)
            {
                continue;
            }
            CopyParagraphFormat(child.GetParagraphFormat(), CurrentParagraph().Format);
            CollectParagraphs(child);
            AddParagraph(CurrentParagraph());
        }
        // The end mark is appended to the paragraph that is current after the loop, which is the
        // last one built.
        FieldMark endMark = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendItem(endMark);
    }

    /// <summary>
    /// Takes the text between the first and last occurrence of the ColumnCollection.b("", 5)
    /// delimiter. With no occurrence (start 0, end -1), it returns the whole string trimmed. With a
    /// single occurrence, start lies past end, so it returns everything after that position. With
    /// occurrences at 3 and 10, it returns the 6 characters at positions 4 through 9. Null or empty
    /// input gives null.
    /// </summary>
    private string ParseFieldArgument(string A_0)
    {
        if (string.IsNullOrEmpty(A_0))
            return null;
        int fieldMarkEndPosition = -1;
        int fieldMarkStartPosition = -1;
        fieldMarkStartPosition = A_0.IndexOf(ColumnCollection.b("", 5)) + 1;
        fieldMarkEndPosition = A_0.LastIndexOf(ColumnCollection.b("", 5));
        string source = null;
        if (fieldMarkStartPosition == 0 && fieldMarkEndPosition == -1)
        {
            source = A_0.Replace(ColumnCollection.b("", 5), string.Empty).Trim();
        }
        else if (fieldMarkEndPosition > fieldMarkStartPosition)
        {
            source = A_0.Substring(fieldMarkStartPosition, fieldMarkEndPosition - fieldMarkStartPosition);
        }
        else
        {
            source = A_0.Substring(fieldMarkStartPosition);
        }

        return source;
    }

    /// <summary>
    /// Appends a hyperlink field showing A_1 and stores the raw code and the data tag A_2. The
    /// target comes from the code's delimited argument, unless A_2 is non-empty and differs from
    /// it, in which case A_2 wins. The target's prefix selects an email, web, bookmark or file
    /// link, and the displayed runs are then formatted from CurrentFrame.
    /// </summary>
    void InsertHyperlink(string A_0, string A_1, string A_2)
    {
        // This is one past the first occurrence of the searched string, or 0 when it is absent; it
        // limits the bookmark test further down to the start of the code.
        int position = A_0.IndexOf(ColumnCollection.b("", 3)) + 1;
        string urlString = ParseFieldArgument(A_0);

        IField field = (CurrentParagraph().AppendField(A_1, WelriTec.FieldType.FieldHyperlink));
        WelriTec.Fields.Field innerField = field as WelriTec.Fields.Field;
        innerField.Code = A_0;
        innerField.RtfDataFieldTag = A_2;
        WelriTec.Hyperlink link = new WelriTec.Hyperlink(innerField);
        if (!string.IsNullOrEmpty(A_2) && !urlString.Equals(A_2))
        {
            urlString = A_2;
        }
        if (urlString.StartsWith(ColumnCollection.b("", 3)))
        {
            link.Type = WelriTec.Documents.HyperlinkType.EMailLink;
            link.Uri = urlString;
        }
        else if (urlString.StartsWith(ColumnCollection.b("", 3))
            || urlString.StartsWith(ColumnCollection.b("", 3))
            || urlString.StartsWith(ColumnCollection.b("", 3))
            || urlString.StartsWith(ColumnCollection.b("", 3)))
        {
            link.Type = WelriTec.Documents.HyperlinkType.WebLink;
            link.Uri = urlString;
            // A pending Picture2 is attached to the web link and cleared, so it is used at most
            // once.
            if (Picture2 != null)
            {
                link.PictureToDisplay = Picture2;
                Picture2 = null;
            }
        }
        else if (A_0.Substring(0, position + 1).Contains(ColumnCollection.b("", 3))
            || A_0.Substring(0, position + 1).Contains(ColumnCollection.b("", 3)))
        {
            link.Type = WelriTec.Documents.HyperlinkType.Bookmark;
            link.BookmarkName = urlString;
        }
        else
        {
            link.Type = WelriTec.Documents.HyperlinkType.FileLink;
            link.FilePath = urlString;
        }

        IDocumentObject nextSibling = link.Field;
        // Formatting of the result runs only when the field is directly followed by a separator
        // mark; the walk starts at the object after that separator.
        if (nextSibling.NextSibling != null
            && nextSibling.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark
            && ((FieldMark)nextSibling.NextSibling).Type == FieldMarkType.FieldSeparator)
        {
            nextSibling = nextSibling.NextSibling.NextSibling;
            while (nextSibling != null)
            {
                if (nextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                {
                    TextRange range = nextSibling as TextRange;
                    ApplyCharacterFormat(range.CharacterFormat, CurrentFrame);
                    range.CharacterFormat.TextColor = ColorConverter.ToColor(CurrentFrame.TextColor);
                    // Underline is set explicitly both ways, so each result run matches the
                    // frame's underline state exactly.
                    if (CurrentFrame.Underline == ThreeState.True)
                    {
                        range.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    }
                    else
                    {
                        range.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                    }
                }
                else if (nextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark)
                {
                    // The walk stops at the first FieldEnd mark; other field marks are passed over
                    // without stopping.
                    if (((FieldMark)nextSibling).Type == FieldMarkType.FieldEnd)
                        break;
                }
                nextSibling = nextSibling.NextSibling;
            }
        }
        ApplyCharacterFormat(link.Field.CharacterFormat, CurrentFrame);
    }

    /// <summary>
    /// Maps 4, 8 and 24 bits per pixel to the matching formats; any other value, such as 1, 16 or
    /// 32, gives Format1bppIndexed.
    /// </summary>
    PixelFormat GetPixelFormat(int A_0)
    {
        int number = A_0;
        if (number == 4)
            return PixelFormat.Format4bppIndexed;

        if (number == 8)
            return PixelFormat.Format8bppIndexed;

        if (number == 24)
            return PixelFormat.Format24bppRgb;
        return PixelFormat.Format1bppIndexed;
    }

    void InsertPicture(string A_0)
    {
        DocPicture picture = null;
        // No picture is created for shape pictures or on the first pass; for an inline shape on
        // the first pass, the bytes are stored on currentShape under property 4111.
        if (PictureTarget.IsShapePicture || IsFirstPass)
        {
            if (IsFirstPass && isInlineShape)
            {
                currentShape.SetProperty(4111, HexToBytes(A_0));
            }
            isBottomLocked = false;
            return;
        }
        // When the last item is a GroupShape and the shape is a non-floating image or a break is
        // pending, the bytes go to the shape under property 4102 instead of becoming a picture.
        if ((CurrentParagraph().LastItem != null) && (currentShape != null)
            && ((currentShape.IsImage() && !currentShape.HasFloatingContent()) || hasPendingBreak)
            && (CurrentParagraph().LastItem is GroupShape))
        {
            currentShape.SetProperty(4102, HexToBytes(A_0));
            isBottomLocked = false;
            return;
        }
        picture = CreatePicture(A_0);
        // Under the same shape condition, a trailing non-group ShapeObject is removed and replaced
        // by the new picture, which takes over the shape's header placement, unless the last token
        // matches the ColumnCollection.b("", 5) string.
        if ((CurrentParagraph().LastItem != null) && (currentShape != null)
            && ((currentShape.IsImage() && !currentShape.HasFloatingContent()) || hasPendingBreak)
            && (CurrentParagraph().LastItem is ShapeObject)
            && !(CurrentParagraph().LastItem is GroupShape)
            && LastToken.ToLower() != ColumnCollection.b("", 5))
        {
            picture.IsHeaderPicture = currentShape.IsInHeader();
            CurrentParagraph().Items.RemoveAt(CurrentParagraph().Items.Count - 1);
        }
        // Inside a defined row, or after that same token, the picture is held in Picture rather
        // than appended to the paragraph.
        if (IsRowDefined || string.Equals(LastToken.ToLower(), ColumnCollection.b("", 5)))
        {
            Picture = picture;
        }
        else
        {
            AppendItem(picture);
        }
        isBottomLocked = false;
    }

    /// <summary>
    /// After removing the listed strings, each pair of characters is parsed as one hex byte; for
    /// example, 0aff gives 0x0A and 0xFF. Integer division drops an odd trailing character, and a
    /// non-hex character makes int.Parse throw FormatException.
    /// </summary>
    byte[] HexToBytes(string A_0)
    {
        A_0 = A_0.Replace(ColumnCollection.b("", 1), string.Empty);
        A_0 = A_0.Replace(ColumnCollection.b("", 1), string.Empty);
        A_0 = A_0.Replace(ColumnCollection.b("", 1), string.Empty);
        byte[] buffer = new byte[A_0.Length / 2];
        int num2 = 0;
        for (int i = 0; i < (A_0.Length / 2); i++)
        {
            string s = A_0.Substring(i * 2, 2);
            int num5 = int.Parse(s, System.Globalization.NumberStyles.HexNumber);
            // Two hex digits are at most 255, so Convert.ToByte cannot overflow here.
            buffer[num2++] = Convert.ToByte(num5);
        }
        Lexer.HasPending(false);
        return buffer;
    }
}
