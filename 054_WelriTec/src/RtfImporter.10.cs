/*
 * Turns parsed RTF field and picture data into WelriTec document objects, working on the paragraph
 * returned by jho and on the shared CurrentFormat, TextSink, currentAnchor, currentPicture and
 * currentPicture2 state. For fields, CollectFieldResults follows chains of nested FieldResult
 * values, and WriteTableOfContents replaces paragraphs already emitted for TOC entries with a TOC
 * field wrapped in separator and end marks. AppendMergeField and AppendHyperlink build fields from
 * code text, and the Apply*Field helpers copy TextSink values onto form fields. For pictures,
 * AppendPicture2 calls CreateDocPicture, which decodes hex through HexToBytes and, for raw pixel
 * data, checks sizes with EnsureBitmapData before filling a System.Drawing bitmap.
 */
using System;
using System.Collections.Generic;

internal partial class RtfImporter : System.IDisposable
{
    /// <summary>
    /// Passes false, so empty path segments are dropped.
    /// </summary>
    private string NormalizePath(string A_0)
    {
        return this.BuildPathText(A_0, false);
    }

    /// <summary>
    /// Splits on backslashes, trims spaces from each segment and joins the segments with the
    /// separator string. For the text " a\ b \\c" with A_1 false the segments are "a", "b" and "c".
    /// With A_1 true the empty segment between the two backslashes is kept, which gives two
    /// separators in a row.
    /// </summary>
    private string BuildPathText(string A_0, bool A_1)
    {
        A_0 = A_0.Trim();

        // Whitespace-only input becomes empty after the Trim above, so it returns the empty string
        // here.
        if (string.IsNullOrEmpty(A_0))
        {
            return string.Empty;
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        string[] array = A_1 ? A_0.Split(new char[] { '\\' }) : A_0.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < array.Length; i++)
        {
            stringBuilder.Append(array[i].Trim(new char[] { ' ' }));
            // The separator goes only between segments, never after the last one.
            if (i < array.Length - 1)
            {
                stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 10));
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds the field, then returns its pending values. If the second value is itself a
    /// FieldResult and this is not a TOC field, it recurses into that value and returns the nested
    /// list instead, so the outer list is discarded. Null input gives an empty list.
    /// </summary>
    private System.Collections.Generic.List<object> CollectFieldResults(FieldResult A_0)
    {
        System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();

        if (A_0 == null)
        {
            return list;
        }

        this.BuildField(A_0);
        list = A_0.PendingValues();

        // TOC fields are excluded so that their entry list stays intact for WriteTableOfContents
        // to iterate.
        if (list.Count > 1 && list[1] is FieldResult && A_0.FieldKind() != WelriTec.FieldType.FieldTOC)
        {
            list = this.CollectFieldResults(list[1] as FieldResult);
        }

        return list;
    }

    /// <summary>
    /// Removes every occurrence and then trims. For example, ("MERGEFIELD Name", "MERGEFIELD")
    /// gives "Name".
    /// </summary>
    private string RemoveText(string A_0, string A_1)
    {
        return A_0.Replace(A_1, string.Empty).Trim();
    }

    /// <summary>
    /// Returns the part from the first marker through the end, including the marker itself, or an
    /// empty string when there is no marker.
    /// </summary>
    private string GetFormattingString(string A_0)
    {
        string result = string.Empty;
        int index = A_0.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 6));

        if (index > -1)
        {
            result = A_0.Substring(index);
        }

        return result;
    }

    private void ApplyDropDown(WelriTec.Fields.DropDownFormField A_0)
    {
        A_0.DefaultDropDownValue = this.TextSink.Length;
    }

    /// <summary>
    /// The fixed default text is used only when no limit is set (Index is 0) or the limit is at
    /// least that text's length. A non-null Format always takes precedence.
    /// </summary>
    private void ApplyTextField(WelriTec.Fields.TextFormField A_0)
    {
        if (this.TextSink.Format() != null || this.TextSink.Index() >= Spire.CompoundFile.Doc.ClipboardData.b("", 3).Length || this.TextSink.Index() == 0)
        {
            A_0.DefaultText = this.TextSink.Format() != null ? this.TextSink.Format() : Spire.CompoundFile.Doc.ClipboardData.b("", 3);
        }
        else
        {
            A_0.DefaultText = string.Empty;
        }

        // An Index of zero leaves MaximumLength untouched.
        if (this.TextSink.Index() > 0)
        {
            A_0.MaximumLength = this.TextSink.Index();
        }

        A_0.StringFormat = this.TextSink.Macro() != null ? this.TextSink.Macro() : string.Empty;
    }

    /// <summary>
    /// Each target property takes the TextSink value shown beside it, so keep these pairings when
    /// changing either side.
    /// </summary>
    private void ApplyCheckBox(WelriTec.Fields.CheckBoxFormField A_0)
    {
        A_0.SizeType = this.TextSink.CheckBoxSize();
        A_0.CheckBoxSize = this.TextSink.MaxLength();
        A_0.Checked = this.TextSink.Locked();
    }

    private void ApplyFormField(WelriTec.Fields.FormField A_0)
    {
        // The name is applied only when no bookmark with that name already exists in the document.
        if (this.TextSink.Name() != null)
        {
            if (this.document.Bookmarks[this.TextSink.Name()] == null)
            {
                A_0.Name = this.TextSink.Name();
            }
        }

        A_0.Help = this.TextSink.Title();
        A_0.StatusBarHelp = this.TextSink.HelpText();
        A_0.MacroOnStart = this.TextSink.Description();
        A_0.MacroOnEnd = this.TextSink.Placeholder();
        A_0.Enabled = this.TextSink.Checked();
        A_0.CalculateOnExit = this.TextSink.Enabled();
    }

    private void AppendMergeField(string A_0, string A_1)
    {
        // The guillemets are stripped only for the field name. For example, "«City»" becomes the
        // name "City", while Text keeps "«City»".
        string name = A_1.Replace("«", string.Empty).Replace("»", string.Empty);
        WelriTec.Fields.MergeField mergeField = this.jho().AppendField(name, WelriTec.FieldType.FieldMergeField) as WelriTec.Fields.MergeField;
        mergeField.Text = A_1;
        mergeField.Code = A_0;
        mergeField.FormattingString = this.GetFormattingString(A_0);
        this.ApplyCharacterFormat(mergeField.CharacterFormat, this.CurrentFormat);
    }

    /// <summary>
    /// First removes the last N paragraphs of the current section, where N is the number of pending
    /// values. With 10 paragraphs and 3 values, indices 9, 8 and 7 are removed. It then emits a
    /// paragraph holding the TOC, a separator mark, the entries and an end mark, in that order.
    /// </summary>
    private void WriteTableOfContents(FieldResult A_0)
    {
        int count = this.currentSection.Paragraphs.Count;
        int num = count - 1;

        while (num >= count - A_0.PendingValues().Count)
        {
            this.currentSection.Paragraphs.RemoveAt(num);
            num--;
        }

        this.AddItem(new WelriTec.Documents.Paragraph(this.document));
        this.DisableWidowControl(this.jho().Format);

        // Drops the first five characters of the result text. The rest serves as both the
        // constructor argument and the FormattingString, and a shorter result text throws.
        string a_ = A_0.ResultText().Substring(5);
        WelriTec.Fields.TableOfContent tableOfContent = new WelriTec.Fields.TableOfContent(this.document, a_);
        this.document.TOC = tableOfContent;
        tableOfContent.FormattingString = a_;
        this.AddItem(tableOfContent);

        this.jho().IsTOCPara = true;

        WelriTec.Fields.FieldMark fieldMark = new WelriTec.Fields.FieldMark(this.document, WelriTec.Documents.FieldMarkType.FieldSeparator);
        this.AddItem(fieldMark);

        // Values 0 and 1 go into the TOC paragraph, and each later value starts a new paragraph.
        // With 4 values, the last two get their own paragraphs.
        for (int j = 0; j < A_0.PendingValues().Count; j++)
        {
            if (j > 1)
            {
                this.AddItem(new WelriTec.Documents.Paragraph(this.document));
                this.DisableWidowControl(this.jho().Format);
            }

            // Values that are not FieldResult are skipped. For the others, the paragraph format is
            // copied before the nested field is built.
            if (A_0.PendingValues()[j] is FieldResult)
            {
                this.CopyParagraphFormat((A_0.PendingValues()[j] as FieldResult).Formatting(), this.jho().Format);
                this.CollectFieldResults(A_0.PendingValues()[j] as FieldResult);
                this.jhv(this.jho());
            }
        }

        WelriTec.Fields.FieldMark fieldMark2 = new WelriTec.Fields.FieldMark(this.document, WelriTec.Documents.FieldMarkType.FieldEnd);
        this.AddItem(fieldMark2);
    }

    private void AppendHyperlink(string A_0, string A_1)
    {
        // num is the position just after the first marker and num2 is the last marker. With
        // markers at 10 and 25, the substring runs from 11 with length 14. When the marker is
        // absent, num is 0 and num2 is -1, so the else branch strips and trims the code instead.
        int num = A_0.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 0)) + 1;
        int num2 = A_0.LastIndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        string text = null;

        if (num != 0 || num2 != -1)
        {
            text = A_0.Substring(num, num2 - num);
        }
        else
        {
            text = A_0.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 0), string.Empty).Trim();
        }

        WelriTec.Interface.IField field = this.jho().AppendField(A_1, WelriTec.FieldType.FieldHyperlink);
        (field as WelriTec.Fields.Field).Code = A_0;
        WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field as WelriTec.Fields.Field);

        if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 0)))
        {
            hyperlink.Type = WelriTec.Documents.HyperlinkType.EMailLink;
            hyperlink.Uri = text;
        }
        else if (text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 0))
            || text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 0))
            || text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 0))
            || text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 0)))
        {
            hyperlink.Type = WelriTec.Documents.HyperlinkType.WebLink;
            hyperlink.Uri = text;

            // A pending picture is attached to only one web link and is then cleared, so a later
            // link does not reuse it.
            if (this.currentPicture2 != null)
            {
                hyperlink.PictureToDisplay = this.currentPicture2;
                this.currentPicture2 = null;
            }
        }
        else if (A_0.Substring(0, num + 1).Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 0))
            || A_0.Substring(0, num + 1).Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 0)))
        {
            hyperlink.Type = WelriTec.Documents.HyperlinkType.Bookmark;
            hyperlink.BookmarkName = text;
        }
        else
        {
            hyperlink.Type = WelriTec.Documents.HyperlinkType.FileLink;
            hyperlink.FilePath = text;
        }

        WelriTec.Interface.IDocumentObject p2 = hyperlink.Field;

        // When the field is followed by a FieldMark whose type is the enum's default value, the
        // siblings after it are walked up to the FieldEnd mark, and CurrentFormat, including its
        // text colour, is reapplied to each TextRange.
        if (p2.NextSibling != null
            && p2.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark
            && (p2.NextSibling as WelriTec.Fields.FieldMark).Type == default(WelriTec.Documents.FieldMarkType))
        {
            p2 = p2.NextSibling.NextSibling;

            while (p2 != null)
            {
                if (p2.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                {
                    WelriTec.Fields.TextRange textRange2 = p2 as WelriTec.Fields.TextRange;
                    this.ApplyCharacterFormat(textRange2.CharacterFormat, this.CurrentFormat);
                    textRange2.CharacterFormat.TextColor = this.CurrentFormat.TextColor;

                    if (this.CurrentFormat.NoUnderlineState != ThreeState.True)
                    {
                        textRange2.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.None;
                    }
                    else
                    {
                        textRange2.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
                    }
                }

                if (p2.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark
                    && (p2 as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
                {
                    break;
                }

                p2 = p2.NextSibling;
            }
        }

        this.ApplyCharacterFormat(hyperlink.Field.CharacterFormat, this.CurrentFormat);
    }

    /// <summary>
    /// Values 4, 8 and 24 map to their matching formats, and any other value, including 1, gives
    /// 1bpp indexed.
    /// </summary>
    private System.Drawing.Imaging.PixelFormat ToPixelFormat(int A_0)
    {
        int num = A_0;
        if (num != 4)
        {
            if (num != 8)
            {
                if (num != 24)
                {
                    return System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
                }

                return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            }
            return System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
        }

        return System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
    }

    private void AppendPicture2(string A_0)
    {
        // No picture is created while the anchor is locked or an info group is open. The decoded
        // bytes are passed to jfr only when the info group is open and insertAsShape is set.
        if (this.currentAnchor.IsAnchorLocked || this.inInfoGroup)
        {
            if (this.inInfoGroup && this.insertAsShape)
            {
                this.jfr.epv(4111, this.HexToBytes(A_0));
            }
        }
        else
        {
            WelriTec.Fields.DocPicture docPicture = this.CreateDocPicture(A_0);

            // Under these jfr conditions, a trailing XmlParagraphItem2 that is not a group shape
            // is removed, so the picture takes its place and is marked with the header-picture
            // flag taken from jfr.
            if (this.jfr != null && ((this.jfr.eqj() && !this.jfr.euz()) || this.IsBackgroundSet))
            {
                if (this.jho().LastItem is XmlParagraphItem2
                    && (this.jho().LastItem as XmlParagraphItem2).Drawing().eqh() != WelriTec.Fields.Shape.ShapeType.Group)
                {
                    docPicture.IsHeaderPicture = this.jfr.ewv();
                    this.jho().Items.RemoveAt(this.jho().Items.Count - 1);
                }
            }

            // Inside a picture group the picture is held in currentPicture instead of being added
            // to the paragraph.
            if (this.IsInPicture)
            {
                this.currentPicture = docPicture;
            }
            else
            {
                this.AddItem(docPicture);
            }
        }

        // This is reset on every path, including the ones that create no picture.
        this.IsInPictureShape = false;
    }

    private byte[] HexToBytes(string A_0)
    {
        A_0 = A_0.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), string.Empty);
        A_0 = A_0.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), string.Empty);
        A_0 = A_0.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 18), string.Empty);

        // Length / 2 rounds down, so a trailing odd character is ignored. "0aFF1" gives 0x0A and
        // 0xFF, and a non-hex pair makes int.Parse throw FormatException.
        byte[] array = new byte[A_0.Length / 2];
        int num = 0;
        int num2 = 0;

        while (num < A_0.Length / 2)
        {
            string value = A_0.Substring(num * 2, 2);
            int value2 = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
            array[num2++] = Convert.ToByte(value2);
            num++;
        }

        // The reader is notified after every conversion, including those made for shapes.
        this.Reader.Pending2(false);

        return array;
    }

    private void EnsureBitmapData(byte[] A_0, int A_1, int A_2, System.Drawing.Imaging.PixelFormat A_3)
    {
        // 1064 is the 40-byte header plus 256 four-byte palette entries, which is the layout
        // CreateDocPicture reads for 8bpp data.
        long header = A_3 == System.Drawing.Imaging.PixelFormat.Format8bppIndexed ? 1064L
            : (A_3 == System.Drawing.Imaging.PixelFormat.Format24bppRgb ? 40L : 0L);
        if (A_1 <= 0 || A_2 <= 0)
        {
            throw new System.ArgumentException("Invalid picture size.");
        }
        // The row size is rounded up to whole 4-byte words and computed in long to avoid overflow.
        // Width 10 at 24bpp gives (240 + 31) / 32 = 8 words, or 32 bytes, so height 5 needs 40 +
        // 160 = 200 bytes.
        long stride = (((long)A_1 * System.Drawing.Image.GetPixelFormatSize(A_3) + 31L) / 32L) * 4L;
        if (stride > A_0.Length || header + stride * A_2 > A_0.Length)
        {
            throw new System.ArgumentException("Picture data is shorter than the picture size.");
        }
    }

    /// <summary>
    /// When the anchor is visible, the bytes are raw pixels: ZOrder is the width, ShapeId the
    /// height and LineSpacing the bits per pixel. Otherwise the bytes go to LoadImage unchanged.
    /// </summary>
    private WelriTec.Fields.DocPicture CreateDocPicture(string A_0)
    {
        WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(this.document);
        byte[] array = this.HexToBytes(A_0);

        if (this.currentAnchor.IsVisible)
        {
            int num = this.currentAnchor.LineSpacing;
            // Index is treated as bytes per row, using integer division. Index 30 at width 10
            // gives 3 * 8 = 24bpp, while Index 25 gives 16, which ToPixelFormat turns into 1bpp.
            if (this.currentAnchor.Index > 0 && num == 1)
            {
                num = this.currentAnchor.Index / this.currentAnchor.ZOrder * 8;
            }

            System.Drawing.Imaging.PixelFormat pixelFormat = this.ToPixelFormat(num);
            // The check runs before any copy, so short data throws ArgumentException instead of
            // reading past the array.
            this.EnsureBitmapData(array, this.currentAnchor.ZOrder, this.currentAnchor.ShapeId, pixelFormat);
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.currentAnchor.ZOrder, this.currentAnchor.ShapeId, pixelFormat);

            try
            {
                int num4 = 0;

                if (pixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                {
                    num4 = 40;
                }
                else if (pixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                {
                    System.Drawing.Imaging.ColorPalette colorPalette = bitmap.Palette;
                    int num6 = 0;

                    while (num6 < 256)
                    {
                        // Palette entries are four bytes each, starting at offset 40 and stored
                        // blue, green, red. The fourth byte is not read.
                        byte b2 = array[num6 * 4 + 40];
                        byte b3 = array[num6 * 4 + 41];
                        byte b4 = array[num6 * 4 + 42];

                        colorPalette.Entries[num6] = System.Drawing.Color.FromArgb((int)b4, (int)b3, (int)b2);
                        num6++;
                    }

                    bitmap.Palette = colorPalette;
                    num4 = 1064;
                }

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
                System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
                System.IntPtr intPtr = bitmapData.Scan0;
                int num5 = System.Math.Abs(bitmapData.Stride);
                int num3 = num5 * bitmap.Height;
                byte[] array2 = new byte[num3];

                // Rows are copied in reverse order, so source row i lands at destination row
                // height-1-i. With height 3, row 0 goes to offset 2 * stride.
                if (this.currentAnchor.IsBehindText)
                {
                    int num7 = 0;
                    int num8 = bitmap.Height;

                    while (num7 < num8)
                    {
                        System.Array.Copy(array, num7 * num5 + num4, array2, num5 * (num8 - num7) - num5, num5);
                        num7++;
                    }
                }
                else
                {
                    System.Array.Copy(array, num4, array2, 0, num3);
                }

                // The pixels are written and the bits unlocked before LoadImage, and the bitmap is
                // disposed in finally even if loading throws.
                System.Runtime.InteropServices.Marshal.Copy(array2, 0, intPtr, num3);
                bitmap.UnlockBits(bitmapData);
                array2 = null;
                docPicture.LoadImage(bitmap);
            }
            finally
            {
                if (bitmap != null)
                {
                    ((System.IDisposable)bitmap).Dispose();
                }
            }
        }
        else
        {
            docPicture.LoadImage(array);
        }

        // The anchor formatting is applied in both branches.
        this.ApplyPictureFormat(docPicture, this.currentAnchor);
        array = null;

        return docPicture;
    }
}
