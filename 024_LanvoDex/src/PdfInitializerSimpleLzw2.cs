using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class PdfInitializerSimpleLzw2
{
    #region Methods

    private Image LoadImage(Stream stream)
    {
        // LoadImage hands the stream to CreateBaseImage when its length fits a whole-image layout:
        // width*height*3 or *4 bytes, either one plus one byte, or width*height bytes together
        // with one particular color space name. For example, a 10x4 image matches at 120, 160, 121
        // or 161 bytes. Any other length falls through to building an image from the soft mask.
        int iWidth = (int)GetWidth();
        int iHeight = (int)GetHeight();
        if (stream.Length == (iWidth * iHeight * 3))
        {
            return CreateBaseImage(stream);
        }
        if (stream.Length == (iWidth * iHeight * 4))
        {
            return CreateBaseImage(stream);
        }
        if (stream.Length == (iWidth * iHeight * 3 + 1))
        {
            return CreateBaseImage(stream);
        }
        if (stream.Length == (iWidth * iHeight * 4 + 1))
        {
            return CreateBaseImage(stream);
        }
        if (stream.Length == (iWidth * iHeight) && GetColorSpaceName() == PdfNamedAction.b("", 12))
        {
            return CreateBaseImage(stream);
        }

        if (GetSoftMask() == null || !(GetSoftMask() is PdfStream))
            return null;

        // The soft mask is wrapped in a second instance that shares this object's colorSource, so
        // its width, height, bit depth and filter are read from the mask itself.
        PdfInitializerSimpleLzw2 mask = new PdfInitializerSimpleLzw2(colorSource, GetSoftMask());
        if (mask.GetBitsPerComponent() != 1)
            return null;
        if (mask.GetColorSpaceName() != PdfNamedAction.b("", 12))
            return null;
        // For this one filter name the mask renders itself through its own GetImage, with isMask
        // set first. The bit-by-bit path below is skipped.
        if (mask.GetFilterName() == PdfNamedAction.b("", 12))
        {
            mask.isMask = true;
            return mask.GetImage();
        }

        // Masked pixels default to opaque black. They take the first three colorKey values only
        // when the color space name matches, bitDepth is 3 and colorKey holds exactly six entries.
        Color maskColor = Color.FromArgb(255, 0, 0, 0);
        if (GetColorSpaceName() == PdfNamedAction.b("", 12) && bitDepth == 3 && colorKey != null && colorKey.Length == 6)
        {
            maskColor = Color.FromArgb(255, colorKey[0], colorKey[1], colorKey[2]);
        }

        mask.Decode();
        Stream maskStream = mask.GetStream();
        // The stream is rewound so that reading always starts at byte zero, whatever position
        // Decode left it at.
        maskStream.Position = 0;
        int length = (int)maskStream.Length;
        byte[] packed = new byte[length];
        maskStream.Read(packed, 0, length);

        // Each packed byte expands to eight 0/1 entries, most significant bit first. For example,
        // 0xA0 becomes 1,0,1,0,0,0,0,0, because the lowest bit is stored at offset+7 and each
        // shift moves the next bit one slot earlier.
        byte[] bits = new byte[length * 8];
        int offset = 0;
        for (int index = 0; index < length; index++)
        {
            byte value = packed[index];
            for (int bit = 7; bit >= 0; bit--)
            {
                bits[offset + bit] = (byte)(value & 1);
                value >>= 1;
            }
            offset += 8;
        }

        int maskWidth = (int)mask.GetWidth();
        int maskHeight = (int)mask.GetHeight();
        // The row stride comes from the total bit count, so any padding bits at the end of each
        // row are counted. For example, 3 bytes for a mask of height 2 gives 24 bits and a
        // rowLength of 12. A mask height of zero throws DivideByZeroException here.
        int rowLength = bits.Length / maskHeight;
        ImageBuffer buffer = new ImageBuffer(maskWidth, maskHeight);
        for (int y = 0; y < maskHeight; y++)
        {
            for (int x = 0; x < maskWidth; x++)
            {
                int position = y * rowLength + x;
                // Positions within two entries of the end cannot supply three bits, so those
                // pixels are never set.
                if (position + 2 >= bits.Length)
                    continue;
                // A pixel gets maskColor only when it and the next two bits are all 1. Every other
                // pixel becomes fully transparent white.
                if (bits[position] == 1 && bits[position + 1] == 1 && bits[position + 2] == 1)
                    buffer.SetPixel(x, y, maskColor);
                else
                    buffer.SetPixel(x, y, Color.FromArgb(0, 255, 255, 255));
            }
        }

        // The image is created from the buffer's stream before the buffer is closed.
        Image result = Image.FromStream(buffer.GetStream());
        buffer.Close();
        return result;
    }

    /// <summary>
    /// Unpacks bpc-bit samples row by row and drops samples that fall inside the mask ranges. Each
    /// remaining sample is resolved to a color through ResolvePixelColor, which shares colorTable
    /// across calls. The pixels are written straight into a locked 32-bit ARGB bitmap.
    /// </summary>
    private unsafe Image FillBitmap(int width, int height, int bpc, byte[] baseStream, byte[] lookup, int colorSpaceType)
    {
        Bitmap retBmp = new Bitmap(width, height);
        Dictionary<int, Color> colorTable = new Dictionary<int, Color>();
        BitmapData bitmapdata = retBmp.LockBits(new Rectangle(0, 0, retBmp.Width, retBmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        byte* pBitmap = (byte*)(void*)bitmapdata.Scan0;

        bool hasMask = false;
        PdfArray maskRange = null;
        if (resources.ContainsKey(PdfNamedAction.b("", 10)))
        {
            hasMask = true;
            maskRange = resources.GetItem(PdfNamedAction.b("", 10)) as PdfArray;
        }

        PDFColorSpace pdfColorspace = null;
        // Types 0 to 3 look up a named color space. Type 4 wraps the instance's colorSpace and
        // function in an AlternateColorSpace. Any other value leaves pdfColorspace null.
        switch (colorSpaceType)
        {
            case 0:
                pdfColorspace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 10));
                break;
            case 1:
                pdfColorspace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 10));
                break;
            case 2:
            case 3:
                pdfColorspace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 10));
                break;
            case 4:
                pdfColorspace = new AlternateColorSpace(colorSpace, function);
                break;
        }

        int index = 0;
        for (int y = 0; y < height; y++)
        {
            // The bit buffer is reset on every row, so each row starts on a fresh byte. With bpc 4
            // and byte 0xB7, the first pixel decodes 0xB. The buffer then keeps 0x7 with four bits
            // left, and the next pixel uses them without reading another byte.
            int bits = 0;
            int bitsleft = 0;
            for (int x = 0; x < width; x++)
            {
                if (bitsleft < bpc)
                {
                    bits = (bits << 8) | baseStream[index++];
                    bitsleft = bitsleft + 8;
                }
                int decoded = bits >> (bitsleft - bpc);
                bits = bits ^ (decoded << (bitsleft - bpc));
                bitsleft = bitsleft - bpc;

                Color c = Color.Empty;
                // A sample inside a two-element mask range keeps Color.Empty, whose channels are
                // all zero, so the pixel is transparent.
                bool inFirstRange = hasMask && maskRange != null && maskRange.GetCount() == 2
                    && decoded >= (maskRange.GetItem(0) as PdfNumber).GetValue()
                    && decoded <= (maskRange.GetItem(1) as PdfNumber).GetValue();
                if (!inFirstRange)
                {
                    // This check uses the byte counter index, not the pixel position, to choose
                    // the range pair. It only applies while index is at most half the array's
                    // count.
                    bool inByteRange = hasMask && maskRange != null && index <= maskRange.GetCount() / 2
                        && decoded >= (maskRange.GetItem((index - 1) * 2) as PdfNumber).GetValue()
                        && decoded <= (maskRange.GetItem((index - 1) * 2 + 1) as PdfNumber).GetValue();
                    if (!inByteRange)
                        c = ResolvePixelColor(lookup, pdfColorspace, decoded, colorTable);
                }

                // Memory order is B, G, R, A for Format32bppArgb, so the channels are stored in
                // reverse.
                byte* pData = pBitmap + y * bitmapdata.Stride + x * 4;
                pData[2] = c.R;
                pData[1] = c.G;
                pData[0] = c.B;
                pData[3] = c.A;
            }
        }
        // The bits must be unlocked before the bitmap can be returned and used.
        retBmp.UnlockBits(bitmapdata);

        return retBmp;
    }

    private unsafe Image DecodeFromResources(PdfDictionary dictionary, int width, int height, byte[] data)
    {
        // Returns null when the data is shorter than one bit per pixel and the filter name is
        // non-empty. It also returns null for one specific filter name.
        if (data.Length < width * height / 8 && GetFilterName() != "")
            return null;
        if (GetFilterName() == PdfNamedAction.b("", 0))
            return null;

        // Zero bits default to black and one bits to white. The decode array below can swap these
        // colors or make one of them transparent.
        Color zeroColor = Color.Black;
        Color oneColor = Color.White;
        PdfArray decode = null;
        if (dictionary.GetItem(PdfNamedAction.b("", 0)) != null && dictionary.GetItem(PdfNamedAction.b("", 0)) is PdfArray)
            decode = dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfArray;
        if (dictionary.GetItem(PdfNamedAction.b("", 0)) != null && dictionary.GetItem(PdfNamedAction.b("", 0)) is PdfArray)
            decode = dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfArray;

        if (decode != null && decode.GetCount() > 0)
        {
            PdfObject first = decode.GetItem(0);
            if (first is PdfArray)
            {
                PdfArray range = first as PdfArray;
                if (range != null && range.GetCount() > 0 && range.GetItem(0) is PdfNumber)
                {
                    int low = (range.GetItem(0) as PdfNumber).GetIntValue();
                    int high = (range.GetItem(1) as PdfNumber).GetIntValue();
                    // A [1,0] pair makes zero bits transparent white. One bits then take an ARGB
                    // value from a numeric entry if one exists, and black otherwise.
                    if (low == 1 && high == 0)
                    {
                        zeroColor = Color.FromArgb(0, 255, 255, 255);
                        if (dictionary.GetItem(PdfNamedAction.b("", 0)) != null && dictionary.GetItem(PdfNamedAction.b("", 0)) is PdfNumber)
                            oneColor = Color.FromArgb((dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfNumber).GetIntValue());
                        else
                            oneColor = Color.Black;
                    }
                    else if (low == 0 && high == 1)
                    {
                        // A [0,1] pair is the mirror case: zero bits take the numeric ARGB value
                        // or black, and one bits become transparent.
                        if (dictionary.GetItem(PdfNamedAction.b("", 0)) != null && dictionary.GetItem(PdfNamedAction.b("", 0)) is PdfNumber)
                            zeroColor = Color.FromArgb((dictionary.GetItem(PdfNamedAction.b("", 0)) as PdfNumber).GetIntValue());
                        else
                            zeroColor = Color.Black;
                        oneColor = Color.FromArgb(0, 255, 255, 255);
                    }
                }
            }
            else if (decode.GetItem(0) is PdfNumber && (decode.GetItem(0) as PdfNumber).GetIntValue() == 1)
            {
                // A plain leading number of 1 inverts the default colors.
                zeroColor = Color.White;
                oneColor = Color.Black;
            }
        }

        Bitmap result = null;
        Bitmap bitmap = new Bitmap(width, height);
        BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try
        {
            int index = 0;
            byte* pBitmap = (byte*)(void*)bitmapdata.Scan0;
            // Both arrays hold R, G, B, A and are written in reverse to match the bitmap's B, G,
            // R, A memory order.
            byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
            byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
            for (int y = 0; y < height; y++)
            {
                // One byte normally covers eight pixels. When the last filter matches this name
                // and the bit depth is 2, x advances by 4 instead, while all eight bits are still
                // painted. Each next byte therefore repaints the previous byte's last four pixels.
                int step = 8;
                if (filterNames.Length >= 1
                    && filterNames[filterNames.Length - 1] == PdfNamedAction.b("", 0)
                    && GetBitsPerComponent() == 2)
                {
                    step = 4;
                }
                for (int x = 0; x < width; x += step)
                {
                    // Once the data runs out, the remaining pixels are left unwritten instead of
                    // throwing.
                    if (index > data.Length - 1)
                        continue;
                    byte value = data[index++];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        // Bits past the right edge are skipped. index is never reset between rows,
                        // so each row consumes ceil(width/step) bytes in order.
                        if (x + bit >= width)
                            continue;
                        byte[] pixel = ((value >> (7 - bit)) & 1) == 0 ? zeroBytes : oneBytes;
                        byte* pData = pBitmap + y * bitmapdata.Stride + (x + bit) * 4;
                        pData[2] = pixel[0];
                        pData[1] = pixel[1];
                        pData[0] = pixel[2];
                        pData[3] = pixel[3];
                    }
                }
            }
            bitmap.UnlockBits(bitmapdata);
            result = bitmap;
        }
        catch (Exception)
        {
            // If any exception occurs, the 32-bit bitmap is released. The raw data is then copied,
            // capped at stride*height bytes, into a 1-bit indexed bitmap whose two palette entries
            // are the chosen colors.
            bitmap.UnlockBits(bitmapdata);
            bitmap.Dispose();
            result = new Bitmap((int)GetWidth(), (int)GetHeight(), PixelFormat.Format1bppIndexed);
            BitmapData indexedData = result.LockBits(new Rectangle(0, 0, (int)GetWidth(), (int)GetHeight()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            try
            {
                int count = Math.Min(data.Length, Math.Abs(indexedData.Stride) * indexedData.Height);
                Marshal.Copy(data, 0, indexedData.Scan0, count);
            }
            finally
            {
                result.UnlockBits(indexedData);
            }
            ColorPalette palette = result.Palette;
            palette.Entries[0] = zeroColor;
            palette.Entries[1] = oneColor;
            result.Palette = palette;
        }
        // isIndexed is set on both the normal path and the fallback path.
        isIndexed = true;
        return result;
    }
    #endregion
}
