/*
 * Builds BitmapBuilder images from image sample data, one pixel at a time. DecodeBitImage reads
 * packed samples straight from the stream, while DecodeColorImage and DecodeGrayImage first let
 * System.Drawing decode the stream into a Bitmap and copy its locked pixel bytes into an array.
 * All three pull samples through an int bit accumulator that restarts at each row and write pixels
 * through hiy. LockedLength caps every copy out of a locked buffer. ConvertPixelToColor maps a
 * sample index through a color space with a per-index cache, and ParsePdfArray splits text into
 * PDF tokens.
 */
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System;
using LanvoDex.General.Render.ColorSpace;
using System.Collections.Generic;
using Image = System.Drawing.Image;
using LanvoDex.General.Render.Function;
using LanvoDex.Actions;
using System.Globalization;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Width comes from Zoom(), height from Scale() and sample depth from Rotation(). Bytes are
    /// read from the stream only when the accumulator holds fewer bits than one sample needs.
    /// Because shifter and mediant reset for every row, bits left over at the end of a row are
    /// dropped and each row starts on a fresh byte.
    /// </summary>
    internal BitmapBuilder DecodeBitImage(System.IO.Stream stream, bool isMask)
    {
        int width = (int)Zoom();
        int height = (int)Scale();

        int bitsPerComponent = 8;

        // The value from Rotation() replaces the default 8 before any sample is read, so the
        // default never reaches the loop.
        bitsPerComponent = Rotation();

        BitmapBuilder bitmap = new BitmapBuilder(width, height);

        PdfArray filter = null;
        var flagEncode = this.imageDic;

        // The entry is used only when it is a PdfArray; the as cast leaves filter null for any
        // other type.
        if (flagEncode.jrm(PdfNamedAction.b("", 4)) != null)
        {
            filter = flagEncode.jrm(PdfNamedAction.b("", 4)) as PdfArray;
        }

        bool invertDecode = false;
        if (filter != null)
        {
            // Only the first element of the array is read as an integer, and only the value 1
            // turns on inversion.
            int decodeStart = ContentTextUtil.AsPdfAction(filter.aown(0)).admf();
            if (decodeStart == 1)
            {
                invertDecode = true;
            }
        }

        // Either this result or the array flag is enough to invert, but inversion is applied only
        // to masks.
        bool invertData = DetectImageData();

        int placedx, placedy ;
        placedy = 0;

        int shifter;
        int mediant;

        while (placedy < height)
        {
            shifter = 0;
            mediant = 0;
            placedx = 0;

            while (placedx < width)
            {
                // Worked case at 4 bits per sample with byte 0xA7: mediant is 0, so shifter
                // becomes 0xA7 and mediant 8; the sample is 0xA7 >> 4 = 0xA. The next pixel needs
                // no read and yields 0x7.
                if (mediant < bitsPerComponent)
                {
                    shifter <<= 8;
                    shifter |= stream.ReadByte();
                    mediant += 8;
                }

                // The sample is the top bitsPerComponent unread bits of shifter, found by shifting
                // past the bits still waiting below it.
                byte R_byte = (byte)(shifter >> (mediant - bitsPerComponent));
                // Clearing the bits just taken keeps only unread bits in shifter, so the next
                // shift cannot return them again.
                shifter ^= R_byte << (mediant - bitsPerComponent);
                mediant -= bitsPerComponent;

                // One-bit samples are stretched so 1 becomes 255; other depths are not rescaled,
                // so a 4-bit 0xF stays 15.
                if (bitsPerComponent == 1 && R_byte > 0)
                {
                    R_byte = 255;
                }

                if (isMask && (invertData || invertDecode))
                {
                    // Inversion maps 0 to 255 and 255 to 0.
                    R_byte = (byte)(255 - R_byte);
                }

                System.Drawing.Color color;
                // A mask becomes white whose alpha is the sample; an image becomes opaque gray
                // with the sample in all three channels.
                if (isMask)
                {
                    color = System.Drawing.Color.FromArgb((int)R_byte, 255, 255, 255);
                }
                else
                {
                    color = System.Drawing.Color.FromArgb(255, (int)R_byte, (int)R_byte, (int)R_byte);
                }

                // Channels are passed in R, G, B, A order.
                bitmap.hiy(placedx, placedy, color.R, color.G, color.B, color.A); // ChangePixelColor

                placedx++;
            }

            placedy++;
        }


        return bitmap;
    }

    /// <summary>
    /// The stream is decoded by Image.FromStream. The width and height passed in set the locked
    /// rectangle and the output size; LockBits throws if that rectangle does not fit inside the
    /// decoded bitmap.
    /// </summary>
    internal BitmapBuilder DecodeColorImage(PDFColorSpace colorSpace, System.IO.Stream stream, int width, int height, bool isMask)
    {
        byte[] rgb;
        rgb = new byte[3];

        Bitmap bmp = Image.FromStream(stream) as Bitmap;

        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, width, height);

        var bmpData = bmp.LockBits(rectangle, ImageLockMode.ReadWrite, bmp.PixelFormat);

        var scan = bmpData.Scan0;

        
        int bitPerPixel = Image.GetPixelFormatSize(bmp.PixelFormat);
        // Formats below 8 bits per pixel give 0 here, which selects the packed-bit row size below.
        int bytesPerPixel = bitPerPixel / 8;

        int bytes = bytesPerPixel * width;
        if (bytesPerPixel == 0)
        {
            // Rows are rounded up to whole bytes: width 10 at 1 bit per pixel gives 10 / 8 = 1
            // plus 1 for the remainder, so 2 bytes.
            bytes = width * bitPerPixel / 8;
            if (width * bitPerPixel % 8 != 0)
            {
                // Each row begins with a new byte
                bytes++;
            }
        }
        else if (bytesPerPixel == 1)
        {
            bytes = width;
        }

        byte[] srcColors = new byte[bytes * height];
        // The count is capped so the copy never reads past the locked buffer, even when the
        // requested array is larger.
        System.Runtime.InteropServices.Marshal.Copy(scan, srcColors, 0, LockedLength(bmpData, srcColors.Length));


        // The bitmap is unlocked once its bytes are copied; all later reads come from srcColors.
        bmp.UnlockBits(bmpData);

        var bitmap = new BitmapBuilder(width, height);

        int scanRow = 0;

        int shifter;
        int position;
        int placedx;

        while (scanRow < height)
        {
            shifter = 0;
            position = 0;
            placedx = 0;

            while (placedx < width)
            {
                byte current = srcColors[position++];

                switch (bytesPerPixel)
                {
                    case 0:
                        // Each byte unpacks into eight pixels, most significant bit first, and
                        // bits that would fall past the row width are skipped.
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (placedx + bit < width)
                            {
                                byte value = (byte)((current >> (7 - bit)) & 1);
                                // Each bit goes through NormalizeComponent before the color space
                                // converts it. The RGB result is then scaled by 255 into bytes.
                                float[] rgbProcess = colorSpace.ToRGB(new float[] { NormalizeComponent(value) });
                                rgb[0] = (byte)(rgbProcess[0] * 255f);
                                rgb[1] = (byte)(rgbProcess[1] * 255f);
                                rgb[2] = (byte)(rgbProcess[2] * 255f);

                                bitmap.hiy(placedx + bit, scanRow, rgb[0], rgb[1], rgb[2], (byte)255); // ChangePixelColor
                            }
                        }
                        break;

                    case 1:
                        if (position < Rotation())
                        {
                            shifter <<= 8;
                            // Three consecutive bytes are combined with the 0.299/0.587/0.114 luma
                            // weights; for example 200, 100 and 50 give 59.8 + 58.7 + 5.7 = 124.2,
                            // stored as 124.
                            byte gray = (byte)(0.299 * current + 0.587 * srcColors[position++] + 0.114 * srcColors[position++]);
                            shifter |= gray;
                            position += 8;
                        }

                        byte R_byte = (byte)(shifter >> (position - Rotation()));
                        shifter ^= R_byte << (position - Rotation());
                        position -= Rotation();

                        System.Drawing.Color color;
                        if (isMask)
                        {
                            color = System.Drawing.Color.FromArgb((int)R_byte, 255, 255, 255);
                        }
                        else
                        {
                            color = System.Drawing.Color.FromArgb(255, (int)(R_byte), (int)(R_byte), (int)(R_byte));
                        }

                        bitmap.hiy(placedx, scanRow, color.R, color.G, color.B, (byte)(255)); // ChangePixelColor
                        break;
                }

                placedx++;
            }

            scanRow++;
        }

        return bitmap;
    }

    /// <summary>
    /// Follows the same decode-lock-copy steps as DecodeColorImage. The copy holds width * height
    /// bytes, and the size comes from Zoom() and Scale(). Samples are then pulled through the same
    /// accumulator used in DecodeBitImage.
    /// </summary>
    internal BitmapBuilder DecodeGrayImage(System.IO.Stream stream, bool isMask)
    {
        #region decompress
        int width = (int)Zoom();
        int height = (int)Scale();

        Bitmap bmp = Image.FromStream(stream) as Bitmap;

        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, width, height);

        var bmpData = bmp.LockBits(rectangle, ImageLockMode.ReadWrite, bmp.PixelFormat);

        var scan = bmpData.Scan0;


        byte[] srcColors = new byte[width * height];
        System.Runtime.InteropServices.Marshal.Copy(scan, srcColors, 0, LockedLength(bmpData, srcColors.Length));


        bmp.UnlockBits(bmpData);
        #endregion decompress

        int bitsPerComponent = 8;
        bitsPerComponent = Rotation();

        var bitmap = new BitmapBuilder(width, height);

        // Any exception inside the pixel loop is caught and ignored, so decoding stops there and
        // the bitmap is returned with only the pixels written so far.
        try
        {
            int placedx, placedy;

            int mediant;
            int shifter;

            placedy = 0;

            while (placedy < height)
            {
                shifter = 0;
                mediant = 0;
                placedx = 0;

                while (placedx < width)
                {
                    if (mediant < bitsPerComponent)
                    {
                        shifter <<= 8;
                        // Here mediant serves both as the index into srcColors and as the bit
                        // count, so the three reads advance it by 3 before 8 more bits are added.
                        byte gray = (byte)(0.299 * srcColors[mediant++] + 0.587 * srcColors[mediant++] + 0.114 * srcColors[mediant++]);
                        shifter |= gray;
                        mediant += 8;
                    }

                    byte R_byte = (byte)(shifter >> (mediant - bitsPerComponent));
                    shifter ^= R_byte << (mediant - bitsPerComponent);
                    mediant -= bitsPerComponent;


                    System.Drawing.Color color;

                    if (isMask)
                    {
                        color = System.Drawing.Color.FromArgb((int)R_byte, 255, 255, 255);
                    }
                    else
                    {
                        color = System.Drawing.Color.FromArgb(255, (int)R_byte, (int)R_byte, (int)R_byte);
                    }

                    bitmap.hiy(placedx, placedy, color.R, color.G, color.B, (byte)255); // ChangePixelColor


                    placedx++;
                }

                placedy++;
            }
        }
        catch (Exception)
        {
        }

        return bitmap;
    }

    private static int LockedLength(BitmapData data, int requested)
    {
        // A positive stride means the buffer holds Stride * Height bytes. A negative stride counts
        // only one row, |Stride|. Long arithmetic keeps the product from overflowing before it is
        // clamped.
        long available = data.Stride > 0 ? (long)data.Stride * data.Height : Math.Abs((long)data.Stride);
        // The result lies between 0 and requested; for example, stride 12, height 4 and requested
        // 60 give 48.
        return (int)Math.Max(0L, Math.Min((long)requested, available));
    }

    /// <summary>
    /// Returns an empty string when the dictionary is null or lacks the entry. Otherwise the entry
    /// is passed to ReadImageData with true, and its result is returned.
    /// </summary>
    private string ResolveColorSpaceName(PdfDictionary dictionary, bool isNested)
    {
        string c = string.Empty;

        if (dictionary != null && dictionary.jrx(PdfNamedAction.b("", 11)))
        {
            return this.ReadImageData(dictionary.jrm(PdfNamedAction.b("", 11)), true);
        }

        return c;
    }

    /// <summary>
    /// Results are cached by the index the caller passed in. Repeated lookups of the same pixel
    /// value therefore skip the color space conversion.
    /// </summary>
    private static System.Drawing.Color ConvertPixelToColor(
        byte[] data,
        PDFColorSpace colorSpace,
        int index,
        Dictionary<int, System.Drawing.Color> colorCache)
    {
        System.Drawing.Color color;

        if (colorCache.ContainsKey(index))
        {
            color = colorCache[index];
            return color;
        }

        int cacheKey = index;
        float[] result;
        float[] comp3;
        float r = 0f;
        float g = 0f;
        float b = 0f;

        // With no color space the result is default(Color), all components zero, and it is cached
        // like any other result.
        if (colorSpace == null)
        {
            color = default(System.Drawing.Color);
        }
        else
        {
            switch (colorSpace.ColorSpace)
            {
                // For Gray and RGB the ToRGB output is used unscaled. Color space types that match
                // no case leave r, g and b at 0, which gives opaque black.
                case ColorSpaceType.Gray:
                    result = new float[] { data[index] };
                    comp3 = colorSpace.ToRGB(result);
                    b = comp3[2];
                    g = comp3[1];
                    r = comp3[0];
                    break;

                case ColorSpaceType.RGB:
                    result = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2] };
                    comp3 = colorSpace.ToRGB(result);
                    b = comp3[2];
                    g = comp3[1];
                    r = comp3[0];
                    break;

                case ColorSpaceType.CMYK:
                    int count = 4;
                    if (colorSpace is AlternateColorSpace)
                    {
                        PDFFunction function = (colorSpace as AlternateColorSpace).Function;
                        // The function's Domain holds a min/max pair per input, so half its length
                        // is the component count. The index is then rescaled: with 3 components,
                        // index 8 becomes 8 * 3 / 4 = 6.
                        count = function.Domain.Length / 2;
                        index = index * count / 4;
                    }

                    if (count == 3)
                    {
                        // When the three bytes for this index would lie past the data, the last
                        // three bytes of the array are used instead.
                        if (index * 3 < data.Length && index * 3 + 2 < data.Length)
                        {
                            result = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2], 1f };
                        }
                        else
                        {
                            result = new float[] { data[data.Length - 3], data[data.Length - 2], data[data.Length - 1], 1f };
                        }

                        // Values are divided by 255 only when one of them exceeds 1, so data
                        // already in the 0 to 1 range passes through unchanged.
                        if (result[0] > 1f || result[1] > 1f || result[2] > 1f)
                        {
                            result[0] = result[0] / 255f;
                            result[1] = result[1] / 255f;
                            result[2] = result[2] / 255f;
                        }

                        comp3 = colorSpace.ToRGB(result);
                        b = comp3[2] * 255f;
                        g = comp3[1] * 255f;
                        r = comp3[0] * 255f;
                    }
                    else
                    {
                        // As in the three-component case, an index past the data falls back to the
                        // array's final four bytes.
                        if (index * 4 < data.Length && index * 4 + 3 < data.Length)
                        {
                            result = new float[] { data[index * 4], data[index * 4 + 1], data[index * 4 + 2], data[index * 4 + 3] };
                        }
                        else
                        {
                            result = new float[] { data[data.Length - 4], data[data.Length - 3], data[data.Length - 2], data[data.Length - 1] };
                        }

                        result[0] = result[0] / 255f;
                        result[1] = result[1] / 255f;
                        result[2] = result[2] / 255f;
                        result[3] = result[3] / 255f;
                        comp3 = colorSpace.ToRGB(result);
                        b = comp3[2] * 255f;
                        g = comp3[1] * 255f;
                        r = comp3[0] * 255f;
                    }
                    break;
            }

            // Casting to byte drops the fraction, so 127.9 becomes 127.
            color = System.Drawing.Color.FromArgb(255, (int)(byte)b, (int)(byte)g, (int)(byte)r);
        }

        // The cache key is the index before any rescaling, so later calls with the same argument
        // hit this entry.
        colorCache[cacheKey] = color;
        return color;
    }

    private PdfArray ParsePdfArray(string content)
    {
        PdfArray tokens = new PdfArray();

        // Text is split on spaces and newlines only, and the empty strings left by repeated
        // separators are skipped.
        string[] str2 = content.Split(new char[] { ' ', '\n' });
        foreach (string str in str2)
        {
            if (str != "")
            {
                if (str.StartsWith(PdfNamedAction.b("", 3)))
                {
                    // A token with this prefix becomes a PdfName without its first character.
                    tokens.Add(new PdfName(str.Substring(1)));
                }
                else if (str.StartsWith(PdfNamedAction.b("", 3)) && str.EndsWith(PdfNamedAction.b("", 3)))
                {
                    tokens.Add(new PdfString(str.Substring(1, str.Length - 2)));
                }
                else if (char.IsNumber(str[0]))
                {
                    // Only tokens starting with a digit reach this branch, so "-1" or ".5" are not
                    // parsed as numbers. float.Parse throws on a token such as "3a".
                    tokens.Add(new PdfNumber(float.Parse(str, CultureInfo.InvariantCulture)));
                }
                else if (str.StartsWith(PdfNamedAction.b("", 3)) && str.EndsWith(PdfNamedAction.b("", 3)))
                {
                    string hex = str.Substring(1, str.Length - 2);
                    string decodedHexString = "";
                    int l = 0;
                    // Hex digits are read in pairs, so an odd trailing digit is ignored; five
                    // digits yield two characters.
                    while (l <= hex.Length - 2)
                    {
                        string x = hex.Substring(l, 2);
                        decodedHexString = decodedHexString + (char)long.Parse(x, NumberStyles.HexNumber);
                        l += 2;
                    }

                    tokens.Add(new PdfString(decodedHexString));
                }
            }
        }

        return tokens;
    }
}
