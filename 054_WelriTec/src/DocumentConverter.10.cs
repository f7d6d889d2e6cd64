/*
 * Turns parsed field data into document objects on the paragraph returned by whg() or in
 * currentParagraph. It splits text runs at a marker into extra pending paragraphs, builds merge,
 * hyperlink and table-of-contents fields, and copies form-field settings from formFieldSource. It
 * also parses switch strings and hyperlink targets and maps bit depths to pixel formats. The
 * methods share the converter's state: document, currentParagraph, PendingParagraphs,
 * formFieldSource, pendingPicture and CurrentBuilder, whose run settings format each new text
 * range and field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec;
using System.Drawing.Imaging;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.IO;

internal partial class DocumentConverter
    : IDisposable
{
    /// <summary>
    /// First rewrites FieldKeys.uvb as FieldKeys.uvy and line feeds as carriage returns. If a
    /// marker remains, the text before the first marker stays in textRange and the text after it
    /// moves into a clone, which goes into a cloned paragraph added to PendingParagraphs. The
    /// method then recurses on the clone, so each further marker yields one more paragraph.
    /// </summary>
    private void SplitTextRangeByMarker(TextRange textRange, Field field)
    {
        int index;
        string rest;
        TextRange range;
        Paragraph item = null;
        string text = string.Empty;
        text = textRange.Text.Replace(FieldKeys.uvb, FieldKeys.uvy);
        
        text = text.Replace('\n', '\r');
        if (text.Contains(FieldKeys.uvy))
        {
            index = text.IndexOf(FieldKeys.uvy);
            // Skips exactly one character past the marker. For "ab" + marker + "cd" with a
            // one-character marker, index is 2, textRange keeps "ab" and range gets "cd".
            rest = text.Substring(index + 1);
            range = textRange.Clone() as TextRange;
            if (index > 0)
            {
                range.Text = text.Substring(index + 1);
                textRange.Text = text.Substring(0, index);
            }
            else if (rest != string.Empty)
            {
                range.Text = rest;
                textRange.Text = string.Empty;
            }
            item = textRange.OwnerParagraph;
            Paragraph paragraph = item.Clone() as Paragraph;
            paragraph.adph();
            this.PendingParagraphs.Add(paragraph);
            paragraph.Items.Add(range);
            if (text == FieldKeys.uvy)
            {
                textRange.Text = string.Empty;
                range.Text = string.Empty;
            }
            ParagraphItemCollection items = item.Items;
            if (items != null)
            {
                // IndexOf gives -1 when textRange is not in the list, so the position passed on
                // becomes 0.
                int position = items.IndexOf(textRange);
                paragraph.adnv(items, position + 1, field);
            }
            // The clone already holds normalized text, so the replacements in the recursive call
            // change nothing more. Recursion stops once the remainder has no marker, which
            // includes the emptied marker-only case.
            this.SplitTextRangeByMarker(range, field);
        }
    }

    /// <summary>
    /// Reads the manifest resource named by BookmarkStart.b for key 0x12 from the assembly of the
    /// method that called this one, and decodes it as an image.
    /// </summary>
    private Image LoadEmbeddedImage()
    {
        string manifestResourceName = BookmarkStart.b("", 0x12);
        Assembly callingAssembly = Assembly.GetCallingAssembly();
        Stream manifestResourceStream = callingAssembly.GetManifestResourceStream(manifestResourceName);
        return Image.FromStream(manifestResourceStream);
    }

    /// <summary>
    /// Returns an empty string for null or empty data and for every field type except
    /// FieldHyperlink. For hyperlinks, the data is turned into bytes by XmlReaderFactory.cnn and
    /// part of those bytes is read as ASCII.
    /// </summary>
    private string ExtractFieldValue(string data, FieldType fieldType)
    {
        string empty = string.Empty;
        if (string.IsNullOrEmpty(data))
        {
            return empty;
        }
        if (data.Contains(BookmarkStart.b("", 0xe)))
        {
            // Keeps everything up to 0x30 characters past the last occurrence of the key. With the
            // key at index 10, the first 58 characters remain.
            data = data.Substring(0, data.LastIndexOf(BookmarkStart.b("", 0xe)) + 0x30);
        }
        byte[] bytes = XmlReaderFactory.cnn(data);
        if (fieldType == FieldType.FieldHyperlink)
        {
            // Only byte arrays longer than 0x44 yield text. The copy takes bytes.Length minus 0x44
            // bytes starting at offset 0x2c, so 100 bytes give 32 bytes, offsets 44 through 75,
            // before occurrences of the key are removed.
            int index = 0x44;
            if (bytes.Length > index)
            {
                int length = bytes.Length - index;
                byte[] destinationArray = new byte[length];
                Array.Copy(bytes, 0x2c, destinationArray, 0, length);
                empty = Encoding.ASCII.GetString(destinationArray, 0, length).Replace(BookmarkStart.b("", 0xe), string.Empty);
            }
        }
        return empty;
    }

    /// <summary>
    /// Empty segments between backslashes are dropped.
    /// </summary>
    private string BuildSwitchString(string value)
    {
        return this.BuildSwitchStringWithOptions(value, false);
    }

    /// <summary>
    /// Trims the value, splits it on backslashes, trims spaces from each part, and joins the parts
    /// with the separator from BookmarkStart.b for key 1. The separator goes only between parts,
    /// never after the last. "a \\ b\\\\c" gives a, b, c. With keepEmptyParts set, the empty part
    /// between the doubled backslashes is kept and adds an extra separator.
    /// </summary>
    private string BuildSwitchStringWithOptions(string value, bool keepEmptyParts)
    {
        StringBuilder builder = null;
        string[] strArray = null;
        value = value.Trim();
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        if (!keepEmptyParts)
        {
            strArray = value.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
            strArray = value.Split(new char[] { '\\' });
        }
        int index = 0;
        int length = strArray.Length;
        while (index < length)
        {
            builder.Append(strArray[index].Trim(new char[] { ' ' }));
            if ((length > 1) && (index < (length - 1)))
            {
                builder.Append(BookmarkStart.b("", 1));
            }
            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Inserts the node's field and returns its child list. If the second child is a nested
    /// FieldNode and this node is not a TOC, it descends and returns the innermost list, so each
    /// nested field along the way is inserted. A null node gives an empty list.
    /// </summary>
    private List<object> CollectFieldChildren(FieldNode node)
    {
        List<object> list = new List<object>();
        if (node != null)
        {
            this.InsertField(node);
            list = node.wpb();
            if ((list.Count > 1) && (list[1] is FieldNode) && (node.wpd() != FieldType.FieldTOC))
            {
                list = this.CollectFieldChildren(list[1] as FieldNode);
            }
        }
        return list;
    }

    /// <summary>
    /// Removes every occurrence of part, then trims surrounding whitespace.
    /// </summary>
    private string RemoveAndTrim(string value, string part)
    {
        return value.Replace(part, string.Empty).Trim();
    }

    /// <summary>
    /// Returns the tail of code starting at the first occurrence of the key, with the key itself at
    /// the start of the result, or an empty string when the key is absent.
    /// </summary>
    private string ExtractFormattingString(string code)
    {
        string str = string.Empty;
        int index = code.IndexOf(BookmarkStart.b("", 0x12));
        if (index == -1)
        {
            index = code.IndexOf(BookmarkStart.b("", 0x12));
        }
        if (index > -1)
        {
            str = code.Substring(index);
        }
        return str;
    }

    private void ApplyDropDownFormField(DropDownFormField formField)
    {
        // The drop-down default comes straight from the source's wnn value.
        formField.DefaultDropDownValue = this.formFieldSource.wnn;
    }

    private void ApplyTextFormField(TextFormField formField)
    {
        // With no source text and a nonzero maximum length shorter than the placeholder, the
        // default text is left empty instead of the placeholder. For example, a placeholder of
        // length 5 and a maximum length of 3 give empty text. Otherwise the source text is used,
        // or the placeholder if there is none.
        if ((this.formFieldSource.wnx() == null) && (this.formFieldSource.wnu() < BookmarkStart.b("", 4).Length) && (this.formFieldSource.wnu() != 0))
        {
            formField.DefaultText = string.Empty;
        }
        else
        {
            formField.DefaultText = this.formFieldSource.wnx() != null ? this.formFieldSource.wnx() : BookmarkStart.b("", 4);
        }
        // Zero or negative lengths leave MaximumLength as it was.
        if (this.formFieldSource.wnu() > 0)
        {
            formField.MaximumLength = this.formFieldSource.wnu();
        }
        // A null source format becomes an empty string.
        formField.StringFormat = this.formFieldSource.wnv() != null ? this.formFieldSource.wnv() : string.Empty;
    }

    private void ApplyCheckBoxFormField(CheckBoxFormField formField)
    {
        formField.SizeType = this.formFieldSource.wnz();
        formField.CheckBoxSize = this.formFieldSource.woa();
        formField.Checked = this.formFieldSource.wnq();
    }

    private void ApplyFormField(FormField formField)
    {
        // The name is applied only when the source has one and the document has no bookmark of
        // that name. The other properties are copied unconditionally.
        if ((this.formFieldSource.wnt() != null) && (this.document.Bookmarks[this.formFieldSource.wnt()] == null))
        {
            formField.Name = this.formFieldSource.wnt();
        }
        formField.Help = this.formFieldSource.woe();
        formField.StatusBarHelp = this.formFieldSource.wob();
        formField.MacroOnStart = this.formFieldSource.wnr();
        formField.MacroOnEnd = this.formFieldSource.woc();
        formField.Enabled = this.formFieldSource.wnw();
        formField.CalculateOnExit = this.formFieldSource.wod();
    }

    private void InsertMergeField(string code, string text)
    {
        // The merge field's name is the display text with its guillemets removed, so «City» gives
        // City.
        string mergeFieldName = text.Replace('«'.ToString(), string.Empty).Replace('»'.ToString(), string.Empty);
        MergeField mergeField = this.whg().AppendField(mergeFieldName, FieldType.FieldMergeField) as MergeField;
        mergeField.Text = text;
        mergeField.Code = code;
        mergeField.FormattingString = this.ExtractFormattingString(code);
        this.ApplyRunFormat(mergeField.CharacterFormat, this.CurrentBuilder);
    }

    /// <summary>
    /// Writes a table of contents. It starts a fresh paragraph, creates the TableOfContent from the
    /// node's code minus its first five characters, registers it as document.TOC, and appends the
    /// field and its separator mark. It then writes each child and finally a FieldEnd mark into
    /// whatever paragraph is current at the end.
    /// </summary>
    private void WriteFieldContent(FieldNode node)
    {
        int index;
        List<object> list;
        int itemIndex;
        this.currentParagraph = new Paragraph(this.document);
        this.DisableWidowControl(this.whg().Format);
        string str = node.woy().Substring(5);
        TableOfContent content = new TableOfContent(this.document, str);
        this.document.TOC = content;
        content.FormattingString = str;
        this.AppendItem(content);
        this.whg().IsTOCPara = true;
        FieldMark mark = new FieldMark(this.document, FieldMarkType.FieldSeparator);
        this.AppendItem(mark);
        content.TOCField.Separator = mark;
        for (index = 0; index < node.wpb().Count; index++)
        {
            // Children 0 and 1 share the first paragraph; each later child starts a new one.
            if (index > 1)
            {
                this.currentParagraph = new Paragraph(this.document);
                this.DisableWidowControl(this.whg().Format);
            }
            if (node.wpb()[index] is FieldNode)
            {
                // A nested field takes its own paragraph format, goes through
                // CollectFieldChildren, and then BuildSectionContent builds from the paragraph
                // whg() returns.
                this.CopyParagraphFormat((node.wpb()[index] as FieldNode).wpe(), this.whg().Format);
                this.CollectFieldChildren(node.wpb()[index] as FieldNode);
                this.BuildSectionContent(this.whg());
                continue;
            }
            if (node.wpb()[index] is FieldGroup)
            {
                this.CopyParagraphFormat(node.wpe(), this.whg().Format);
                list = (node.wpb()[index] as FieldGroup).wpl();
                for (itemIndex = 0; itemIndex < list.Count; itemIndex++)
                {
                    if (list[itemIndex] is string)
                    {
                        TextRange textRange = new TextRange(this.document);
                        textRange.Text = list[itemIndex] as string;
                        // The run format is looked up by the child index, not the item index, so
                        // every string in one group gets the same format.
                        this.ApplyRunFormat(textRange.CharacterFormat, node.wpa()[index]);
                        this.AppendItem(textRange);
                        continue;
                    }
                    // Items that are not strings are appended as document objects. A value that is
                    // not an IDocumentObject reaches AppendItem as null.
                    this.AppendItem(list[itemIndex] as IDocumentObject);
                }
            }
        }
        FieldMark endMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
        this.AppendItem(endMark);
    }

    /// <summary>
    /// With the key absent, start is 0 and end is -1, so the whole code is used with the key
    /// removed and trimmed. With the key at 10 and 20, characters 11 through 19 are returned. With
    /// a single occurrence, end is less than start and the tail after the key is returned.
    /// </summary>
    private string ExtractHyperlinkTarget(string code)
    {
        string str = null;
        if (!string.IsNullOrEmpty(code))
        {
            int start = code.IndexOf(BookmarkStart.b("", 14)) + 1;
            int end = code.LastIndexOf(BookmarkStart.b("", 14));
            if ((start == 0) && (end == -1))
            {
                str = code.Replace(BookmarkStart.b("", 14), string.Empty).Trim();
            }
            else if (end > start)
            {
                str = code.Substring(start, end - start);
            }
            else
            {
                str = code.Substring(start);
            }
            return str;
        }
        return null;
    }

    private void InsertHyperlink(string code, string text, string dataFieldTag)
    {
        IDocumentObject item;
        // One past the first occurrence of the key, or 0 when it is absent. The bookmark test
        // below looks at characters up to num inclusive.
        int num = code.IndexOf(BookmarkStart.b("", 0)) + 1;
        string target = this.ExtractHyperlinkTarget(code);
        WelriTec.Interface.IField appendedField = this.whg().AppendField(text, FieldType.FieldHyperlink);
        WelriTec.Fields.Field hyperlinkField = appendedField as WelriTec.Fields.Field;
        hyperlinkField.Code = code;
        hyperlinkField.RtfDataFieldTag = dataFieldTag;
        Hyperlink link = new Hyperlink(hyperlinkField);
        // A non-empty data field tag takes the place of the target parsed from the code.
        if (!string.IsNullOrEmpty(dataFieldTag) && !target.Equals(dataFieldTag))
        {
            target = dataFieldTag;
        }
        if (target.StartsWith(BookmarkStart.b("", 0)))
        {
            link.Type = HyperlinkType.EMailLink;
            link.Uri = target;
        }
        else if (target.StartsWith(BookmarkStart.b("", 0)) || target.StartsWith(BookmarkStart.b("", 0)) || target.StartsWith(BookmarkStart.b("", 0)) || target.StartsWith(BookmarkStart.b("", 0)))
        {
            link.Type = HyperlinkType.WebLink;
            link.Uri = target;
            // A pending picture is attached to the first web link that follows and then cleared,
            // so it is used only once.
            if (this.pendingPicture != null)
            {
                link.PictureToDisplay = this.pendingPicture;
                this.pendingPicture = null;
            }
        }
        else if (code.Substring(0, num + 1).Contains(BookmarkStart.b("", 0)) || code.Substring(0, num + 1).Contains(BookmarkStart.b("", 0)))
        {
            link.Type = HyperlinkType.Bookmark;
            link.BookmarkName = target;
        }
        else
        {
            link.Type = HyperlinkType.FileLink;
            link.FilePath = target;
        }
        item = link.Field;
        // If the field is directly followed by a FieldMark of the default mark type, each
        // TextRange from the item after that mark up to the FieldEnd mark is reformatted. Each
        // gets the builder's run format and border, and is underlined only when wjk is
        // TriState.True; any other value removes the underline.
        if ((item.NextSibling != null) && (item.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark) && ((item.NextSibling as FieldMark).Type == default(FieldMarkType)))
        {
            item = item.NextSibling.NextSibling;
            while (item != null)
            {
                if (item.DocumentObjectType == DocumentObjectType.TextRange)
                {
                    TextRange range = item as TextRange;
                    this.ApplyRunFormat(range.CharacterFormat, this.CurrentBuilder);
                    range.CharacterFormat.ajpv(BorderSpec.wqg(this.CurrentBuilder.wjo));
                    if (this.CurrentBuilder.wjk == TriState.True)
                    {
                        range.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    }
                    else
                    {
                        range.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
                    }
                }
                else if ((item.DocumentObjectType == DocumentObjectType.FieldMark) && ((item as FieldMark).Type == FieldMarkType.FieldEnd))
                {
                    break;
                }
                item = item.NextSibling;
            }
        }
        // The field itself also takes the builder's run format.
        this.ApplyRunFormat(link.Field.CharacterFormat, this.CurrentBuilder);
    }

    private PixelFormat ToPixelFormat(int bitsPerPixel)
    {
        // Only 1, 4, 8 and 24 bits per pixel have their own format. Any other depth, such as 16 or
        // 32, falls back to 1bpp indexed.
        switch (bitsPerPixel)
        {
            case 1:
                return PixelFormat.Format1bppIndexed;

            case 4:
                return PixelFormat.Format4bppIndexed;

            case 8:
                return PixelFormat.Format8bppIndexed;

            case 0x18:
                return PixelFormat.Format24bppRgb;
        }
        return PixelFormat.Format1bppIndexed;
    }
}
