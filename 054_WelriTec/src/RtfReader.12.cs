/*
 * Turns hex-encoded picture data from the RTF stream into document content. InsertImage decides
 * where the decoded bytes go: onto the current shape as an attribute, into the pending picture
 * field, or appended to the current paragraph as a DocPicture. CreatePicture either loads the
 * bytes as an image file or, when layout.IsAnchorLocked is set, copies a raw pixel buffer into a
 * Bitmap. ApplyLayout then copies size, scale, anchoring, wrapping and crop values from the
 * FieldState onto the picture. The shared isPictureFlag picks the sizing path in ApplyLayout and
 * is cleared after each picture.
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Add the picture.
    /// </summary>
    private void InsertImage(string hexData)
    {
        // Pictures behind text or inside a footnote body are never appended here; they either go
        // to the open text box shape or wait in the picture field.
        if (layout.IsBehindText || inFootnoteBody)
        {
            if (inFootnoteBody && isTextBoxOpen)
            {
                currentShape.SetShapeAttribute(4111, DecodeHex(hexData));
            }
            else
            {
                picture = new DocPicture(this.document);
                picture.LoadImage(DecodeHex(hexData));
            }
        }
        else if (GetOrCreateParagraph().LastItem != null && currentShape != null
            && ((currentShape.IsImage && !currentShape.HasImageBytes) || this.isFloating)
            && GetOrCreateParagraph().LastItem is ShapeGroup)
        {
            // A ShapeGroup as the last item takes the bytes as attribute 4102 on the current shape
            // instead of becoming a separate picture.
            currentShape.SetShapeAttribute(4102, DecodeHex(hexData));
        }
        else
        {
            DocPicture pic = CreatePicture(hexData);
            // When the last item is a plain ShapeObject and listOverrideText is non-empty, the new
            // picture replaces that shape and keeps its header flag.
            if (GetOrCreateParagraph().LastItem != null && currentShape != null
                && ((currentShape.IsImage && !currentShape.HasImageBytes) || this.isFloating)
                && GetOrCreateParagraph().LastItem is ShapeObject
                && !(GetOrCreateParagraph().LastItem is ShapeGroup)
                && listOverrideText.ToLower() != "")
            {
                pic.IsHeaderPicture = currentShape.IsHeaderAutoShape;
                GetOrCreateParagraph().Items.RemoveAt(GetOrCreateParagraph().Items.Count - 1);
            }

            // An empty listOverrideText or the first-paragraph flag keeps the picture pending in
            // the field rather than adding it to the paragraph.
            if (isFirstParagraph2 || listOverrideText.ToLower() == "")
            {
                picture = pic;
            }
            else
            {
                AppendItem(pic);
            }
        }

        // Cleared on every path, so the next picture starts with the flag off.
        isPictureFlag = false;
    }

    /// <summary>
    /// Converts hex text to bytes.
    /// </summary>
    /// <param name="hexdata">Hex data</param>
    /// <returns></returns>
    private byte[] DecodeHex(string hexdata)
    {
        // Backslashes and braces are dropped, so "{0A\1F}" becomes "0A1F" and decodes to 0x0A,
        // 0x1F.
        hexdata = hexdata.Replace(@"\", "");
        hexdata = hexdata.Replace("{", "");
        hexdata = hexdata.Replace("}", "");
        // Integer halving drops a trailing odd digit; any other non-hex character, such as
        // whitespace, makes int.Parse throw FormatException.
        byte[] result = new byte[hexdata.Length / 2];
        int s = 0;
        int h = 0;
        while (s < hexdata.Length / 2)
        {
            string x = hexdata.Substring(s * 2, 2);
            int i = int.Parse(x, System.Globalization.NumberStyles.HexNumber);
            result[h++] = Convert.ToByte(i);
            s++;
        }
        this.tokenizer.ᜁ(false);
        return result;
    }

    /// <summary>
    /// Creates a picture from hex image data.
    /// </summary>
    /// <param name="hexData"></param>
    /// <returns></returns>
    private DocPicture CreatePicture(string hexData)
    {
        DocPicture pic = new DocPicture(this.document);
        byte[] b = DecodeHex(hexData);

        // Without the lock flag the bytes are treated as a complete image file; otherwise they are
        // raw pixels sized by layout.ZOrder by layout.RelativeIndex.
        if (this.layout.IsAnchorLocked == false)
        {
            pic.LoadImage(b);
        }
        else
        {
            int bitC = layout.ScaleX;
            if (layout.Rotation > 0 && bitC == 1)
            {
                // Integer division happens before the multiply, e.g. Rotation 300 and ZOrder 100
                // give 3 * 8 = 24.
                bitC = layout.Rotation / layout.ZOrder * 8;
            }

            PixelFormat format = GetPixelFormat(bitC);
            Bitmap s = new Bitmap(layout.ZOrder, layout.RelativeIndex, format);
            try
            {
                int p = 0;
                PixelFormat pixelFormat = s.PixelFormat;
                if (pixelFormat == PixelFormat.Format24bppRgb)
                {
                    // Pixel data starts after the first 40 bytes.
                    p = 40;
                }
                else
                {
                    if (pixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        ColorPalette palette = s.Palette;
                        int index = 0;
                        // Entries 0 to 254 are read from four-byte records starting at byte 40, in
                        // blue, green, red order; entry 0 uses bytes 40, 41 and 42.
                        while (index < 255)
                        {
                            int blue = b[index * 4 + 1 + 39];
                            int green = b[index * 4 + 2 + 39];
                            int red = b[index * 4 + 3 + 39];
                            palette.Entries[index] = Color.FromArgb(red, green, blue);
                            index++;
                        }
                        s.Palette = palette;
                        // 1064 is 40 plus 256 four-byte palette records. Other formats keep offset
                        // 0.
                        p = 1064;
                    }
                }

                Rectangle rc = new Rectangle(0, 0, s.Width, s.Height);
                System.Drawing.Imaging.BitmapData new_bitmap_data = s.LockBits(rc, System.Drawing.Imaging.ImageLockMode.ReadWrite, s.PixelFormat);

                IntPtr pBits = new_bitmap_data.Scan0;

                // The stride from LockBits may include row padding, and the buffer b must hold at
                // least offset plus stride times height bytes or Array.Copy throws.
                int nStride = Math.Abs(new_bitmap_data.Stride);
                int nSize = nStride * s.Height;
                byte[] pixels = new byte[nSize];

                if (!layout.AllowOverlap)
                {
                    System.Array.Copy(b, p, pixels, 0, nSize);
                }
                else
                {
                    // Rows are copied in reverse: source row r lands at destination row height - 1
                    // - r, so with height 3 row 0 goes to byte nStride * 2.
                    int row = 0;
                    int height = s.Height;
                    while (row < height)
                    {
                        System.Array.Copy(b, row * nStride + p, pixels, nStride * (height - row) - nStride, nStride);
                        row++;
                    }
                }

                Marshal.Copy(pixels, 0, pBits, nSize);
                s.UnlockBits(new_bitmap_data);
                pixels = null;

                pic.LoadImage((Image)s);
            }
            finally
            {
                // The bitmap is disposed once LoadImage returns, whether or not loading succeeded.
                if (s != null)
                {
                    s.Dispose();
                }
            }
        }

        ApplyLayout(pic, layout);
        b = null;
        return pic;
    }

    /// <summary>
    /// Apply the shape options for IPicture. 
    /// </summary>
    /// <param name="pic">Represents the IPicture</param>
    /// <param name="state">Represents the parameters</param>
    private void ApplyLayout(IPicture pic, FieldState state)
    {
        // Only values still zero are filled in from ZOrder and RelativeIndex; explicit sizes are
        // kept.
        if (isPictureFlag)
        {
            if (state.ᜃ() == 0f)
            {
                state.ᜃ(state.ZOrder / 35.3f);
            }
            if (state.ᜂ() == 0f)
            {
                state.ᜀ(state.RelativeIndex / 35.3f);
            }
        }
        else
        {
            if (state.ᜃ() == 0f)
            {
                // The product is computed in int before the cast, so 100 gives 75 and 101 gives
                // 7272 / 96 = 75 as well.
                state.ᜃ((float)(state.ZOrder * 72 / 96));
            }
            if (state.ᜂ() == 0f)
            {
                state.ᜀ((float)(state.RelativeIndex * 72 / 96));
            }
        }
        if (isPictureFlag)
        {
            state = ConvertUnits(state);
        }
        // Zero or negative sizes and scales leave the picture's existing values untouched.
        if (state.ᜂ() > 0)
        {
            pic.Height = state.ᜂ();
        }
        if (state.ᜃ() > 0)
        {
            pic.Width = state.ᜃ();
        }
        if (state.ᜁ() > 0)
        {
            pic.HeightScale = state.ᜁ();
        }
        if (state.ᜀ() > 0)
        {
            pic.WidthScale = state.ᜀ();
        }
        // Anchors, alignment and wrapping are copied unconditionally, even when the state holds
        // defaults.
        pic.HorizontalOrigin = state.HorizontalAnchor;
        pic.VerticalOrigin = state.VerticalAnchor;
        pic.HorizontalAlignment = state.HorizontalAlignment;
        pic.VerticalAlignment = state.VerticalAlignment;
        pic.TextWrappingStyle = state.WrappingStyle;
        pic.TextWrappingType = state.WrappingType;
        if (state.Height != 0f)
        {
            pic.VerticalPosition = state.Height;
        }
        if (state.Width != 0f)
        {
            pic.HorizontalPosition = state.Width;
        }
        pic.IsUnderText = state.IsLocked;
        // Locking overrides the wrapping style set a few lines above.
        if (pic.IsUnderText)
        {
            pic.TextWrappingStyle = TextWrappingStyle.Behind;
        }
        if (pic is DocPicture)
        {
            ((DocPicture)pic).OrderIndex = state.LayoutFlags;
        }
        // Zero crop values are skipped, so a crop already on the picture survives.
        if (state.ChildTop != 0f)
        {
            (pic as DocPicture).CropFromBottom = state.ChildTop;
        }
        if (state.ChildWidth != 0f)
        {
            (pic as DocPicture).CropFromLeft = state.ChildWidth;
        }
        if (state.ChildHeight != 0f)
        {
            (pic as DocPicture).CropFromRight = state.ChildHeight;
        }
        if (state.ChildLeft != 0f)
        {
            (pic as DocPicture).CropFromTop = state.ChildLeft;
        }
        isPictureFlag = false;
    }

    /// <summary>
    /// Recalculates the scale values from points through EMU.
    /// </summary>
    /// <param name="state">Represents the PictureFormat. </param>
    /// <returns></returns>
    private FieldState ConvertUnits(FieldState state)
    {
        // 12700 EMU per point and 914400 EMU per inch. Example: base 200 with scale 50 gives 100
        // points, 1,270,000 EMU, back to 100 points, and 100 * 100 / 200 = 50.
        int i = 12700;
        float widthPoints = state.ᜃ() * state.ᜀ() / 100f;
        float heightPoints = state.ᜂ() * state.ᜁ() / 100f;
        float widthEmu = 914400 * widthPoints / 72f;
        state.ᜁ((widthEmu / i) * 100 / state.ᜃ());
        float height = 914400 * heightPoints / 72f;
        state.ᜂ((height / i) * 100 / state.ᜂ());
        return state;
    }
}
