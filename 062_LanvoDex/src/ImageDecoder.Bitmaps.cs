/*
 * Turns image sample data into System.Drawing images, with Gamma and Scale used as the pixel width
 * and height. DecodeImage passes data of exactly 3 or 4 bytes per pixel to DecodeRawPixels.
 * Otherwise, when the color space is a ContentStream, it opens a nested decoder over it, has
 * ReadPixels consume that decoder's stream, and then paints the stream's bits as fill color or
 * white. CreateRgbBitmap and CreateIndexedBitmap unpack packed samples straight into locked 32bpp
 * ARGB bitmaps. ResolveColor and ReadPixels supply colors and gray or alpha canvases.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
    /// <summary>
    /// Returns null when the data is not raw pixels and either the color space is not a
    /// ContentStream or the nested decoder is not single-component with the expected resource name.
    /// </summary>
    private Image DecodeImage(Stream stream)
    {
        int imageWidth = (int)Gamma;
        int imageHeight = (int)Scale;
        // Raw pixel data is recognised by length alone: for example, a 10x4 image counts as raw at
        // 120 bytes (3 per pixel) or at 160 bytes (4 per pixel).
        if (stream.Length == imageWidth * imageHeight * 3 || stream.Length == imageWidth * imageHeight * 4)
        {
            return DecodeRawPixels(stream);
        }
        if (get_ColorSpace() == null || !(get_ColorSpace() is ContentStream))
        {
            return null;
        }
        // The nested decoder reads the color space object as an image of its own and shares this
        // decoder's baseColor.
        ImageDecoder decoder = new ImageDecoder(baseColor, get_ColorSpace());
        if (decoder.ComponentCount != 1 || decoder.ResourceName != PdfNamedAction.DecryptString("", 18))
        {
            return null;
        }
        // The fill color defaults to opaque black, and only a 6-entry DecodedData together with
        // Width 3 replaces it with the first three entries as RGB.
        Color color = Color.FromArgb(255, 0, 0, 0);
        if (ResourceName == PdfNamedAction.DecryptString("", 18) && Width == 3 && DecodedData != null && DecodedData.Length == 6)
        {
            color = Color.FromArgb(255, (int)DecodedData[0], (int)DecodedData[1], (int)DecodedData[2]);
        }
        _ = decoder.Filters;
        Stream maskStream = decoder.ImageStream;
        // ReadPixels advances maskStream, so its Position is reset to 0 before the raw bytes are
        // copied out.
        decoder.ReadPixels(maskStream, true);
        maskStream.Position = 0L;
        int num = (int)maskStream.Length;
        byte[] array = new byte[num];
        maskStream.Read(array, 0, num);
        int num2 = 0;
        int num3 = 8;
        // Each input byte expands into 8 output bytes, one per bit, so array2 holds num*8 entries.
        byte[] array2 = new byte[num * num3];
        byte[] array3 = new byte[num3];
        byte b = 0;
        int num4 = 0;
        // Bits land most significant first: the low bit fills slot 7 and each shift fills the next
        // slot to the left, so 0xA0 becomes 1,0,1,0,0,0,0,0.
        while (num4 < num)
        {
            byte b2 = array[num4];
            b = (byte)(b2 & 1);
            num3--;
            array3[num3] = b;
            while (num3 > 0)
            {
                b2 >>= 1;
                b = (byte)(b2 & 1);
                num3--;
                array3[num3] = b;
            }
            num3 = 8;
            Array.Copy(array3, 0, array2, num2, num3);
            num2 += num3;
            array3 = new byte[num3];
            num4++;
        }
        int width = (int)decoder.Gamma;
        int height = (int)decoder.Scale;
        // The row length comes from the total bit count divided by height, so any padding bits at
        // the end of a row count toward that row.
        int num5 = array2.Length / height;
        BitmapCanvas pdfBitmap = new BitmapCanvas(width, height);
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // A pixel whose three-entry window would run past the end of array2 is left as the
                // canvas had it.
                if (i * num5 + j + 2 >= array2.Length)
                {
                    continue;
                }
                int num6 = array2[i * num5 + j];
                int num7 = array2[i * num5 + (j + 1)];
                int num8 = array2[i * num5 + (j + 2)];
                // A pixel takes the fill color only when its bit and the next two bits are all 1;
                // otherwise it is opaque white.
                if (num6 == 1 && num7 == 1 && num8 == 1)
                {
                    pdfBitmap.SetPixel(j, i, color);
                }
                else
                {
                    pdfBitmap.SetPixel(j, i, Color.FromArgb(255, 255, 255, 255));
                }
            }
        }
        array = null;
        // The result is built from the canvas's stream before the canvas is disposed.
        Image result = Image.FromStream(pdfBitmap.ToStream());
        pdfBitmap.Dispose();
        return result;
    }

    /// <summary>
    /// Unpacks bitsPerComponent-bit samples into a 32bpp ARGB bitmap, one sample per pixel, and
    /// colors each sample through GetPixelColor. Modes 0 to 3 load the same named color space, mode
    /// 4 builds an AlternateColorSpace from the AlternateColorSpace and Function members, and any
    /// other mode leaves the color space null.
    /// </summary>
    private unsafe Image CreateRgbBitmap(int width, int height, int bitsPerComponent, byte[] data, byte[] decode, int colorMode)
    {
        int num = width;
        int num2 = height;
        Bitmap bitmap1 = new Bitmap(num, num2);
        BitmapData bitmapdata = bitmap1.LockBits(new Rectangle(0, 0, bitmap1.Width, bitmap1.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        byte* numPtr = (byte*)(void*)bitmapdata.Scan0;
        bool flag = false;
        PdfArray maskArray = null;
        // When pageDictionary holds a ColorSpace entry that is a PdfArray, samples can be masked
        // by value ranges.
        if (pageDictionary.ContainsKey(nameof(ColorSpace)))
        {
            flag = true;
            maskArray = pageDictionary.GetItem(nameof(ColorSpace)) as PdfArray;
        }
        PDFColorSpace colorSpace = null;
        switch (colorMode)
        {
            case 0:
                colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 10));
                break;
            case 1:
                colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 10));
                break;
            case 2:
            case 3:
                colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 10));
                break;
            case 4:
                colorSpace = new LanvoDex.General.Render.ColorSpace.AlternateColorSpace(AlternateColorSpace, Function);
                break;
        }
        int index1 = 0;
        int num3 = 0;
        int num4 = 0;
        while (num4 < num2)
        {
            // The bit buffer restarts on every row, so each row begins on a byte boundary and
            // leftover bits are dropped.
            int index2 = 0;
            int num5 = 0;
            int num6 = 0;
            while (num6 < num)
            {
                // At most one byte is loaded per pixel, which is enough for bitsPerComponent up to
                // 8.
                if (num5 < bitsPerComponent)
                {
                    index2 <<= 8;
                    index2 |= data[index1++];
                    num5 += 8;
                }
                // With bitsPerComponent 4 and the byte 0xB7, num3 is 0xB7>>4 = 11, the XOR leaves
                // 7 in the buffer, and the next pixel reads 7 without loading another byte.
                num3 = index2 >> num5 - bitsPerComponent;
                index2 ^= num3 << num5 - bitsPerComponent;
                num5 -= bitsPerComponent;
                Color color = Color.Empty;
                // A masked sample keeps Color.Empty, which is transparent black, when it falls
                // inside the min/max pair of the mask array indexed by the count of data bytes
                // read so far.
                bool masked = flag
                    && maskArray != null
                    && index1 <= maskArray.Count / 2
                    && num3 >= (maskArray.GetAt((index1 - 1) * 2) as PdfNumber).GetIndex()
                    && num3 <= (maskArray.GetAt((index1 - 1) * 2 + 1) as PdfNumber).GetIndex();
                if (!masked)
                {
                    color = GetPixelColor(decode, colorSpace, num3);
                }
                // GDI+ stores 32bpp ARGB as B, G, R, A in memory, which is why the channels are
                // written in reverse order.
                byte* pixel = numPtr + (long)num4 * (long)bitmapdata.Stride + (long)num6 * 4L;
                pixel[2] = color.R;
                pixel[1] = color.G;
                pixel[0] = color.B;
                pixel[3] = color.A;
                ++num6;
            }
            ++num4;
        }
        bitmap1.UnlockBits(bitmapdata);
        return bitmap1;
    }

    /// <summary>
    /// Draws 1-bit data in two colors, reading the most significant bit first, with every row
    /// starting at a fresh byte.
    /// </summary>
    private unsafe Image CreateIndexedBitmap(PdfDictionary imageDictionary, int width, int height, byte[] data)
    {
        // Short data is rejected only when Filter is non-empty; for example, a 16x16 image needs
        // at least 32 bytes.
        if (data.Length < width * height / 8 && Filter != "")
        {
            return null;
        }
        Color color1 = Color.Black;
        Color color2 = Color.White;
        PdfArray pdfArray = null;
        if (imageDictionary.GetItem("ImageMask") != null && imageDictionary.GetItem("Decode") is PdfArray)
        {
            pdfArray = imageDictionary.GetItem("Decode") as PdfArray;
        }
        // This lookup runs whether or not ImageMask is set, so when both checks pass it assigns
        // the same Decode array again.
        if (imageDictionary.GetItem("Decode") != null && imageDictionary.GetItem("Decode") is PdfArray)
        {
            pdfArray = imageDictionary.GetItem("Decode") as PdfArray;
        }
        // If the Decode array's first number has GetStatus() equal to 1, whether it sits directly
        // in the array or in a nested first array, the two colors swap so that 0 bits draw white.
        if (pdfArray != null && pdfArray.Count > 0)
        {
            PdfObject first = pdfArray.GetAt(0);
            if (first is PdfArray)
            {
                PdfArray inner = first as PdfArray;
                if (inner != null && inner.Count > 0 && inner.GetAt(0) is PdfNumber && (inner.GetAt(0) as PdfNumber).GetStatus() == 1)
                {
                    color1 = Color.White;
                    color2 = Color.Black;
                }
            }
            else if (pdfArray.GetAt(0) is PdfNumber && (pdfArray.GetAt(0) as PdfNumber).GetStatus() == 1)
            {
                color1 = Color.White;
                color2 = Color.Black;
            }
        }
        Bitmap bitmap1 = null;
        Bitmap bitmap2 = new Bitmap(width, height);
        BitmapData bitmapdata = bitmap2.LockBits(new Rectangle(0, 0, bitmap2.Width, bitmap2.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try
        {
            int num1 = 0;
            byte* numPtr = (byte*)(void*)bitmapdata.Scan0;
            byte[] bits1 = new byte[4]
            {
                color1.R,
                color1.G,
                color1.B,
                color1.A
            };
            byte[] bits2 = new byte[4]
            {
                color2.R,
                color2.G,
                color2.B,
                color2.A
            };
            for (int index1 = 0; index1 < height; ++index1)
            {
                int index2 = 0;
                while (index2 < width)
                {
                    // Once data runs out, the remaining pixels keep the new bitmap's initial
                    // content.
                    if (num1 <= data.Length - 1)
                    {
                        byte value = data[num1++];
                        // The width bound ignores trailing bits in the last byte of a row; for
                        // example, width 10 uses 2 bytes per row, and the second byte yields 2
                        // pixels.
                        for (int index3 = 0; index3 < 8 && index2 + index3 < width; ++index3)
                        {
                            byte[] numArray = (value >> 7 - index3 & 1) == 0 ? bits1 : bits2;
                            byte* pixel = numPtr + (long)index1 * (long)bitmapdata.Stride + (long)(index2 + index3) * 4L;
                            pixel[2] = numArray[0];
                            pixel[1] = numArray[1];
                            pixel[0] = numArray[2];
                            pixel[3] = numArray[3];
                        }
                    }
                    index2 += 8;
                }
            }
            bitmap1 = bitmap2;
            bitmap2.UnlockBits(bitmapdata);
        }
        catch (Exception)
        {
            // On any exception the ARGB bitmap is discarded, and data is copied as-is into a 1bpp
            // indexed bitmap sized from Gamma and Scale. The copy is capped at that bitmap's
            // buffer size, and palette entries 0 and 1 are then set to the two colors.
            bitmap2.UnlockBits(bitmapdata);
            bitmap2.Dispose();
            bitmap1 = new Bitmap((int)Gamma, (int)Scale, PixelFormat.Format1bppIndexed);
            BitmapData bitmapdata2 = bitmap1.LockBits(new Rectangle(0, 0, (int)Gamma, (int)Scale), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            try
            {
                long bufferSize = (long)Math.Abs(bitmapdata2.Stride) * (long)bitmapdata2.Height;
                int copyLength = (int)Math.Min(data.Length, bufferSize);
                Marshal.Copy(data, 0, bitmapdata2.Scan0, copyLength);
            }
            finally
            {
                bitmap1.UnlockBits(bitmapdata2);
            }
            ColorPalette palette = bitmap1.Palette;
            palette.Entries[0] = color1;
            palette.Entries[1] = color2;
            bitmap1.Palette = palette;
        }
        IsRendering = true;
        return bitmap1;
    }

    /// <summary>
    /// A non-empty base color is returned fully opaque. Otherwise the result is black with alpha
    /// taken from opacity and rounded, so an opacity of 0.5 gives 128.
    /// </summary>
    public virtual Color ResolveColor(double opacity)
    {
        if (baseColor.GetColor() != Color.Empty)
            return Color.FromArgb(byte.MaxValue, baseColor.GetColor());
        byte alpha = (byte)(byte.MaxValue * opacity + 0.5);
        return Color.FromArgb(alpha, 0, 0, 0);
    }

    /// <summary>
    /// Reads ComponentCount-bit samples row by row into a canvas sized Gamma by Scale. For a mask,
    /// each sample becomes white with that alpha; otherwise it becomes opaque gray.
    /// </summary>
    internal BitmapCanvas ReadPixels(Stream stream, bool asAlpha)
    {
        int width = (int)Gamma;
        int height = (int)Scale;
        int num3 = ComponentCount;
        BitmapCanvas pdfBitmap = new BitmapCanvas(width, height);
        int index1 = 0;
        while (index1 < height)
        {
            int buffer = 0;
            int bitCount = 0;
            for (int index3 = 0; index3 < width; ++index3)
            {
                if (bitCount < num3)
                {
                    buffer <<= 8;
                    buffer |= stream.ReadByte();
                    bitCount += 8;
                }
                byte value = (byte)(buffer >> bitCount - num3);
                buffer ^= value << bitCount - num3;
                bitCount -= num3;
                // One-bit samples are stretched to either 0 or 255.
                if (num3 == 1 && value > 0)
                {
                    value = 255;
                }
                // When HasTransparency is set, mask values are inverted, so 255 becomes 0.
                if (asAlpha && HasTransparency)
                {
                    value = (byte)(255 - value);
                }
                Color pixelColor = asAlpha
                    ? Color.FromArgb(value, 255, 255, 255)
                    : Color.FromArgb(255, (int)value, (int)value, (int)value);
                pdfBitmap.SetPixel(index3, index1, pixelColor.R, pixelColor.G, pixelColor.B, pixelColor.A);
            }
            ++index1;
        }
        return pdfBitmap;
    }
}
