/*
 * Converts document elements (text runs, bookmark starts and ends, table-of-contents fields, OLE
 * objects and pictures) into markup strings built in TextBuffer instances from controlPrefix,
 * fragments returned by ClipboardData.b and the elements' own values. Text runs, OLE objects and
 * pictures are returned as strings for the caller to place, while bookmarks and the table of
 * contents are appended straight to the buffer from GetSectionBuffer. WriteTableOfContents pushes
 * onto GetScopes and RenderOleObject pushes a Field onto GetFieldStack; neither pops here, so
 * later code sees them as the enclosing context. RenderOleObject reaches the picture methods
 * through RenderPicture.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// Splits the run at each '\r' after line-break normalization. Text between breaks uses the
    /// range's own format and goes through EncodeText, while each break becomes a separate run in
    /// the break format. For example, "ab\rc" yields run("ab"), a break run, then run("c").
    /// </summary>
    private string RenderTextRange(TextRange textRange)
    {
        int key = 11;
        textRange.Text = textRange.Text.Replace('\u0002'.ToString(), string.Empty);
        if (textRange.Text == string.Empty)
        {
            return string.Empty;
        }
        string text = NormalizeLineBreaks(textRange.Text);
        using (TextBuffer buffer = new TextBuffer())
        {
            char lineBreak = '\r';
            // Fast path: with no break, the whole text becomes a single run in the range's format.
            if (text.IndexOf(lineBreak) == -1)
            {
                buffer.AppendText(BuildCharacterRun(textRange.CharacterFormat, EncodeText(text)));
                return buffer.ToString();
            }
            // A range with no owner paragraph falls back to the document's default character
            // format for its breaks.
            CharacterFormat breakFormat = textRange.OwnerParagraph != null
                ? textRange.OwnerParagraph.BreakCharacterFormat
                : document.DefCharFormat;
            // Each pass consumes at least one character, so the loop ends. Tracing "ab\rc": index
            // 2 emits "ab" and leaves "\rc"; index 0 emits a break and leaves "c"; index -1
            // becomes 1, emits "c" and leaves "".
            do
            {
                int index = text.IndexOf(lineBreak);
                if (index == 0)
                {
                    buffer.AppendText(BuildCharacterRun(breakFormat, controlPrefix + ClipboardData.b("", key)));
                    text = text.Remove(0, 1);
                }
                else
                {
                    // After the last break there is no '\r' left, so the rest of the text is taken
                    // as the final segment.
                    if (index == -1)
                    {
                        index = text.Length;
                    }
                    buffer.AppendText(BuildCharacterRun(textRange.CharacterFormat, EncodeText(text.Substring(0, index))));
                    text = text.Remove(0, index);
                }
            }
            while (text.Length != 0);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Builds the entry in a private buffer and appends it to the section buffer in one call,
    /// ending with a newline.
    /// </summary>
    private void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        int key = 11;
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(controlPrefix + ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
            buffer.AppendText(bookmarkEnd.Name);
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            GetSectionBuffer().AppendText(buffer.ToString());
        }
    }

    /// <summary>
    /// Same layout as WriteBookmarkEnd, plus optional column bounds between the name and the
    /// closing fragment.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart bookmarkStart)
    {
        int key = 15;
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(controlPrefix + ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
            buffer.AppendText(bookmarkStart.Name);
            // A negative ColumnFirst or ColumnLast leaves that bound out.
            if (bookmarkStart.ColumnFirst >= 0)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key) + bookmarkStart.ColumnFirst);
            }
            if (bookmarkStart.ColumnLast >= 0)
            {
                // ColumnLast is written one higher than stored, while ColumnFirst is written as
                // is. ColumnFirst 0 and ColumnLast 2 are written as 0 and 3.
                buffer.AppendText(controlPrefix + ClipboardData.b("", key) + (bookmarkStart.ColumnLast + 1));
            }
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            GetSectionBuffer().AppendText(buffer.ToString());
        }
    }

    private void WriteTableOfContents(TableOfContent tableOfContent)
    {
        int key = 10;
        // The table of contents is pushed as a scope and not popped here. The output likewise ends
        // with the formatting string and no closing fragment, so later code finishes the element.
        GetScopes().Push(tableOfContent);
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(Environment.NewLine);
            buffer.AppendText(ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
            // A locked TOC field adds one extra fragment before the remaining header.
            if (tableOfContent.TOCField.IsLocked)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            buffer.AppendText(string.Concat(
                ClipboardData.b("", key),
                controlPrefix,
                ClipboardData.b("", key),
                controlPrefix,
                ClipboardData.b("", key)));
            buffer.AppendText(BuildCharacterStyle(tableOfContent.TOCField.CharacterFormat));
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(tableOfContent.TOCField.Value);
            // Every controlPrefix inside the formatting string is doubled before it is written. A
            // string containing one prefix is written with two.
            buffer.AppendText(tableOfContent.FormattingString.Replace(controlPrefix, controlPrefix + controlPrefix));
            GetSectionBuffer().AppendText(buffer.ToString());
        }
    }

    /// <summary>
    /// Returns an empty string, before anything is pushed, when the object, its picture or its
    /// native data is missing. Otherwise it pushes an embed field and writes the size, the optional
    /// type, the data from dha() and the picture.
    /// </summary>
    private string RenderOleObject(DocOleObject oleObject)
    {
        int key = 3;
        if (oleObject == null || oleObject.OlePicture == null || oleObject.NativeData == null)
        {
            return string.Empty;
        }
        Field field = new Field(document);
        field.Type = FieldType.FieldEmbed;
        // The field stays on GetFieldStack after this method returns.
        GetFieldStack().Push(field);
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
            if (oleObject.LinkType == OleLinkType.Embed)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            // Width and height are multiplied by 20 and rounded. A 72-unit wide picture is written
            // as 1440.
            buffer.AppendText(controlPrefix + ClipboardData.b("", key) + Math.Round(oleObject.OlePicture.Width * 20f));
            buffer.AppendText(controlPrefix + ClipboardData.b("", key) + Math.Round(oleObject.OlePicture.Height * 20f));
            string objectType = oleObject.ObjectType;
            // Null or empty object types are omitted along with their surrounding fragments.
            if (!string.IsNullOrEmpty(objectType))
            {
                buffer.AppendText(string.Concat(
                    ClipboardData.b("", key),
                    controlPrefix,
                    ClipboardData.b("", key),
                    controlPrefix,
                    ClipboardData.b("", key),
                    objectType,
                    ClipboardData.b("", key)));
            }
            buffer.AppendText(string.Concat(
                ClipboardData.b("", key),
                controlPrefix,
                ClipboardData.b("", key),
                controlPrefix,
                ClipboardData.b("", key)));
            // The bytes from dha() are written as text through ToHexString. An empty array adds
            // nothing.
            buffer.AppendText(ToHexString(oleObject.dha()));
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
            // The preview picture goes through RenderPicture, so a non-inline OLE picture is
            // rendered as a floating one.
            buffer.AppendText(RenderPicture(oleObject.OlePicture));
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Returns an empty string for null or empty input. Otherwise it formats each byte with the
    /// same format string from ClipboardData.b and joins the results in array order.
    /// </summary>
    internal static string ToHexString(byte[] data)
    {
        int key = 9;
        if (data == null || data.Length == 0)
        {
            return string.Empty;
        }
        using (TextBuffer buffer = new TextBuffer())
        {
            for (int i = 0; i < data.Length; i++)
            {
                buffer.AppendText(data[i].ToString(ClipboardData.b("", key)));
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Every wrapping style other than Inline takes the floating path.
    /// </summary>
    private string RenderPicture(DocPicture picture)
    {
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            return RenderFloatingPicture(picture);
        }
        return RenderInlinePicture(picture);
    }

    /// <summary>
    /// Writes the character style, then size and position, then anchor origins, wrapping and
    /// layering, and finally the picture data wrapped by WrapBetween.
    /// </summary>
    private string RenderFloatingPicture(DocPicture picture)
    {
        int key = 14;
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(BuildCharacterStyle(picture.PictureCharacterFormat));
            buffer.AppendText(ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
            buffer.AppendText(string.Concat(
                ClipboardData.b("", key),
                controlPrefix,
                ClipboardData.b("", key),
                controlPrefix,
                ClipboardData.b("", key)));
            // The size is scaled by the percentage fields. Width 100 at WidthScale 50 gives
            // round(100 * 20 * 50 / 100) = 1000.
            int width = (int)Math.Round(picture.Width * 20f * picture.WidthScale / 100f);
            int height = (int)Math.Round(picture.Height * 20f * picture.HeightScale / 100f);
            buffer.AppendText(BuildPositionRtf(picture.HorizontalPosition, picture.VerticalPosition, width, height));

            if (picture.IsHeaderPicture)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            else
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }

            // Only Page, Margin and Column add a horizontal origin fragment; any other origin adds
            // none.
            if (picture.HorizontalOrigin == HorizontalOrigin.Page)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            else if (picture.HorizontalOrigin == HorizontalOrigin.Margin)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            else if (picture.HorizontalOrigin == HorizontalOrigin.Column)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }

            // Only Page, Margin and Paragraph add a vertical origin fragment; any other origin
            // adds none.
            if (picture.VerticalOrigin == VerticalOrigin.Page)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            else if (picture.VerticalOrigin == VerticalOrigin.Margin)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            else if (picture.VerticalOrigin == VerticalOrigin.Paragraph)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }

            buffer.AppendText(WrappingStyleToString(picture.TextWrappingStyle, picture.TextWrappingType));
            if (picture.IsUnderText)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }
            else
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", key));
            }

            buffer.AppendText(WrapBetween(ClipboardData.b("", key), PictureToString(picture)));
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// A non-metafile picture is written as two groups, the picture data and then its details. A
    /// metafile writes only the details. Both end with one closing fragment.
    /// </summary>
    private string RenderInlinePicture(DocPicture picture)
    {
        int key = 0;
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(BuildCharacterStyle(picture.PictureCharacterFormat));
            if (!picture.IsMetaFile)
            {
                buffer.AppendText(ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
                buffer.AppendText(PictureToString(picture));
                buffer.AppendText(ClipboardData.b("", key));
                buffer.AppendText(ClipboardData.b("", key) + controlPrefix + ClipboardData.b("", key));
                buffer.AppendText(PictureDetailsToString(picture));
                buffer.AppendText(ClipboardData.b("", key));
            }
            else
            {
                buffer.AppendText(PictureDetailsToString(picture));
            }
            buffer.AppendText(ClipboardData.b("", key));
            return buffer.ToString();
        }
    }
}
