/*
 * Reads picture data and paragraph formatting while an RTF document is parsed, and routes control
 * words to their handlers. LoadPicture turns a hex string into bytes. It either hands the bytes
 * straight to a DocPicture or, when imageLayout is locked, rebuilds a Bitmap from raw pixel rows.
 * ApplyPictureFormat then sizes and places the picture from that same imageLayout and clears
 * isPictureDataValid for the next picture. CopyParagraphFormat merges only the properties a source
 * format marks as set into a target. HandleRtfControlWord sends words inside a font, list, color
 * or style table to a table handler, acts on a fixed set of words, and passes everything else to
 * ProcessControlWord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Tables;

internal partial class RtfDocumentReader : IDisposable {

    #region 根据类型获取图片数据，并生成DocPicture对象返回
    /// <summary>
    /// 根据类型获取图片数据，启生成DocPicture对象返回
    /// </summary>
    private DocPicture LoadPicture(string hexData) {
        DocPicture picture = new DocPicture(document);
        byte[] data = HexToBytes(hexData);
        // An unlocked layout means the bytes already form a complete image file, so no pixel work
        // is needed.
        if (!imageLayout.IsLocked) {
            picture.LoadImage(data);
        } else {
            // A bit count of 1 with a positive GroupId is derived by integer math from GroupId
            // divided by the width in ZOrder. For example, GroupId 300 and ZOrder 100 give 3 * 8 =
            // 24.
            int bitCount = imageLayout.ScaleX;
            if (imageLayout.GroupId > 0 && bitCount == 1) {
                bitCount = imageLayout.GroupId / imageLayout.ZOrder * 8;
            }
            PixelFormat format = GetPixelFormat(bitCount);
            // The bitmap is ZOrder pixels wide and ShapeId pixels high. It is disposed at the end
            // of the block, after LoadImage has been given it.
            using (Bitmap bitmap = new Bitmap(imageLayout.ZOrder, imageLayout.ShapeId, format)) {
                int offset = 0;
                if (format == PixelFormat.Format24bppRgb) {
                    // For 24-bit data the first 40 bytes are skipped, and pixel rows start right
                    // after them.
                    offset = 40;
                } else if (format == PixelFormat.Format8bppIndexed) {
                    ColorPalette palette = bitmap.Palette;
                    // Each palette entry takes 4 bytes starting at byte 40, with blue, green and
                    // red at i*4+40, +41 and +42. Entry 0 reads bytes 40 to 42.
                    for (int i = 0; i < 255; i++) {
                        int blue = data[i * 4 + 1 + 39];
                        int green = data[i * 4 + 2 + 39];
                        int red = data[i * 4 + 3 + 39];
                        palette.Entries[i] = Color.FromArgb(red, green, blue);
                    }
                    bitmap.Palette = palette;
                    // 1064 is the 40 header bytes plus 256 four-byte palette entries, so the pixel
                    // rows start after the palette.
                    offset = 1064;
                }
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                IntPtr scan = bitmapData.Scan0;
                // The stride is the padded row length GDI+ uses, and the source rows are read with
                // that same length. Abs covers a negative stride.
                int stride = Math.Abs(bitmapData.Stride);
                int size = stride * bitmap.Height;
                byte[] pixels = new byte[size];
                if (!imageLayout.IsHiddenShape) {
                    // Rows are copied in stored order as one block of stride * height bytes.
                    // Array.Copy throws if data is shorter than offset plus that size.
                    Array.Copy(data, offset, pixels, 0, size);
                } else {
                    int height = bitmap.Height;
                    for (int row = 0; row < height; row++) {
                        // Source row r goes to destination row height-1-r, which flips the image
                        // vertically. With a height of 3, row 0 lands in row 2 and row 2 lands in
                        // row 0.
                        Array.Copy(data, row * stride + offset, pixels, stride * (height - row) - stride, stride);
                    }
                }
                // The pixels are written into the locked bitmap memory before UnlockBits, so the
                // bitmap holds them when LoadImage reads it.
                Marshal.Copy(pixels, 0, scan, size);
                bitmap.UnlockBits(bitmapData);
                pixels = null;
                picture.LoadImage(bitmap);
            }
        }
        // Both branches meet here, so every picture gets its size, position and wrapping from the
        // shared imageLayout.
        ApplyPictureFormat(picture, imageLayout);
        data = null;
        return picture;
    }

    private void ApplyPictureFormat(IPicture picture, ExportOptions layout) {
        // The flag picks the unit conversion. When it is set, ZOrder and ShapeId are divided by
        // 35.3. Otherwise they are treated as pixels and scaled by 72/96.
        if (isPictureDataValid) {
            if (layout.GetTop() == 0f) {
                layout.SetTop(layout.ZOrder / 35.3f);
            }
            if (layout.GetLeft() == 0f) {
                layout.SetLeft(layout.ShapeId / 35.3f);
            }
        } else {
            if (layout.GetTop() == 0f) {
                // This arithmetic runs in int before the cast, so fractions are dropped. ZOrder
                // 100 gives 7200 / 96 = 75, and ZOrder 10 gives 720 / 96 = 7.
                layout.SetTop((float)(layout.ZOrder * 72 / 96));
            }
            if (layout.GetLeft() == 0f) {
                layout.SetLeft((float)(layout.ShapeId * 72 / 96));
            }
        }
        if (isPictureDataValid) {
            // The conversion runs only on the flagged path, after any zero Top or Left has been
            // filled in above.
            layout = ConvertPictureUnits(layout);
        }
        // Each size and scale is assigned only when positive, so zero or negative layout values
        // leave the picture's current values untouched. The Left value goes to Height and the Top
        // value goes to Width.
        if (layout.GetLeft() > 0f) {
            picture.Height = layout.GetLeft();
        }
        if (layout.GetTop() > 0f) {
            picture.Width = layout.GetTop();
        }
        if (layout.GetWidth() > 0f) {
            picture.HeightScale = layout.GetWidth();
        }
        if (layout.GetHeight() > 0f) {
            picture.WidthScale = layout.GetHeight();
        }
        picture.HorizontalOrigin = layout.HorizontalRelativeTo;
        picture.VerticalOrigin = layout.VerticalRelativeTo;
        picture.HorizontalAlignment = layout.HorizontalAlignment;
        picture.VerticalAlignment = layout.VerticalAlignment;
        picture.TextWrappingStyle = layout.WrappingStyle;
        picture.TextWrappingType = layout.WrappingType;
        // DistanceLeft must be positive to be copied, while DistanceTop is copied whenever it is
        // nonzero, negative values included.
        if (layout.DistanceLeft > 0f) {
            picture.VerticalPosition = layout.DistanceLeft;
        }
        if (layout.DistanceTop != 0f) {
            picture.HorizontalPosition = layout.DistanceTop;
        }
        picture.IsUnderText = layout.IsBehindText;
        // Only a DocPicture has OrderIndex, so other IPicture types skip this assignment.
        if (picture is DocPicture) {
            ((DocPicture)picture).OrderIndex = layout.Flags;
        }
        // Clearing the flag here means a later picture uses the 72/96 path unless the flag is set
        // again first.
        isPictureDataValid = false;
    }

    private ExportOptions ConvertPictureUnits(ExportOptions layout) {
        // The 12700 factor cancels the 914400/72 factor below, so each new value comes back to its
        // old one up to rounding. With Top 72 and Height 50: width 36, 457200 EMUs, /12700 = 36,
        // *100/72 = 50.
        int emusPerPoint = 12700;
        float width = layout.GetTop() * layout.GetHeight() / 100f;
        float height = layout.GetLeft() * layout.GetWidth() / 100f;
        float widthEmus = 914400f * width / 72f;
        layout.SetHeight(widthEmus / (float)emusPerPoint * 100f / layout.GetTop());
        float heightEmus = 914400f * height / 72f;
        layout.SetWidth(heightEmus / (float)emusPerPoint * 100f / layout.GetLeft());
        return layout;
    }

    #endregion

    /// <summary>
    /// The numeric keys passed to HasValue mark which source properties were set. Only those
    /// properties are copied, so unset ones never overwrite the target. Null on either side returns
    /// without doing anything.
    /// </summary>
    private void CopyParagraphFormat(ParagraphFormat source, ParagraphFormat target) {
        if (source == null || target == null) {
            return;
        }
        if (source.HasValue(21)) {
            target.BackColor = source.BackColor;
        }
        if (source.HasValue(8)) {
            target.BeforeSpacing = source.BeforeSpacing;
        }
        if (source.HasValue(9)) {
            target.AfterSpacing = source.AfterSpacing;
        }
        if (source.HasValue(31)) {
            target.IsBidi = source.IsBidi;
        }
        // Borders are copied whatever HasValue reports.
        target.Borders.CopyFrom(source.Borders);
        // These flags are only ever raised to true, never cleared. Merging several sources
        // therefore keeps a flag on once any source has set it.
        if (source.HasValue(22) && source.IsColumnBreakAfter) {
            target.IsColumnBreakAfter = true;
        }
        if (source.HasValue(71) && source.IsContextualSpacing) {
            target.IsContextualSpacing = true;
        }
        if (source.HasValue(32)) {
            target.ForeColor = source.ForeColor;
        }
        if (source.HasValue(0)) {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }
        if (source.HasValue(6) && source.KeepLines) {
            target.KeepLines = true;
        }
        if (source.HasValue(10) && source.KeepFollow) {
            target.KeepFollow = true;
        }
        if (source.HasValue(2)) {
            target.LeftIndent = source.LeftIndent;
        }
        if (source.HasValue(3)) {
            target.RightIndent = source.RightIndent;
        }
        if (source.HasValue(5)) {
            target.FirstLineIndent = source.FirstLineIndent;
        }
        // The bidirectional indents are copied only when the target has key 31 set. Key 31 is the
        // same key that gates IsBidi above.
        if (target.HasValue(31)) {
            if (source.HasValue(68)) {
                target.LeftIndentBi = source.LeftIndentBi;
            }
            if (source.HasValue(69)) {
                target.RightIndentBi = source.RightIndentBi;
            }
            if (source.HasValue(70)) {
                target.FirstLineIndentBi = source.FirstLineIndentBi;
            }
        }
        // Line spacing and its rule are copied without a HasValue check, but only while
        // isFirstParagraph is set.
        if (isFirstParagraph) {
            target.LineSpacing = source.LineSpacing;
            target.LineSpacingRule = source.LineSpacingRule;
        }
        // A Body outline level is never copied, so a source left at Body cannot reset a heading
        // level on the target.
        if (source.HasValue(56) && source.OutlineLevel != OutlineLevel.Body) {
            target.OutlineLevel = source.OutlineLevel;
        }
        if (source.HasValue(13) && source.PageBreakAfter) {
            target.PageBreakAfter = true;
        }
        if (source.HasValue(12) && source.PageBreakBefore) {
            target.PageBreakBefore = true;
        }
        if (source.HasValue(55) && source.IsSpacingAfterAuto) {
            target.IsSpacingAfterAuto = true;
        }
        if (source.HasValue(54) && source.IsSpacingBeforeAuto) {
            target.IsSpacingBeforeAuto = true;
        }
        if (source.HasValue(33)) {
            target.TextureStyle = source.TextureStyle;
        }
        if (source.HasValue(11)) {
            target.IsWidowControl = source.IsWidowControl;
        }
        // WrapFrameAround is checked directly, with no HasValue key.
        if (source.WrapFrameAround) {
            target.WrapFrameAround = true;
        }
        if (source.HasValue(33)) {
            target.TextureStyle = source.TextureStyle;
        }
        // Without tab data the method ends here, so this has to stay the last step.
        if (!source.HasValue(30)) {
            return;
        }
        foreach (Tab tab in source.Tabs) {
            // A tab is added only when no tab with the same position, justification and leader
            // already exists, which keeps repeated merges from duplicating tabs.
            if (!target.Tabs.HasTab(tab.Position, tab.Justification, tab.TabLeader)) {
                target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
            }
        }
    }

    private void HandleRtfControlWord(string text, string controlWord, string parameter) {
        int stringKey = 2;
        // Inside a font, list, list override, color or style sheet table, the word goes only to
        // that table's handler and then the method returns. Any other table type is ignored.
        if (GetCurrentTableType() != RtfTableType.None) {
            RtfTableType rtfTableType = GetCurrentTableType();
            switch (rtfTableType) {
                case RtfTableType.FontTable:
                    HandleTextControl(currentSource, controlWord, parameter);
                    break;
                case RtfTableType.ListTable:
                case RtfTableType.ListOverrideTable:
                    ApplyListControl(currentSource, controlWord, parameter);
                    break;
                case RtfTableType.ColorTable:
                    ApplyColumns(currentSource, controlWord, parameter);
                    break;
                case RtfTableType.StyleSheet:
                    ProcessControlWord(text, controlWord, parameter);
                    break;
            }
            return;
        }
        if (controlWord != null) {
            // The index is built on the first call and is reused afterwards through StyleTables.
            // The values 0 to 10 select the cases below.
            if (StyleTables.ControlWordIndex == null) {
                StyleTables.ControlWordIndex = new Dictionary<string, int>(11) {
                    {
                        BookmarkStart.b(null, stringKey),
                        0
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        1
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        2
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        3
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        4
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        5
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        6
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        7
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        8
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        9
                    },
                    {
                        BookmarkStart.b(null, stringKey),
                        10
                    }
                };
            }
            int index;
            // Every matched case returns, so ProcessControlWord is never reached for these words.
            if (StyleTables.ControlWordIndex.TryGetValue(controlWord, out index)) {
                switch (index) {
                    case 0:
                        // The current named styles and numbered lists are pushed onto stacks and
                        // replaced with empty dictionaries, so the new group starts with none.
                        // columnSettings is reset as well.
                        GroupNameStack.Push(BookmarkStart.b(null, stringKey));
                        NamedStylesStack.Push(NamedStyles);
                        NamedStyles = new Dictionary<string, TextBuffer>();
                        NumberedListsStack.Push(NumberedLists);
                        NumberedLists = new Dictionary<int, BorderColor>();
                        columnSettings = null;
                        return;
                    case 1:
                        // A fresh TextBuffer is made so the font table collects its entries into a
                        // new buffer.
                        currentFont = new TextBuffer();
                        SetCurrentTableType(RtfTableType.FontTable);
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 2:
                        SetCurrentTableType(RtfTableType.StyleSheet);
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 3:
                        SetCurrentTableType(RtfTableType.ListTable);
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 4:
                        SetCurrentTableType(RtfTableType.ListOverrideTable);
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 5:
                        SetCurrentTableType(RtfTableType.ColorTable);
                        // Entering this table also replaces columnSettings with a new BorderColor.
                        columnSettings = new BorderColor();
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 6:
                        isFieldOpen = true;
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 7:
                        isGroupPending = true;
                        FontStack.Push(BookmarkStart.b(null, stringKey));
                        return;
                    case 8:
                        // int.Parse throws when the parameter is null or not a number.
                        ansiCodePage = int.Parse(parameter);
                        return;
                    case 9:
                    case 10:
                        // The current isInTextFrame value is pushed onto InTableFlags before it is
                        // set to true, so the earlier value is kept.
                        InTableFlags.Push(isInTextFrame);
                        isInTextFrame = true;
                        return;
                }
            }
        }
        // A null word or one not in the index reaches this point, and it is processed only while
        // forceVisible is false.
        if (!forceVisible) {
            ProcessControlWord(text, controlWord, parameter);
        }
    }
}
