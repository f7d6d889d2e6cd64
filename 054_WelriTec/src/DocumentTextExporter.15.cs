internal partial class DocumentTextExporter : LayoutConstants, System.IDisposable {
    /// <summary>
    /// 处理TOC域
    /// </summary>
    /// <param name="field">域</param>
    private void WriteTableOfContents(WelriTec.Fields.TableOfContent field) {
        // Every decoded token in this method passes this key to WelriTec.BookmarkStart.b, so
        // changing it changes every token the method writes.
        int key = 19;
        // The TOC field is pushed onto the object stack before any text is built, and this method
        // does not pop it.
        ObjectStack().Push(field);
        TextBuffer text = new TextBuffer();
        text.aesl(System.Environment.NewLine);
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        // A locked field gets an extra token here. The same token call then runs for every field,
        // so a locked field writes it twice and an unlocked one once.
        if (field.TOCField.IsLocked) {
            text.aesl(separator + WelriTec.BookmarkStart.b("习䠺䌼", key));
        }
        text.aesl(separator + WelriTec.BookmarkStart.b("习䠺䌼", key));
        string[] parts = new string[5];
        parts[0] = WelriTec.BookmarkStart.b("析好洶尀", key);
        parts[1] = separator;
        parts[2] = WelriTec.BookmarkStart.b("析好洶尀", key);
        parts[3] = separator;
        parts[4] = WelriTec.BookmarkStart.b("析好洶尀", key);
        text.aesl(string.Concat(parts));
        // The character formatting from TOCField is written before the field's Value, so it comes
        // first in the output.
        text.aesl(WriteCharacterFormat(field.TOCField.CharacterFormat));
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key));
        text.aesl(field.TOCField.Value);
        // Each occurrence of separator in FormattingString is doubled before writing. For example,
        // a string that holds separator once comes out holding it twice.
        text.aesl(field.FormattingString.Replace(separator, separator + separator));
        // The finished text is not returned. It is appended to the buffer returned by
        // EndnoteBuffer().
        EndnoteBuffer().aesl(text);
    }

    /// <summary>
    /// 写OLE
    /// </summary>
    /// <param name="ole">OLE</param>
    private TextBuffer WriteOleObject(WelriTec.Fields.DocOleObject ole) {
        // The same key is used for every decoded token in this method.
        int key = 9;
        TextBuffer text = new TextBuffer();
        // If the object, its picture or its native data is null, the result is a buffer holding
        // only an empty string. Callers therefore always get a non-null buffer, even when nothing
        // is written.
        if (ole == null || ole.OlePicture == null || ole.NativeData == null) {
            text.aesl(string.Empty);
            return text;
        }

        // A new field of type FieldEmbed is created for the current document and pushed onto the
        // field stack. This method leaves it there.
        WelriTec.Fields.Field embedField = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)document);
        embedField.Type = WelriTec.FieldType.FieldEmbed;
        FieldStack().Push(embedField);
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        // Only objects whose LinkType is Embed get this extra token. Other link types skip it.
        if (ole.LinkType == WelriTec.Documents.OleLinkType.Embed) {
            text.aesl(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        }

        // Width and height are multiplied by 20 and rounded. For example, a width of 72.4 becomes
        // 1448.
        text.aesl(separator + WelriTec.BookmarkStart.b("析好洶尀", key) + System.Math.Round((double)(ole.OlePicture.Width * 20f)));
        text.aesl(separator + WelriTec.BookmarkStart.b("析好洶尀", key) + System.Math.Round((double)(ole.OlePicture.Height * 20f)));
        string objectType = ole.ObjectType;
        // The object type section is written only when ObjectType is non-empty. Null or empty adds
        // nothing.
        if (!string.IsNullOrEmpty(objectType)) {
            string[] typeParts = new string[7];
            typeParts[0] = WelriTec.BookmarkStart.b("析好洶尀", key);
            typeParts[1] = separator;
            typeParts[2] = WelriTec.BookmarkStart.b("析好洶尀", key);
            typeParts[3] = separator;
            typeParts[4] = WelriTec.BookmarkStart.b("析好洶尀", key);
            typeParts[5] = objectType;
            typeParts[6] = WelriTec.BookmarkStart.b("析好洶尀", key);
            text.aesl(string.Concat(typeParts));
        }

        string[] dataParts = new string[5];
        dataParts[0] = WelriTec.BookmarkStart.b("析好洶尀", key);
        dataParts[1] = separator;
        dataParts[2] = WelriTec.BookmarkStart.b("析好洶尀", key);
        dataParts[3] = separator;
        dataParts[4] = WelriTec.BookmarkStart.b("析好洶尀", key);
        text.aesl(string.Concat(dataParts));
        // The bytes from ole.zr() are formatted by BytesToHex. A null or empty array leaves
        // nothing between the surrounding tokens.
        text.aesl(BytesToHex(ole.zr()));
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key));
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        // The picture is rendered through BuildPictureXml. That output is empty when the picture
        // is marked to skip or has no image, but the closing tokens are still written.
        text.aesl(BuildPictureXml(ole.OlePicture));
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key));
        text.aesl(WelriTec.BookmarkStart.b("析好洶尀", key));
        text.aesl(System.Environment.NewLine);
        return text;
    }

    /// <summary>
    /// Each byte is formatted with the decoded format string, and the results are concatenated in
    /// array order. Null and empty input both return string.Empty before any buffer is created.
    /// </summary>
    internal static string BytesToHex(byte[] bytes) {
        int key = 0;
        if (bytes == null || bytes.Length == 0) {
            return string.Empty;
        }

        OutputBuffer hex = new OutputBuffer();
        for (int i = 0; i < bytes.Length; i++) {
            hex.aesp(bytes[i].ToString(WelriTec.BookmarkStart.b("析好洶尀", key)));
        }

        return hex.ToString();
    }

    /// <summary>
    /// 取图像字符流
    /// </summary>
    private OutputBuffer BuildPictureXml(WelriTec.Fields.DocPicture picture) {
        // A skipped picture, or one without an image, yields an empty buffer. Any other wrapping
        // style than Inline goes to BuildShapePicture, and Inline goes to BuildImageElement.
        if (picture.SkipDocxItem || !picture.HasImage) {
            return new OutputBuffer();
        }

        if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            return BuildShapePicture(picture);
        }

        return BuildImageElement(picture);
    }

    /// <summary>
    /// 浮动图片不停靠在行内
    /// </summary>
    private OutputBuffer BuildShapePicture(WelriTec.Fields.DocPicture picture) {
        int key = 0;
        OutputBuffer result = new OutputBuffer();
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(WriteCharacterFormat(picture.CharacterFormat));
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        string[] parts = new string[5];
        parts[0] = WelriTec.BookmarkStart.b("析好洶尀", key);
        parts[1] = separator;
        parts[2] = WelriTec.BookmarkStart.b("析好洶尀", key);
        parts[3] = separator;
        parts[4] = WelriTec.BookmarkStart.b("析好洶尀", key);
        result.aesp(string.Concat(parts));
        // Size is scaled by percentage, multiplied by 20 and rounded. For example, Width 100 with
        // WidthScale 50 gives 100*20*50/100 = 1000. A zero scale gives 0 here, unlike
        // BuildPictureScaleCrop, which writes 1.
        int width = (int)System.Math.Round((double)(picture.Width * 20f * picture.WidthScale / 100f));
        int height = (int)System.Math.Round((double)(picture.Height * 20f * picture.HeightScale / 100f));
        result.aesp(PositionToRtf(picture.HorizontalPosition, picture.VerticalPosition, width, height));

        // Header pictures and other pictures each write their own token.
        if (picture.IsHeaderPicture) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        } else {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        }

        // Only the Page, Margin and Column horizontal origins write a token. Any other origin adds
        // nothing here.
        if (picture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Page) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        } else if (picture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Margin) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        } else if (picture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        }

        // Only the Page, Margin and Paragraph vertical origins write a token. Other values add
        // nothing.
        if (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Page) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        } else if (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Margin) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        } else if (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        }

        // The wrapping pieces come from WrappingToRtf, using both the style and the type.
        result.aesp(WrappingToRtf(picture.TextWrappingStyle, picture.TextWrappingType));
        if (picture.IsUnderText) {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        } else {
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        }

        // Each BuildRtfGroup call pairs a decoded name with a value. The boolean values pass
        // through FormatToggle, and the border flag is the inverse of Borders.NoBorder.
        result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), WelriTec.BookmarkStart.b("析好洶尀", key)));
        result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), this.FormatToggle(picture.IsUnderText)));
        result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), this.FormatToggle(picture.AllowInCell)));
        result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), this.FormatToggle(!picture.Borders.NoBorder)));
        // The picture body from BuildPictureContent is wrapped in its own group. It comes after
        // all position, origin and wrap settings.
        result.aesp(WrapInGroup(WelriTec.BookmarkStart.b("析好洶尀", key), this.BuildPictureContent(picture)));
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Environment.NewLine);
        return result;
    }

    /// <summary>
    /// 浮动图片停靠在行内
    /// </summary>
    private OutputBuffer BuildImageElement(WelriTec.Fields.DocPicture picture) {
        int key = 8;
        OutputBuffer result = new OutputBuffer();
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(WriteCharacterFormat(picture.CharacterFormat));
        // Metafiles go straight to AppendPictureBytes. Other pictures first get a group from
        // BuildPictureProperties, then a second group that holds the picture bytes.
        if (picture.IsMetaFile) {
            AppendPictureBytes(picture, result);
        } else {
            result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
            result.aesp(BuildPictureProperties(picture));
            result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
            result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
            AppendPictureBytes(picture, result);
            result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        }

        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        return result;
    }

    private OutputBuffer BuildPictureProperties(WelriTec.Fields.DocPicture picture) {
        int key = 10;
        // This buffer starts with a capacity of 5000 because it will hold the formatted image
        // bytes.
        OutputBuffer result = new OutputBuffer(5000);
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        string[] parts = new string[5];
        parts[0] = WelriTec.BookmarkStart.b("析好洶尀", key);
        parts[1] = separator;
        parts[2] = WelriTec.BookmarkStart.b("析好洶尀", key);
        parts[3] = separator;
        parts[4] = WelriTec.BookmarkStart.b("析好洶尀", key);
        result.aesp(string.Concat(parts));
        result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), WelriTec.BookmarkStart.b("析好洶尀", key)));

        // The group name is the same in both cases. Only the value depends on LayoutInCell.
        string layoutName = WelriTec.BookmarkStart.b("析好洶尀", key);
        string layoutValue;
        if (picture.LayoutInCell) {
            layoutValue = WelriTec.BookmarkStart.b("析好洶尀", key);
        } else {
            layoutValue = WelriTec.BookmarkStart.b("析好洶尀", key);
        }
        result.aesp(this.BuildRtfGroup(layoutName, layoutValue));

        // The border group value is chosen by Borders.NoBorder.
        if (!picture.Borders.NoBorder) {
            result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), WelriTec.BookmarkStart.b("析好洶尀", key)));
        } else {
            result.aesp(this.BuildRtfGroup(WelriTec.BookmarkStart.b("析好洶尀", key), WelriTec.BookmarkStart.b("析好洶尀", key)));
        }

        // The alignment and origin pieces are always written in this order: horizontal alignment,
        // horizontal origin, vertical alignment, vertical origin.
        result.aesp(HorizontalAlignmentToRtf(picture.HorizontalAlignment));
        result.aesp(HorizontalOriginToRtf(picture.HorizontalOrigin));
        result.aesp(VerticalAlignmentToRtf(picture.VerticalAlignment));
        result.aesp(VerticalOriginToRtf(picture.VerticalOrigin));
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(BuildPictureScaleCrop(picture));
        result.aesp(separator + GetPictureDataString(picture));
        // An id is written only when OrderIndex is non-zero. It is first mapped through
        // GetAbsoluteId, so an OrderIndex of 3 writes 780205833.
        if (picture.OrderIndex != 0L) {
            long id = GetAbsoluteId(picture.OrderIndex);
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key) + id.ToString());
        }

        result.aesp(System.Environment.NewLine);
        // The raw ImageBytes are formatted one byte at a time by BytesToBuilder. Null bytes write
        // nothing, but the closing token and newline still follow.
        result.aesp(BytesToBuilder(picture.ImageBytes));
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Environment.NewLine);
        return result;
    }

    private OutputBuffer BuildPictureScaleCrop(WelriTec.Fields.DocPicture picture) {
        int key = 12;
        OutputBuffer result = new OutputBuffer();
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        // A zero or negative scale is written as 1, so the output never carries a non-positive
        // scale.
        result.aesp(picture.WidthScale <= 0f ? 1f : picture.WidthScale);
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(picture.HeightScale <= 0f ? 1f : picture.HeightScale);
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        // Each crop value is multiplied by 20 and rounded. For example, a CropFromLeft of 1.5
        // gives 30.
        result.aesp(System.Math.Round((double)(picture.CropFromLeft * 20f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Math.Round((double)(picture.CropFromRight * 20f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Math.Round((double)(picture.CropFromTop * 20f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Math.Round((double)(picture.CropFromBottom * 20f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        // Width and height are written twice: once multiplied by 35.3 and once by 20, each
        // rounded. A Width of 10 gives 353 and then 200.
        result.aesp(System.Math.Round((double)(picture.Width * 35.3f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Math.Round((double)(picture.Height * 35.3f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Math.Round((double)(picture.Width * 20f)));
        result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Math.Round((double)(picture.Height * 20f)));
        return result;
    }

    /// <summary>
    /// This builds the same sequence as the tail of BuildPictureProperties: scale and crop, data
    /// string, optional id, then bytes. It has no layout, border or alignment groups.
    /// </summary>
    private OutputBuffer BuildPictureContent(WelriTec.Fields.DocPicture picture) {
        int key = 11;
        OutputBuffer result = new OutputBuffer(5000);
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(BuildPictureScaleCrop(picture));
        result.aesp(separator + GetPictureDataString(picture));
        if (picture.OrderIndex != 0L) {
            long id = GetAbsoluteId(picture.OrderIndex);
            result.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key) + id.ToString());
        }

        result.aesp(System.Environment.NewLine);
        result.aesp(BytesToBuilder(picture.ImageBytes));
        result.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        result.aesp(System.Environment.NewLine);
        return result;
    }

    private string GetPictureDataString(WelriTec.Fields.DocPicture picture) {
        int key = 19;
        // The return is chosen in three steps: metafiles first, then the format that
        // belsarel160.tyd detects in ImageBytes, split into PNG and non-PNG.
        if (picture.IsMetaFile) {
            return WelriTec.BookmarkStart.b("析好洶尀", key);
        }

        belsarel160.ImageFormat2 format = belsarel160.tyd(picture.ImageBytes);
        if (format != belsarel160.ImageFormat2.Png) {
            return WelriTec.BookmarkStart.b("析好洶尀", key);
        }

        return WelriTec.BookmarkStart.b("析好洶尀", key);
    }

    private long GetAbsoluteId(long id) {
        // The magnitude is offset by 780205830 and the sign is restored afterwards. So 5 gives
        // 780205835 and -5 gives -780205835. If the sum equals long.MaxValue, the bare magnitude
        // is used instead. Math.Abs throws OverflowException for long.MinValue.
        long result = 780205830L + System.Math.Abs(id);
        if (result == long.MaxValue) {
            result = System.Math.Abs(id);
        }

        if (id < 0L) {
            return -result;
        }

        return result;
    }

    private OutputBuffer BytesToBuilder(byte[] bytes) {
        int key = 19;
        OutputBuffer result = new OutputBuffer();
        // Null gives an empty buffer. An empty array also gives an empty buffer, because the loop
        // never runs.
        if (bytes == null) {
            return result;
        }

        for (int i = 0; i < bytes.Length; i++) {
            result.aesp(bytes[i].ToString(WelriTec.BookmarkStart.b("析好洶尀", key)));
        }

        return result;
    }

    /// <summary>
    /// This writes into the caller's buffer rather than returning one. The order is: opening
    /// tokens, scale and crop, a fixed token, an optional id, then the data bytes and the closing
    /// token.
    /// </summary>
    private void AppendPictureBytes(WelriTec.Fields.DocPicture picture, OutputBuffer output) {
        int key = 14;
        output.aesp(WelriTec.BookmarkStart.b("析好洶尀", key) + separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        output.aesp(BuildPictureScaleCrop(picture));
        output.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key));
        if (picture.OrderIndex != 0L) {
            long id = GetAbsoluteId(picture.OrderIndex);
            output.aesp(separator + WelriTec.BookmarkStart.b("析好洶尀", key) + id.ToString());
        }

        output.aesp(System.Environment.NewLine);
        byte[] data = null;
        // Metafiles use their stored ImageBytes as they are. Other pictures with an Image are
        // converted through ConvertImageToWmf. If neither applies, no bytes are written, but the
        // header and closing token still are.
        if (picture.IsMetaFile) {
            data = picture.ImageBytes;
        } else if (picture.Image != null) {
            data = ConvertImageToWmf(picture.Image);
        }

        if (data != null) {
            for (int i = 0; i < data.Length; i++) {
                output.aesp(data[i].ToString(WelriTec.BookmarkStart.b("析好洶尀", key)));
            }
            data = null;
        }

        output.aesp(WelriTec.BookmarkStart.b("析好洶尀", key));
        output.aesp(System.Environment.NewLine);
    }
}
