/*
 * Builds picture objects from hex-encoded image data, sizes and positions them from a ShapeLayout,
 * merges paragraph formatting and dispatches RTF control words. CreatePicture either passes the
 * decoded bytes straight to LoadImage or, when currentPicture.Visible is set, rebuilds a Bitmap
 * from raw pixel rows. Before that rebuild, EnsurePictureDataLength checks that the buffer is long
 * enough. ApplyPictureProperties then fills in default sizes and copies layout settings onto the
 * picture. CopyParagraphFormat copies only the properties that the source marks with HasValue.
 * HandleRtfKeyword sends tokens to a table-specific handler while a table type is active;
 * otherwise it looks them up in a shared dictionary that is built on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Decodes hexData with HexToBytes and returns a new DocPicture for document with layout
    /// applied. It reads the shared currentPicture fields throughout, so it must be called while
    /// they describe this picture.
    /// </summary>
    private DocPicture CreatePicture(string hexData)
    {
        DocPicture picture = new DocPicture(document);
        byte[] data = HexToBytes(hexData);
        // When Visible is false, the bytes go to LoadImage unchanged; otherwise they are treated
        // as a header of known size followed by raw pixel rows.
        if (!currentPicture.Visible)
        {
            picture.LoadImage(data);
        }
        else
        {
            // ScaleX supplies the bit depth. When it is 1 and RotationAngle is positive, the depth
            // becomes RotationAngle / ZOrder * 8 in integer arithmetic; for example, RotationAngle
            // 300 and ZOrder 100 give 3 * 8 = 24.
            int bitsPerPixel = currentPicture.ScaleX;
            if (currentPicture.RotationAngle > 0 && bitsPerPixel == 1)
            {
                bitsPerPixel = currentPicture.RotationAngle / currentPicture.ZOrder * 8;
            }
            // The format chosen here decides both the header size checked next and the offset
            // where pixel data starts below.
            PixelFormat pixelFormat = GetPixelFormat(bitsPerPixel);
            // Throws ArgumentException before the Bitmap is allocated when data is too short, so
            // bad input fails here rather than partway through copying. ZOrder is passed as the
            // width and Id as the height.
            EnsurePictureDataLength(data, currentPicture.ZOrder, currentPicture.Id, pixelFormat);
            Bitmap bitmap = new Bitmap(currentPicture.ZOrder, currentPicture.Id, pixelFormat);
            try
            {
                // offset skips the header: 40 bytes for 24bpp, 1064 for 8bpp (40 plus 256 palette
                // entries of 4 bytes each), and 0 for any other format.
                int offset = 0;
                if (pixelFormat == PixelFormat.Format24bppRgb)
                {
                    offset = 40;
                }
                else if (pixelFormat == PixelFormat.Format8bppIndexed)
                {
                    ColorPalette palette = bitmap.Palette;
                    int index = 0;
                    while (index < 256)
                    {
                        // Entry i reads blue, green and red from bytes 40+4i, 41+4i and 42+4i and
                        // skips the fourth byte; for example, entry 1 uses bytes 44, 45 and 46.
                        int blue = data[index * 4 + 1 + 39];
                        int green = data[index * 4 + 2 + 39];
                        int red = data[index * 4 + 3 + 39];
                        palette.Entries[index] = Color.FromArgb(red, green, blue);
                        index++;
                    }
                    // The palette is assigned back because Bitmap.Palette returns a copy, so
                    // editing Entries alone would not reach the bitmap.
                    bitmap.Palette = palette;
                    offset = 1064;
                }
                Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                BitmapData bitmapData = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
                IntPtr scan0 = bitmapData.Scan0;
                // Stride can be negative for bottom-up layouts, so its absolute value is used as
                // the row size, and length covers every row.
                int stride = Math.Abs(bitmapData.Stride);
                int length = stride * bitmap.Height;
                byte[] pixels = new byte[length];
                // When Locked is false, all rows are copied in one block in stored order. When it
                // is true, source row r is written to row height-1-r, which flips the image
                // vertically; with height 3, row 0 lands at offset 2 * stride.
                if (!currentPicture.Locked)
                {
                    Array.Copy(data, offset, pixels, 0, length);
                }
                else
                {
                    int row = 0;
                    int height = bitmap.Height;
                    while (row < height)
                    {
                        Array.Copy(data, row * stride + offset, pixels, stride * (height - row) - stride, stride);
                        row++;
                    }
                }
                // Writes the assembled rows into the locked buffer; UnlockBits must follow before
                // the bitmap is passed to LoadImage.
                Marshal.Copy(pixels, 0, scan0, length);
                bitmap.UnlockBits(bitmapData);
                pixels = null;
                picture.LoadImage(bitmap);
            }
            finally
            {
                // The local Bitmap is disposed in every case, including when LockBits or a copy
                // throws.
                if (bitmap != null)
                {
                    ((IDisposable)bitmap).Dispose();
                }
            }
        }
        // Layout is applied on both paths, and the call clears hasPendingPicture afterwards.
        ApplyPictureProperties(picture, currentPicture);
        data = null;
        return picture;
    }

    /// <summary>
    /// Throws ArgumentException when width or height is not positive, or when data is null or
    /// shorter than the header plus height padded rows. The header sizes match the offsets used in
    /// CreatePicture.
    /// </summary>
    private static void EnsurePictureDataLength(byte[] data, int width, int height, PixelFormat pixelFormat)
    {
        if (width <= 0 || height <= 0)
        {
            throw new ArgumentException("Picture dimensions must be positive.");
        }
        long headerSize = 0;
        if (pixelFormat == PixelFormat.Format24bppRgb)
        {
            headerSize = 40;
        }
        else if (pixelFormat == PixelFormat.Format8bppIndexed)
        {
            headerSize = 1064;
        }
        // Rows are padded to a multiple of 4 bytes; for example, width 3 at 24 bits gives (72 +
        // 31) / 32 * 4 = 12 bytes. Computing in long keeps large dimensions from overflowing int.
        long stride = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 31) / 32 * 4;
        if (data == null || headerSize + stride * height > data.Length)
        {
            throw new ArgumentException("Picture data is shorter than its declared size.");
        }
    }

    /// <summary>
    /// Fills in the width and left values from ZOrder and Id when they are zero, optionally
    /// rescales through EnterTable, and then copies sizes, anchors, alignment and wrapping onto
    /// picture. It resets hasPendingPicture on every call.
    /// </summary>
    private void ApplyPictureProperties(IPicture picture, ShapeLayout layout)
    {
        // With hasPendingPicture set, ZOrder and Id are divided by 35.3. Otherwise they are scaled
        // by 72/96 in integer arithmetic: 100 gives 75, but 10 gives 720 / 96 = 7, dropping the
        // fraction.
        if (hasPendingPicture)
        {
            if (layout.GetWidth() == 0f)
            {
                layout.SetWidth(layout.ZOrder / 35.3f);
            }
            if (layout.GetLeft() == 0f)
            {
                layout.SetLeft(layout.Id / 35.3f);
            }
        }
        else
        {
            if (layout.GetWidth() == 0f)
            {
                layout.SetWidth((float)(layout.ZOrder * 72 / 96));
            }
            if (layout.GetLeft() == 0f)
            {
                layout.SetLeft((float)(layout.Id * 72 / 96));
            }
        }
        if (hasPendingPicture)
        {
            layout = EnterTable(layout);
        }
        // Only positive values overwrite the picture. GetLeft feeds Height, GetWidth feeds Width,
        // GetTop feeds HeightScale and GetHeight feeds WidthScale; zero or negative values leave
        // the picture's current value in place.
        if (layout.GetLeft() > 0f)
        {
            picture.Height = layout.GetLeft();
        }
        if (layout.GetWidth() > 0f)
        {
            picture.Width = layout.GetWidth();
        }
        if (layout.GetTop() > 0f)
        {
            picture.HeightScale = layout.GetTop();
        }
        if (layout.GetHeight() > 0f)
        {
            picture.WidthScale = layout.GetHeight();
        }
        picture.HorizontalOrigin = layout.HorizontalAnchor;
        picture.VerticalOrigin = layout.VerticalAnchor;
        picture.HorizontalAlignment = layout.HorizontalAlign;
        picture.VerticalAlignment = layout.VerticalAlign;
        picture.TextWrappingStyle = layout.WrappingStyle;
        picture.TextWrappingType = layout.WrappingType;
        // VerticalPosition takes DistanceRight only when it is positive, whereas
        // HorizontalPosition takes DistanceLeft whenever it is nonzero, so negative horizontal
        // offsets are kept.
        if (layout.DistanceRight > 0f)
        {
            picture.VerticalPosition = layout.DistanceRight;
        }
        if (layout.DistanceLeft != 0f)
        {
            picture.HorizontalPosition = layout.DistanceLeft;
        }
        picture.IsUnderText = layout.IsBehindText;
        // OrderIndex exists only on DocPicture, so other IPicture implementations skip it.
        if (picture is DocPicture)
        {
            (picture as DocPicture).OrderIndex = layout.Ticks;
        }
        hasPendingPicture = false;
    }

    /// <summary>
    /// Rewrites the layout's height and top values in place and returns the same instance.
    /// </summary>
    private ShapeLayout EnterTable(ShapeLayout layout)
    {
        int emusPerPoint = 12700;
        // Each product is converted to EMUs at 914400 per 72 and back to points at 12700, then
        // expressed as a percentage of the base size. For example, GetWidth 100 and GetHeight 50
        // give 50, then 635000 EMUs, then 50 points, and SetHeight(50).
        float width = layout.GetWidth() * layout.GetHeight() / 100f;
        float height = layout.GetLeft() * layout.GetTop() / 100f;
        float widthEmus = 914400f * width / 72f;
        layout.SetHeight(widthEmus / emusPerPoint * 100f / layout.GetWidth());
        float heightEmus = 914400f * height / 72f;
        layout.SetTop(heightEmus / emusPerPoint * 100f / layout.GetLeft());
        return layout;
    }

    /// <summary>
    /// Merges source into target and returns without change when either argument is null. Several
    /// flags are copied only when they are true, so they can switch a target setting on but never
    /// off.
    /// </summary>
    private void CopyParagraphFormat(ParagraphFormat source, ParagraphFormat target)
    {
        if (source == null)
        {
            return;
        }
        if (target == null)
        {
            return;
        }
        if (source.HasValue(21))
        {
            target.BackColor = source.BackColor;
        }
        if (source.HasValue(1200))
        {
            target.BeforeSpacing = source.BeforeSpacing;
        }
        if (source.HasValue(1220))
        {
            target.AfterSpacing = source.AfterSpacing;
        }
        if (source.HasValue(1560))
        {
            target.IsBidi = source.IsBidi;
        }
        // Borders are merged on every call, without any HasValue check.
        target.Borders.CopyFrom(source.Borders);
        if (source.HasValue(22) && source.IsColumnBreakAfter)
        {
            target.IsColumnBreakAfter = true;
        }
        if (source.HasValue(1022) && source.IsContextualSpacing)
        {
            target.IsContextualSpacing = true;
        }
        if (source.HasValue(32))
        {
            target.ForeColor = source.ForeColor;
        }
        if (source.HasValue(1020))
        {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }
        if (source.HasValue(1040) && source.KeepLines)
        {
            target.KeepLines = true;
        }
        if (source.HasValue(1050) && source.KeepFollow)
        {
            target.KeepFollow = true;
        }
        if (source.HasValue(1160))
        {
            target.LeftIndent = source.LeftIndent;
        }
        if (source.HasValue(1150))
        {
            target.RightIndent = source.RightIndent;
        }
        if (source.HasValue(1170))
        {
            target.FirstLineIndent = source.FirstLineIndent;
        }
        // The bidirectional indents are copied only when target already has key 1560 set, which
        // the IsBidi copy above may just have done.
        if (target.HasValue(1560))
        {
            if (source.HasValue(68))
            {
                target.LeftIndentBi = source.LeftIndentBi;
            }
            if (source.HasValue(69))
            {
                target.RightIndentBi = source.RightIndentBi;
            }
            if (source.HasValue(70))
            {
                target.FirstLineIndentBi = source.FirstLineIndentBi;
            }
        }
        // Line spacing and its rule skip the HasValue check but are copied only while
        // isFirstFormat is set.
        if (isFirstFormat)
        {
            target.LineSpacing = source.LineSpacing;
            target.LineSpacingRule = source.LineSpacingRule;
        }
        // A source level of OutlineLevel.Body never overwrites the target's level.
        if (source.HasValue(1280) && source.OutlineLevel != OutlineLevel.Body)
        {
            target.OutlineLevel = source.OutlineLevel;
        }
        if (source.HasValue(13) && source.PageBreakAfter)
        {
            target.PageBreakAfter = true;
        }
        if (source.HasValue(1060) && source.PageBreakBefore)
        {
            target.PageBreakBefore = true;
        }
        if (source.HasValue(1230) && source.IsSpacingAfterAuto)
        {
            target.IsSpacingAfterAuto = true;
        }
        if (source.HasValue(1210) && source.IsSpacingBeforeAuto)
        {
            target.IsSpacingBeforeAuto = true;
        }
        if (source.HasValue(33))
        {
            target.TextureStyle = source.TextureStyle;
        }
        if (source.HasValue(1470))
        {
            target.IsWidowControl = source.IsWidowControl;
        }
        // WrapFrameAround is read without a HasValue check and can only be set, never cleared.
        if (source.WrapFrameAround)
        {
            target.WrapFrameAround = true;
        }
        if (source.HasValue(33))
        {
            target.TextureStyle = source.TextureStyle;
        }
        // Tabs are merged last, and only when key 1140 is set, so this early return skips no other
        // property.
        if (!source.HasValue(1140))
        {
            return;
        }
        foreach (Tab tab in source.Tabs)
        {
            // A tab is added only if target has none with the same position, justification and
            // leader, so repeated merges do not duplicate tabs.
            if (!target.Tabs.HasTab(tab.Position, tab.Justification, tab.TabLeader))
            {
                target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
            }
        }
    }

    /// <summary>
    /// While a table type other than None is active, every token goes to that table's handler and
    /// nothing else runs. Otherwise, matched keywords update reader state and return, and unmatched
    /// or null keywords reach ApplyRtfControl unless an info block is open.
    /// </summary>
    private void HandleRtfKeyword(string token, string keyword, string parameter)
    {
        int keywordIndex;
        if (GetTableType() != RtfTableType.None)
        {
            // Table types not listed here are dropped by the return below. The FontTable, list and
            // ColorTable handlers receive currentKeyword, while StyleSheet receives token.
            switch (GetTableType())
            {
                case RtfTableType.FontTable:
                    HandleListToken(currentKeyword, keyword, parameter);
                    break;
                case RtfTableType.ListTable:
                case RtfTableType.ListOverrideTable:
                    ApplyListControl(currentKeyword, keyword, parameter);
                    break;
                case RtfTableType.ColorTable:
                    ApplyColumnProperty(currentKeyword, keyword, parameter);
                    break;
                case RtfTableType.StyleSheet:
                    ApplyRtfControl(token, keyword, parameter);
                    break;
            }
            return;
        }
        if (keyword != null)
        {
            // The shared dictionary is built once, on the first non-null keyword, and maps its 11
            // keyword strings to case numbers 0 to 10.
            if (KeywordTable.Keywords == null)
            {
                KeywordTable.Keywords = new Dictionary<string, int>(11)
                {
                    { WelriTec.Collections.ColumnCollection.Decrypt("KΥ┐╞■Ξ", 6), 0 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("K■ᾺNⅡ≶", 6), 1 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("K夿啵₢ℴ", 6), 2 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("Kἷ․⁈₄Ｅ", 6), 3 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("K㻚䄹✭", 6), 4 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("KᴬⰭ", 6), 5 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("KⓨⲿἳẼḮ", 6), 6 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("KⳙⰢ", 6), 7 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("KⳙⰲὨⅾ≻≰≴≺≦", 6), 8 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("KⳙⰤⅽ₪₯₰≳㸊㸷㵚", 6), 9 },
                    { WelriTec.Collections.ColumnCollection.Decrypt("KⲇὨὪὬẮℲⱾ䮒勌卆䌬", 6), 10 }
                };
            }
            // Unknown keywords fall through to the info-block check below.
            if (KeywordTable.Keywords.TryGetValue(keyword, out keywordIndex))
            {
                switch (keywordIndex)
                {
                    // Saves the current style and list dictionaries on their stacks, starts empty
                    // ones and clears columnSettings, so definitions read afterwards go into fresh
                    // collections.
                    case 0:
                        fontNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        fontsStack.Push(styleEntries);
                        styleEntries = new Dictionary<string, FontDefinition>();
                        listEntriesStack.Push(listEntries);
                        listEntries = new Dictionary<int, RtfColor>();
                        columnSettings = null;
                        return;
                    // Cases 1 to 5 set the table type, so later tokens are routed by the switch
                    // above, and each pushes the same string onto bookmarkNameStack. Cases 1 and 5
                    // also start a fresh FontDefinition or RtfColor.
                    case 1:
                        currentFont = new FontDefinition();
                        SetTableType(RtfTableType.FontTable);
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 2:
                        SetTableType(RtfTableType.StyleSheet);
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 3:
                        SetTableType(RtfTableType.ListTable);
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 4:
                        SetTableType(RtfTableType.ListOverrideTable);
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 5:
                        SetTableType(RtfTableType.ColorTable);
                        columnSettings = new RtfColor();
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 6:
                        // Cases 6 and 7 set isGroupOpen or isBinary and push that same string.
                        isGroupOpen = true;
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 7:
                        isBinary = true;
                        bookmarkNameStack.Push(WelriTec.Collections.ColumnCollection.Decrypt("⯸╠■Ξ", 6));
                        return;
                    case 8:
                        // int.Parse throws on a null or non-numeric parameter.
                        currentIndex = int.Parse(parameter);
                        return;
                    case 9:
                    case 10:
                        // Cases 9 and 10 save the previous isPictureData on inFieldStack before
                        // setting it, so the earlier value stays available on the stack.
                        inFieldStack.Push(isPictureData);
                        isPictureData = true;
                        return;
                }
            }
        }
        // Inside an info block, tokens that reach this point are ignored.
        if (isInfoBlock)
        {
            return;
        }
        ApplyRtfControl(token, keyword, parameter);
    }
}
