/*
 * Converts parsed field and text data into document objects: it splits text ranges at paragraph
 * breaks into new paragraphs, builds merge fields, hyperlinks and table-of-contents fields, copies
 * form-field settings, and normalises field code strings. Most methods read shared reader state,
 * such as `builder` for form-field properties, `paragraphState` for character formatting, and
 * `currentParagraph` and `currentPicture`, and they add their results through GetOrCreateParagraph
 * and AppendItem. AppendTableOfContents appends the TOC field, a separator, the child content and
 * then an end mark, so those appends must keep that order. The string helpers work only on their
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// 该方法将文本中的第一个换行符分割到新段落
    /// </summary>
    private void SplitRangeIntoParagraphs(TextRange range, Field field)
    {
        int index = -1;
        string rest = string.Empty;
        TextRange newRange = null;
        Paragraph ownerParagraph = null, newParagraph = null;
        ParagraphItemCollection items = null;
        string text = string.Empty;
        // Line breaks and '\n' are both turned into the paragraph-break text, so one split rule
        // covers all three; the split then uses index + 1, treating the break as a single
        // character.
        text = range.Text.Replace(TextConstants.LineBreak, TextConstants.ParagraphBreak);
        text = text.Replace('\n', '\r');

        // The recursion ends here once no break remains in the range's text.
        if (text.Contains(TextConstants.ParagraphBreak))
        {
            index = text.IndexOf(TextConstants.ParagraphBreak);
            rest = text.Substring(index + 1);
            newRange = range.Clone() as TextRange;

            // Example: "ab" + break + "cd" gives index 2, so the range keeps "ab" and the clone
            // gets "cd". When the break comes first, the range becomes empty and the clone gets
            // the remainder. When the text is only a break, neither branch runs and the check
            // further down clears both.
            if (index > 0)
            {
                newRange.Text = text.Substring(index + 1);
                range.Text = text.Substring(0, index);
            }
            else if (rest != string.Empty)
            {
                newRange.Text = rest;
                range.Text = string.Empty;
            }

            ownerParagraph = range.OwnerParagraph;
            // Cloning the owner keeps its paragraph formatting, and clearing the items leaves
            // newRange as the first item of the new paragraph, which is added to `paragraphs`.
            newParagraph = ownerParagraph.Clone() as Paragraph;

            newParagraph.ClearItems();
            paragraphs.Add(newParagraph);
            newParagraph.Items.Add(newRange);

            // A text that is only a break yields two empty ranges, which gives an empty new
            // paragraph.
            if (text == TextConstants.ParagraphBreak)
            {
                range.Text = string.Empty;
                newRange.Text = string.Empty;
            }

            items = ownerParagraph.Items;
            if (items != null)
            {
                // Items that follow the split range in the original paragraph move to the new
                // paragraph after newRange, so the order of content is kept; `field` is passed
                // through to MoveItemsFrom.
                int itemIndex = items.IndexOf(range);
                newParagraph.MoveItemsFrom(items, itemIndex + 1, field);
            }

            // Each recursion level splits off one more paragraph, so a range holding n breaks ends
            // up spread over n + 1 paragraphs.
            SplitRangeIntoParagraphs(newRange, field);
        }
    }

    private Image LoadEmbeddedImage()
    {
        int key = 12;

        // The resource name comes from BookmarkStart.Decrypt, and the stream is looked up among
        // the calling assembly's manifest resources.
        string resourceName = BookmarkStart.Decrypt(@"panswer.wmf", key);

        Assembly assembly = Assembly.GetCallingAssembly();
        Stream stream = assembly.GetManifestResourceStream(resourceName);

        return Image.FromStream(stream);
    }

    private string ExtractFieldResult(string data, FieldType fieldType)
    {
        string result = string.Empty;
        // Only hyperlink fields produce a result; for any other field type the data is decoded but
        // an empty string is returned.
        const int HeaderLength = 68;
        if (!string.IsNullOrEmpty(data))
        {
            if (data.Contains(BookmarkStart.Decrypt(@"#", 6)))
            {
                // When the marker string is present, the data is cut at its last occurrence plus
                // 48 characters before Base64 decoding.
                data = data.Substring(0, data.LastIndexOf(BookmarkStart.Decrypt(@"#", 6)) + 48);
            }
            byte[] bytes = XmlReaderFactory.DecodeBase64(data);
            if (fieldType == FieldType.FieldHyperlink)
            {
                // The copy starts at byte 44 and takes the total minus 68 bytes, so 24 trailing
                // bytes are left out. For example, 100 bytes copy offsets 44 to 75 (32 bytes).
                // Data of 68 bytes or fewer yields an empty string.
                if (bytes.Length > HeaderLength)
                {
                    int length = bytes.Length - HeaderLength;
                    byte[] content = new byte[length];
                    Array.Copy(bytes, 44, content, 0, length);
                    result = System.Text.Encoding.ASCII.GetString(content, 0, length).Replace(BookmarkStart.Decrypt(@"#", 6), string.Empty);
                }
            }
        }

        return result;
    }

    private string FormatFieldCode(string code)
    {
        // Empty segments between backslashes are kept, so each one still contributes a separator.
        return FormatFieldSwitches(code, false);
    }

    private string FormatFieldSwitches(string code, bool removeEmptyEntries)
    {
        if (code != null)
        {
            code = code.Trim();
        }

        if (string.IsNullOrEmpty(code))
        {
            return string.Empty;
        }

        StringBuilder result = new StringBuilder();
        string[] parts;

        // With removeEmptyEntries, consecutive or edge backslashes produce no segment; without it,
        // each empty segment is kept and joined like the others.
        if (removeEmptyEntries)
        {
            parts = code.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
            parts = code.Split(new char[] { '\\' });
        }

        for (int i = 0; i < parts.Length; i++)
        {
            // Only spaces are trimmed from a segment, so tabs and other whitespace remain.
            result.Append(parts[i].Trim(' '));

            // The separator goes between segments and never after the last one. For example, "a \
            // b" becomes "a", the separator, then "b".
            if (parts.Length > 1 && i < parts.Length - 1)
            {
                result.Append(BookmarkStart.Decrypt(@"TOC", 5));
            }
        }

        return result.ToString();
    }

    private List<object> CollectFieldChildren(FieldNode node)
    {
        List<object> children = new List<object>();

        if (node == null)
        {
            return children;
        }

        // InsertFieldContent runs on every node visited, before that node's children are read.
        InsertFieldContent(node);

        children = node.GetChildren();

        // A nested FieldNode in the second position makes the method descend and return the
        // innermost node's children; TOC nodes stop at their own level.
        if (children.Count > 1 && children[1] is FieldNode && node.GetFieldType() != FieldType.FieldTOC)
        {
            children = CollectFieldChildren(children[1] as FieldNode);
        }

        return children;
    }

    private string StripAndTrim(string text, string value)
    {
        string result = string.Empty;

        // Every occurrence of value is removed before the surrounding whitespace is trimmed.
        result = text.Replace(value, string.Empty);

        return result.Trim();
    }

    private string GetFormattingString(string code)
    {
        string result = string.Empty;
        // The second marker is searched only when the first is absent; the result runs from the
        // marker found to the end of the code, or is empty when neither occurs.
        int index = code.IndexOf(BookmarkStart.Decrypt(@"\", 10));

        if (index == -1)
        {
            index = code.IndexOf(BookmarkStart.Decrypt(@"/", 10));
        }

        if (index > -1)
        {
            result = code.Substring(index);
        }

        return result;
    }

    private void ApplyDropDownField(DropDownFormField dropDownField)
    {
        dropDownField.DefaultDropDownValue = builder.SelectedIndex;
    }

    private void ApplyTextFormField(TextFormField textField)
    {
        // With no exit-macro value and a positive maximum length shorter than the placeholder
        // string, the default text is set to empty, so the default never exceeds the limit.
        // Otherwise it is the exit-macro value or the placeholder.
        if (builder.ExitMacro() == null
            && builder.MaxLength() < BookmarkStart.Decrypt(@"Text", 8).Length
            && builder.MaxLength() != 0)
        {
            textField.DefaultText = string.Empty;
        }
        else
        {
            textField.DefaultText = builder.ExitMacro() != null ? builder.ExitMacro() : BookmarkStart.Decrypt(@"Text", 8);
        }

        // A maximum length of zero or less leaves MaximumLength at the field's existing value.
        if (builder.MaxLength() > 0)
        {
            textField.MaximumLength = builder.MaxLength();
        }

        textField.StringFormat = builder.EntryMacro() != null ? builder.EntryMacro() : string.Empty;
    }

    private void ApplyCheckBoxField(CheckBoxFormField checkBox)
    {
        // Each property is copied directly from the builder.
        checkBox.SizeType = builder.CheckBoxSize();
        checkBox.CheckBoxSize = builder.Size();
        checkBox.Checked = builder.IsDefault();
    }

    private void ApplyCommonFormField(FormField formField)
    {
        // The name is assigned only when no bookmark already uses it; otherwise the field keeps
        // whatever name it had.
        if (builder.Name() != null && document.Bookmarks[builder.Name()] == null)
        {
            formField.Name = builder.Name();
        }

        formField.Help = builder.Label();
        formField.StatusBarHelp = builder.Result();
        formField.MacroOnStart = builder.Format();
        formField.MacroOnEnd = builder.HelpText();
        formField.Enabled = builder.IsEnabled2();
        formField.CalculateOnExit = builder.Calculated();
    }

    private void AddMergeField(string code, string text)
    {
        // Guillemets are stripped to form the field name, for example "«FirstName»" gives
        // "FirstName", while the displayed Text keeps them.
        string fieldName = text.Replace(Convert.ToString('«'), string.Empty).Replace(Convert.ToString('»'), string.Empty);

        MergeField mergeField = GetOrCreateParagraph().AppendField(fieldName, FieldType.FieldMergeField) as MergeField;

        mergeField.Text = text;
        mergeField.Code = code;
        mergeField.FormattingString = GetFormattingString(code);

        ApplyCharacterFormat(mergeField.CharacterFormat, paragraphState);
    }

    private void AppendTableOfContents(FieldNode node)
    {
        // The TOC always starts in a fresh paragraph formatted from the current state.
        currentParagraph = new Paragraph(document);
        ApplyFormatState(GetOrCreateParagraph().Format);

        // The first five characters of the code are dropped; a code shorter than five characters
        // throws ArgumentOutOfRangeException.
        string formattingString = node.GetCode().Substring(5);
        TableOfContent tableOfContent = new TableOfContent(document, formattingString);

        // Any TOC previously set on the document is replaced.
        document.TOC = tableOfContent;
        tableOfContent.FormattingString = formattingString;

        AppendItem(tableOfContent);

        GetOrCreateParagraph().IsTOCPara = true;

        FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
        AppendItem(separator);

        tableOfContent.TOCField.Separator = separator;

        List<object> children = node.GetChildren();
        for (int childIndex = 0; childIndex < children.Count; childIndex++)
        {
            // Children at indexes 0 and 1 share the current paragraph, and each later child starts
            // a new one.
            if (childIndex > 1)
            {
                currentParagraph = new Paragraph(document);
                ApplyFormatState(GetOrCreateParagraph().Format);
            }

            if (children[childIndex] is FieldNode)
            {
                CopyParagraphFormat((children[childIndex] as FieldNode).GetParagraphFormat(), GetOrCreateParagraph().Format);
                // CollectFieldChildren is called for its InsertFieldContent side effect, and its
                // returned list is discarded.
                CollectFieldChildren(children[childIndex] as FieldNode);
                AppendParagraphs(GetOrCreateParagraph());
            }
            else if (children[childIndex] is global::FieldGroup)
            {
                CopyParagraphFormat(node.GetParagraphFormat(), GetOrCreateParagraph().Format);

                List<object> items = (children[childIndex] as global::FieldGroup).GetItems();

                for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
                {
                    if (items[itemIndex] is string)
                    {
                        TextRange textRange = new TextRange(document);
                        textRange.Text = items[itemIndex] as string;

                        // The character-format list is indexed by the child's position, so it
                        // needs an entry at every FieldGroup child index.
                        ApplyCharacterFormat(textRange.CharacterFormat, node.GetCharacterFormats()[childIndex]);

                        AppendItem(textRange);
                    }
                    else
                    {
                        // Items that are not strings are appended as document objects without
                        // added formatting.
                        AppendItem(items[itemIndex] as IDocumentObject);
                    }
                }
            }
        }

        // The end mark closes the field after all child content has been appended.
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);

        AppendItem(fieldEnd);
    }

    private string ExtractBetweenMarkers(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return null;
        }

        // Adding 1 to IndexOf makes start 0 mean that the marker was not found.
        int start = code.IndexOf(BookmarkStart.Decrypt(@"FORMTEXT", 19)) + 1;
        int end = code.LastIndexOf(BookmarkStart.Decrypt(@"FORMTEXT", 19));

        string result = null;

        // With no marker at all, the code is returned trimmed. With two markers, for example at 5
        // and 9, start is 6 and the three characters from 6 to 8 are returned. Otherwise
        // everything after the first marker is returned. Null or empty input returns null.
        if (start == 0 && end == -1)
        {
            result = code.Replace(BookmarkStart.Decrypt(@"FORMTEXT", 19), string.Empty).Trim();
        }
        else if (end > start)
        {
            result = code.Substring(start, end - start);
        }
        else
        {
            result = code.Substring(start);
        }

        return result;
    }

    private void AppendHyperlink(string code, string text, string dataTag)
    {
        // markerEnd is one past the marker's first index; if the marker is absent it is 0, and the
        // later bookmark test then looks only at the first character.
        int markerEnd = code.IndexOf(BookmarkStart.Decrypt(@"HYPERLINK", 12)) + 1;

        string target = ExtractBetweenMarkers(code);

        IField appendedField = GetOrCreateParagraph().AppendField(text, FieldType.FieldHyperlink);

        Field hyperlinkField = appendedField as Field;
        hyperlinkField.Code = code;
        hyperlinkField.RtfDataFieldTag = dataTag;

        Hyperlink hyperlink = new Hyperlink(hyperlinkField);

        // A non-empty data tag that differs from the target extracted from the code takes its
        // place as the target.
        if (!string.IsNullOrEmpty(dataTag) && !target.Equals(dataTag))
        {
            target = dataTag;
        }

        // Targets are classified in this order: e-mail prefix, web prefixes, bookmark switch in
        // the code, and otherwise file path.
        if (target.StartsWith(BookmarkStart.Decrypt(@"mailto", 12)))
        {
            hyperlink.Type = HyperlinkType.EMailLink;
            hyperlink.Uri = target;
        }
        else if (target.StartsWith(BookmarkStart.Decrypt(@"http", 12))
            || target.StartsWith(BookmarkStart.Decrypt("", 12))
            || target.StartsWith(BookmarkStart.Decrypt("", 12))
            || target.StartsWith(BookmarkStart.Decrypt("", 12)))
        {
            hyperlink.Type = HyperlinkType.WebLink;
            hyperlink.Uri = target;

            // A pending picture is attached only to web links and is then cleared, so it is not
            // reused by a later hyperlink.
            if (currentPicture != null)
            {
                hyperlink.PictureToDisplay = currentPicture;
                currentPicture = null;
            }
        }
        else if (code.Substring(0, markerEnd + 1).Contains(BookmarkStart.Decrypt(@"LOCAL", 12))
            || code.Substring(0, markerEnd + 1).Contains(BookmarkStart.Decrypt("", 12)))
        {
            hyperlink.Type = HyperlinkType.Bookmark;
            hyperlink.BookmarkName = target;
        }
        else
        {
            hyperlink.Type = HyperlinkType.FileLink;
            hyperlink.FilePath = target;
        }

        IDocumentObject item = hyperlink.Field;

        // When a separator follows the field, the result items after it are restyled, up to and
        // including the field-end mark.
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
                    ApplyCharacterFormat(textRange.CharacterFormat, paragraphState);

                    // The colour comes from paragraphState.TopBorder, and the underline is Single
                    // only when StrikeState is True.
                    textRange.CharacterFormat.SetTextColor(RtfColor.ToColor(paragraphState.TopBorder));

                    if (paragraphState.StrikeState != ThreeState.True)
                    {
                        textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                    }
                    else
                    {
                        textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    }
                }

                if (item.DocumentObjectType == DocumentObjectType.FieldMark
                    && (item as FieldMark).Type == FieldMarkType.FieldEnd)
                {
                    break;
                }

                item = item.NextSibling;
            }
        }

        // The field object itself also gets the current character formatting.
        ApplyCharacterFormat(hyperlink.Field.CharacterFormat, paragraphState);
    }

    private PixelFormat GetPixelFormat(int bitsPerPixel)
    {
        if (bitsPerPixel == 4)
        {
            return PixelFormat.Format4bppIndexed;
        }

        if (bitsPerPixel == 8)
        {
            return PixelFormat.Format8bppIndexed;
        }

        if (bitsPerPixel == 24)
        {
            return PixelFormat.Format24bppRgb;
        }

        // Any other bit depth, including 1, 16 and 32, falls back to 1bpp indexed.
        return PixelFormat.Format1bppIndexed;
    }
}
