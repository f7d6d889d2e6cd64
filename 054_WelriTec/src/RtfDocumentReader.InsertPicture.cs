/*
 * Turns the hex text of an RTF picture group into a picture object or a shape property.
 * InsertPicture picks the destination from reader state: background or floating layout, the
 * current shape, the paragraph's last item, inBorder and lastFontName. DecodeHexToBytes turns the
 * hex text into bytes. CreatePicture either rebuilds a raw bitmap from layout's size and bit depth
 * or loads the bytes as an encoded image, then ApplyLayout copies layout's size, position,
 * wrapping and cropping onto the result. ApplyLayout reads isOpenGroup before it clears it, so the
 * flag must still be set when CreatePicture runs.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    private void InsertPicture(string hexData)
    {
        // Background and floating pictures skip CreatePicture and ApplyLayout. A floating anchored
        // picture goes to the current shape as property 4111. Any other such picture is held in
        // the picture field and is not added to the paragraph.
        if (layout.IsBackground || isFloating)
        {
            if (isFloating && isAnchored)
            {
                currentShape.SetShapeProperty(4111, DecodeHexToBytes(hexData));
            }
            else
            {
                picture = new DocPicture(document);
                picture.LoadImage(DecodeHexToBytes(hexData));
            }
            isOpenGroup = false;
            return;
        }

        // This applies when the paragraph ends in a PictureParagraph holding a ShapeGroup and the
        // current shape still needs its image bytes, or hasEndMark is set. The bytes then go onto
        // currentShape as property 4102 instead of becoming a new picture.
        if (GetCurrentParagraph().LastItem != null && currentShape != null
            && ((currentShape.IsImage && !currentShape.HasImageBytes) || hasEndMark)
            && (GetCurrentParagraph().LastItem as PictureParagraph)?.Shape is ShapeGroup)
        {
            currentShape.SetShapeProperty(4102, DecodeHexToBytes(hexData));
            isOpenGroup = false;
            return;
        }

        DocPicture newPicture = CreatePicture(hexData);
        // This uses the same shape test, but the last item is a PictureParagraph without a group.
        // The new picture replaces that item, taking its header flag from the shape.
        if (GetCurrentParagraph().LastItem != null && currentShape != null
            && ((currentShape.IsImage && !currentShape.HasImageBytes) || hasEndMark)
            && GetCurrentParagraph().LastItem is PictureParagraph
            && !((GetCurrentParagraph().LastItem as PictureParagraph).Shape is ShapeGroup)
            && lastFontName.ToLower() != "")
        {
            newPicture.IsHeaderPicture = currentShape.IsHeaderAutoShape;
            GetCurrentParagraph().Items.RemoveAt(GetCurrentParagraph().Items.Count - 1);
        }

        // Inside a border, or when lastFontName is empty, the picture is kept in the picture field
        // rather than added to the document.
        if (inBorder || lastFontName.ToLower() == "")
        {
            picture = newPicture;
        }
        else
        {
            AddDocumentObject(newPicture);
        }
        // Every exit path clears isOpenGroup, so the next picture group starts without it.
        isOpenGroup = false;
    }

    private byte[] DecodeHexToBytes(string hexData)
    {
        byte[] bytes;
        // Three fixed marker sequences are stripped from the text before digits are paired, so
        // they never reach the byte array.
        hexData = hexData.Replace("5c62696e64617461", string.Empty);
        hexData = hexData.Replace("5c70696369", string.Empty);
        hexData = hexData.Replace("5c626c697036534774616743", string.Empty);
        // Each two hex digits make one byte. With an odd length the last digit is dropped, and a
        // non-hex pair makes int.Parse throw FormatException.
        bytes = new byte[hexData.Length / 2];
        int index = 0;
        int position = 0;
        while (index < hexData.Length / 2) {
            string hex = hexData.Substring(index * 2, 2);
            int value = int.Parse(hex, NumberStyles.HexNumber);
            bytes[position++] = Convert.ToByte(value);
            index++;
        }
        tokenizer.Finished = false;
        return bytes;
    }

    private DocPicture CreatePicture(string hexData)
    {
        DocPicture result = new DocPicture(document);
        byte[] data = DecodeHexToBytes(hexData);
        if (layout.IsBitmap)
        {
            int bitsPerPixel = layout.BitsPerPixel;
            // The depth is recomputed only when it reads as 1 and both a row byte width and a
            // pixel width are known. For example, WidthBytes 300 over PictureWidth 100 gives 3 * 8
            // = 24.
            if (layout.WidthBytes > 0 && bitsPerPixel == 1 && layout.PictureWidth > 0)
            {
                bitsPerPixel = layout.WidthBytes / layout.PictureWidth * 8;
            }
            PixelFormat pixelFormat = GetPixelFormat(bitsPerPixel);
            using (Bitmap bitmap = new Bitmap(layout.PictureWidth, layout.PictureHeight, pixelFormat))
            {
                int offset = 0;
                if (pixelFormat == PixelFormat.Format24bppRgb)
                {
                    // Pixel bytes for 24-bit images start 40 bytes into the data.
                    offset = 40;
                }
                else if (pixelFormat == PixelFormat.Format8bppIndexed)
                {
                    System.Drawing.Imaging.ColorPalette palette = bitmap.Palette;
                    // The palette is read as 4-byte blue, green, red, unused entries starting at
                    // byte 40. It is capped at 256 entries, at the bitmap's palette size and at
                    // what the data holds, so short data fills fewer entries. Pixels then start at
                    // 1064, which is 40 + 256 * 4.
                    int paletteEntries = Math.Min(Math.Min(256, palette.Entries.Length), Math.Max(0, (data.Length - 40) / 4));
                    for (int entry = 0; entry < paletteEntries; entry++)
                    {
                        int blue = data[entry * 4 + 40];
                        int green = data[entry * 4 + 41];
                        int red = data[entry * 4 + 42];
                        palette.Entries[entry] = Color.FromArgb(red, green, blue);
                    }
                    bitmap.Palette = palette;
                    offset = 1064;
                }

                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                        ImageLockMode.ReadWrite, bitmap.PixelFormat);
                IntPtr scan0 = bitmapData.Scan0;
                int stride = Math.Abs(bitmapData.Stride);
                int length = stride * bitmap.Height;
                byte[] pixels = new byte[length];
                // For bottom-up data, source row r is written to destination row height - r - 1.
                // With height 3, row 0 lands at offset 2 * stride.
                if (layout.IsBottomUp)
                {
                    int height = bitmap.Height;
                    for (int row = 0; row < height; row++)
                    {
                        CopyAvailable(data, row * stride + offset, pixels, stride * (height - row) - stride, stride);
                    }
                }
                else
                {
                    CopyAvailable(data, offset, pixels, 0, length);
                }
                // Bytes that CopyAvailable could not fill stay zero, because a new byte array
                // starts zeroed.
                Marshal.Copy(pixels, 0, scan0, length);
                bitmap.UnlockBits(bitmapData);
                result.LoadImage(bitmap);
            }
        }
        else
        {
            result.LoadImage(data);
        }
        ApplyLayout(result, layout);
        return result;
    }

    private static void CopyAvailable(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int count)
    {
        // An out-of-range start copies nothing. Otherwise the count is clamped to what both arrays
        // still hold, so short data never throws.
        if (sourceIndex < 0 || sourceIndex >= source.Length || destinationIndex < 0)
        {
            return;
        }
        int available = Math.Min(count, Math.Min(source.Length - sourceIndex, destination.Length - destinationIndex));
        if (available > 0)
        {
            Array.Copy(source, sourceIndex, destination, destinationIndex, available);
        }
    }

    private void ApplyLayout(IPicture target, ListState state)
    {
        // A zero width or height is derived from the pixel size. In an open group it is divided by
        // 35.3, so 3530 gives 100. Otherwise it is scaled by 72/96, so 96 gives 72.
        if (isOpenGroup)
        {
            if (state.Width == 0f)
            {
                state.Width = state.PictureWidth / 35.3f;
            }
            if (state.Height == 0f)
            {
                state.Height = state.PictureHeight / 35.3f;
            }
        }
        else
        {
            if (state.Width == 0f)
            {
                state.Width = (state.PictureWidth * 72 / 96);
            }
            if (state.Height == 0f)
            {
                state.Height = (state.PictureHeight * 72 / 96);
            }
        }

        if (isOpenGroup)
        {
            state = ConvertLayoutUnits(state);
        }

        // Sizes and scales are copied only when positive, and positions only when nonzero, so zero
        // values leave the target's own values in place. Origins, alignments and wrapping are
        // always copied.
        if (state.Height > 0f)
        {
            target.Height = state.Height;
        }
        if (state.Width > 0f)
        {
            target.Width = state.Width;
        }
        if (state.HeightScale > 0f)
        {
            target.HeightScale = state.HeightScale;
        }
        if (state.WidthScale > 0f)
        {
            target.WidthScale = state.WidthScale;
        }

        target.HorizontalOrigin = state.HorizontalOrigin;
        target.VerticalOrigin = state.VerticalOrigin;
        target.HorizontalAlignment = state.HorizontalAlignment;
        target.VerticalAlignment = state.VerticalAlignment;
        target.TextWrappingStyle = state.TextWrappingStyle;
        target.TextWrappingType = state.TextWrappingType;

        if (state.VerticalPosition != 0f)
        {
            target.VerticalPosition = state.VerticalPosition;
        }
        if (state.HorizontalPosition != 0f)
        {
            target.HorizontalPosition = state.HorizontalPosition;
        }

        target.IsUnderText = state.IsUnderText;
        // This must follow the wrapping copy, because it overrides the copied style with Behind
        // for pictures under text.
        if (target.IsUnderText)
        {
            target.TextWrappingStyle = TextWrappingStyle.Behind;
        }

        if (target is DocPicture)
        {
            (target as DocPicture).OrderIndex = state.OrderIndex;
        }
        // Each crop edge is set only when it is nonzero.
        if (state.CropBottom != 0f)
        {
            (target as DocPicture).CropFromBottom = state.CropBottom;
        }
        if (state.CropLeft != 0f)
        {
            (target as DocPicture).CropFromLeft = state.CropLeft;
        }
        if (state.CropRight != 0f)
        {
            (target as DocPicture).CropFromRight = state.CropRight;
        }
        if (state.CropTop != 0f)
        {
            (target as DocPicture).CropFromTop = state.CropTop;
        }
        isOpenGroup = false;
    }

    private ListState ConvertLayoutUnits(ListState state)
    {
        int emusPerPoint = 12700;
        // Since 914400 / 72 equals 12700, each scale comes out as the effective size in points
        // times 100 over the base size. For example, Width 100 with WidthScale 50 gives width 50,
        // then 635000 EMUs, then 50 points, then a scale of 50.
        float width = state.Width * state.WidthScale / 100f;
        float height = state.Height * state.HeightScale / 100f;
        float widthEmus = 914400f * width / 72f;
        state.WidthScale = widthEmus / emusPerPoint * 100f / state.Width;
        float heightEmus = 914400f * height / 72f;
        state.HeightScale = heightEmus / emusPerPoint * 100f / state.Height;
        return state;
    }
}
