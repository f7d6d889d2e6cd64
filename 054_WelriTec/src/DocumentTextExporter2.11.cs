/*
 * Turns document elements (breaks, text runs, bookmark starts and ends, tables of contents, OLE
 * objects and pictures) into output text built from fragments returned by nyk and joined by the
 * newLine separator. Each method assembles its text in a disposable TextBuffer. The Write methods
 * append the result to the buffer returned by SectionBuffer(), while the Convert methods and
 * FormatBytes return it to the caller. ConvertOleObject sends its picture through ConvertPicture,
 * which chooses the inline or floating path by wrapping style. WriteTableOfContents pushes onto
 * ObjectStack() and ConvertOleObject onto FieldStack(), and both leave that entry in place when
 * they return.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    #region 方法
    /// <summary>
    /// 将Break转化为字符串
    /// </summary>
    private void WriteBreak(Break breakItem)
    {
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            // The opening fragment and the run's character formatting are written before the break
            // marker, so the marker follows that formatting.
            buffer.Append(nyk(20));
            buffer.Append(CharacterFormatToRtf(breakItem.TextRange.CharacterFormat));
            var type = breakItem.BreakType;
            // Page and line breaks both write nyk(21) and column breaks write nyk(22); any other
            // break type adds nothing, leaving only the formatting between the opening and closing
            // fragments.
            switch (type)
            {
                case BreakType.PageBreak:
                    buffer.Append(newLine + nyk(21));
                    break;
                case BreakType.ColumnBreak:
                    buffer.Append(newLine + nyk(22));
                    break;
                case BreakType.LineBreak:
                    buffer.Append(newLine + nyk(21));
                    break;
                default:
                    break;
            }
            buffer.Append(nyk(23));
            SectionBuffer().Append(buffer.ToString());
        }
    }

    /// <summary>
    /// 将文本范围转化为字符串
    /// </summary>
    private string ConvertText(TextRange textRange)
    {
        textRange.Text = textRange.Text.Replace('\u0002'.ToString(), string.Empty);
        if (textRange.Text == string.Empty)
        {
            return string.Empty;
        }
        var text = NormalizeNewlines(textRange.Text);
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            var lineBreak = '\r';
            // With no '\r' in the normalized text, the whole text is escaped and written as a
            // single run in the range's formatting.
            if (text.IndexOf(lineBreak) == -1)
            {
                buffer.Append(FormatRun(textRange.CharacterFormat, EscapeText(text)));
                return buffer.ToString();
            }
            // Break runs use the owning paragraph's break formatting, or the document default when
            // the range has no paragraph.
            var breakFormat = (textRange.OwnerParagraph == null)
                ? document.DefCharFormat
                : textRange.OwnerParagraph.BreakCharacterFormat;
            // The text is consumed from the front: "ab\rcd" gives run "ab", then one break run for
            // the '\r', then run "cd" once IndexOf returns -1.
            while (text.Length != 0)
            {
                var index = text.IndexOf(lineBreak);
                if (index == 0)
                {
                    // Each '\r' becomes its own run of newLine plus nyk(8), so consecutive
                    // carriage returns produce one break run apiece.
                    buffer.Append(FormatRun(breakFormat, newLine + nyk(8)));
                    text = text.Remove(0, 1);
                    continue;
                }
                if (index == -1)
                {
                    // With no further '\r', the rest of the text forms the final part.
                    index = text.Length;
                }
                var part = text.Substring(0, index);
                buffer.Append(FormatRun(textRange.CharacterFormat, EscapeText(part)));
                text = text.Remove(0, index);
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// 将书签结尾转化为字符串
    /// </summary>
    private void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            buffer.Append(nyk(16));
            buffer.Append((newLine + nyk(16) + newLine + nyk(16)));
            // Unlike the bookmark start, the end writes only its name between the fixed fragments,
            // with no column range.
            buffer.Append(bookmarkEnd.Name);
            buffer.Append(nyk(16));
            buffer.Append(Environment.NewLine);
            SectionBuffer().Append(buffer.ToString());
        }
    }

    /// <summary>
    /// 将书签转化为字符串
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart bookmarkStart)
    {
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            buffer.Append(nyk(16));
            buffer.Append((newLine + nyk(16) + newLine + nyk(16)));
            buffer.Append(bookmarkStart.Name);
            // Negative column values are skipped. ColumnFirst is written as is and ColumnLast plus
            // one, so columns 0 and 2 are written as 0 and 3.
            if (bookmarkStart.ColumnFirst >= 0)
            {
                buffer.Append((newLine + nyk(16) + bookmarkStart.ColumnFirst));
            }
            if (bookmarkStart.ColumnLast >= 0)
            {
                buffer.Append((newLine + nyk(16) + (bookmarkStart.ColumnLast + 1)));
            }
            buffer.Append(nyk(16));
            buffer.Append(Environment.NewLine);
            SectionBuffer().Append(buffer.ToString());
        }
    }

    /// <summary>
    /// 将目录转化为字符串
    /// </summary>
    private void WriteTableOfContents(TableOfContent tableOfContent)
    {
        // The table of contents is pushed before any text is written, and this method does not pop
        // it.
        ObjectStack().Push(tableOfContent);
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            buffer.Append(Environment.NewLine);
            buffer.Append((nyk(13) + newLine + nyk(13)));
            // A locked TOC field adds one extra fragment after the opening group.
            if (tableOfContent.TOCField.IsLocked)
            {
                buffer.Append((newLine + nyk(13)));
            }
            buffer.Append((newLine + nyk(14)));
            buffer.Append((nyk(15) + newLine + nyk(14) + newLine + nyk(15)));
            string value = tableOfContent.TOCField.Value;
            buffer.Append(CharacterFormatToRtf(tableOfContent.TOCField.CharacterFormat));
            buffer.Append(nyk(15));
            buffer.Append(value);
            // Every newLine in the formatting string is doubled, so one separator becomes two,
            // while the field value before it is written unchanged.
            buffer.Append(tableOfContent.FormattingString.Replace(newLine, (newLine + newLine)));
            SectionBuffer().Append(buffer.ToString());
        }
    }

    /// <summary>
    /// 将OLE对象转化为字符串
    /// </summary>
    private string ConvertOleObject(DocOleObject oleObject)
    {
        // A missing object, picture or native data yields an empty string before anything is
        // pushed or written.
        if (oleObject == null)
        {
            return string.Empty;
        }
        if (oleObject.OlePicture == null)
        {
            return string.Empty;
        }
        if (oleObject.NativeData == null)
        {
            return string.Empty;
        }
        var field = new Field(document);
        field.Type = FieldType.FieldEmbed;
        // An embed-type field is pushed on the field stack, and this method does not pop it.
        FieldStack().Push(field);
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            buffer.Append((nyk(12) + newLine + nyk(12)));
            if (oleObject.LinkType == OleLinkType.Embed)
            {
                buffer.Append((newLine + nyk(12)));
            }
            // Width and height are multiplied by 20 and rounded; a width of 10.33 gives 206.6,
            // written as 207.
            buffer.Append((newLine + nyk(12) + Math.Round((oleObject.OlePicture.Width * 20f))));
            buffer.Append((newLine + nyk(12) + Math.Round((oleObject.OlePicture.Height * 20f))));
            var objectType = oleObject.ObjectType;
            // The object type block is written only when the type is non-empty.
            if (!string.IsNullOrEmpty(objectType))
            {
                buffer.Append((nyk(12) + newLine + nyk(12) + newLine + nyk(12) + objectType + nyk(12)));
            }
            buffer.Append((nyk(12) + newLine + nyk(12) + newLine + nyk(12)));
            // The bytes returned by dgq() are written as text through FormatBytes, followed by the
            // picture from ConvertPicture.
            buffer.Append(FormatBytes(oleObject.dgq()));
            buffer.Append(nyk(12));
            buffer.Append((nyk(12) + newLine + nyk(12)));
            buffer.Append(ConvertPicture(oleObject.OlePicture));
            buffer.Append(nyk(12));
            buffer.Append(nyk(12));
            buffer.Append(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// 将字节转化为字符串
    /// </summary>
    internal static string FormatBytes(byte[] data)
    {
        // Null and zero-length arrays both give an empty string.
        if (data == null || data.Length == 0)
        {
            return string.Empty;
        }
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            for (int index = 0; index < data.Length; index++)
            {
                // Each byte is formatted with nyk(12) as its format string, and the results are
                // joined with no separator.
                buffer.Append(data[index].ToString(nyk(12)));
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// 将图片转化为字符串
    /// </summary>
    private string ConvertPicture(DocPicture picture)
    {
        // Only the Inline wrapping style takes the inline path; every other style is written as a
        // floating picture.
        if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return ConvertInlinePicture(picture);
        }
        return ConvertFloatingPicture(picture);
    }

    /// <summary>
    /// 将浮动图片转化为字符串
    /// </summary>
    private string ConvertFloatingPicture(DocPicture picture)
    {
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            buffer.Append(nyk(15));
            buffer.Append(CharacterFormatToRtf(picture.PictureCharacterFormat));
            buffer.Append((nyk(15) + newLine + nyk(15)));
            buffer.Append((nyk(15) + newLine + nyk(15) + newLine + nyk(15)));
            // Size is scaled by 20 and by the percentage scale before rounding; width 100 at 50
            // percent gives 100 × 20 × 50 / 100 = 1000.
            var width = (int)Math.Round((double)(picture.Width * 20f * picture.WidthScale / 100f));
            var height = (int)Math.Round((double)(picture.Height * 20f * picture.HeightScale / 100f));
            // Position and the scaled size are formatted together, so the size passed here already
            // includes the scale factors.
            buffer.Append(FormatPosition(picture.HorizontalPosition, picture.VerticalPosition, width, height));
            if (picture.IsHeaderPicture)
            {
                buffer.Append((newLine + nyk(15)));
            }
            else
            {
                buffer.Append((newLine + nyk(15)));
            }
            // Only the Page, Margin and Column horizontal origins add a fragment; any other origin
            // adds none.
            if (picture.HorizontalOrigin == HorizontalOrigin.Page)
            {
                buffer.Append((newLine + nyk(15)));
            }
            else if (picture.HorizontalOrigin == HorizontalOrigin.Margin)
            {
                buffer.Append((newLine + nyk(15)));
            }
            else if (picture.HorizontalOrigin == HorizontalOrigin.Column)
            {
                buffer.Append((newLine + nyk(15)));
            }
            // Likewise, only the Page, Margin and Paragraph vertical origins add a fragment.
            if (picture.VerticalOrigin == VerticalOrigin.Page)
            {
                buffer.Append((newLine + nyk(15)));
            }
            else if (picture.VerticalOrigin == VerticalOrigin.Margin)
            {
                buffer.Append((newLine + nyk(15)));
            }
            else if (picture.VerticalOrigin == VerticalOrigin.Paragraph)
            {
                buffer.Append((newLine + nyk(15)));
            }
            buffer.Append(FormatTextWrapping(picture.TextWrappingStyle, picture.TextWrappingType));
            if (picture.IsUnderText)
            {
                buffer.Append((newLine + nyk(15)));
            }
            else
            {
                buffer.Append((newLine + nyk(15)));
            }
            // The serialized picture is written as the value labeled by nyk(15), then the group is
            // closed and a line break is added.
            buffer.Append(ComposeLabeledValue(nyk(15), SerializePicture(picture)));
            buffer.Append(nyk(15));
            buffer.Append(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// 将嵌入图片转化为字符串
    /// </summary>
    private string ConvertInlinePicture(DocPicture picture)
    {
        string result;
        using (var buffer = new DocumentTextExporter2.TextBuffer())
        {
            buffer.Append(nyk(11));
            buffer.Append(CharacterFormatToRtf(picture.PictureCharacterFormat));
            // Metafiles write only the picture data, while other images wrap the picture
            // description and the picture data each in their own fragment group.
            if (picture.IsMetaFile)
            {
                buffer.Append(SerializePictureData(picture));
            }
            else
            {
                buffer.Append((nyk(11) + newLine + nyk(11)));
                buffer.Append(SerializePicture(picture));
                buffer.Append(nyk(11));
                buffer.Append((nyk(11) + newLine + nyk(11)));
                buffer.Append(SerializePictureData(picture));
                buffer.Append(nyk(11));
            }
            buffer.Append(nyk(11));
            result = buffer.ToString();
        }
        return result;
    }
    #endregion
}
