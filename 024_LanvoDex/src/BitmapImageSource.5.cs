/*
 * Wraps a GDI+ Bitmap as an image source and copies its pixels into byte arrays when it is
 * constructed. A bitmap that is not 32bpp ARGB, 24bpp RGB or 32bpp RGB is first redrawn onto a new
 * bitmap, and the resulting format is cached in ove for the format queries. Pixels are read from a
 * BMP copy held in memory. They are either unpacked as RGB triples into hor, with alpha in hos, or
 * copied as packed palette indexes, with the palette in hot. ovf records whether any alpha below
 * 255 was seen.
 */
#pragma warning disable 1591
#pragma warning disable 1699
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;

internal partial class BitmapImageSource : BitmapSourceBase
{
    private BitmapImageSource()
    {

    }

    /// <summary>
    /// ReadPixelData depends on ove, which only ConvertToSupportedFormat sets, so the two calls
    /// must stay in this order.
    /// </summary>
    internal BitmapImageSource(Bitmap bitmap)
    {
        ovd = bitmap;
        ConvertToSupportedFormat();
        ReadPixelData();
    }

    private void ConvertToSupportedFormat()
    {
        if (ovd.PixelFormat != PixelFormat.Format32bppArgb
            && ovd.PixelFormat != PixelFormat.Format24bppRgb
            && ovd.PixelFormat != PixelFormat.Format32bppRgb)
        {
            // Any other format is drawn at 0,0 onto a new bitmap of the same size, and ovd is
            // replaced by it, so later reads use that bitmap's format.
            Bitmap converted = BitmapFactory.fwg(ovd.Width, ovd.Height);
            using (Graphics graphics = Graphics.FromImage(converted))
            {
                graphics.DrawImage(ovd, 0, 0);
                ovd = converted;
            }
        }
        ove = ovd.PixelFormat;
    }

    private void ReadPixelData()
    {
        if (!IsIndexedFormat())
        {
            ReadDirectColorData();
            return;
        }

        ReadIndexedData();
    }

    /// <summary>
    /// Only the fixed BMP file header is parsed: the file size and the pixel data offset, with the
    /// remaining reads skipping info header fields. Stride is the data size divided by height, with
    /// row padding included. BMP stores rows bottom-up, so the first row read fills the last slot
    /// and data ends up top-down.
    /// </summary>
    internal static void ExtractBmpRows(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Bmp);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        stream.Position = dataOffset;
        data = new byte[(fileSize - dataOffset)];
        stride = data.Length / bitmap.Height;
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            stream.Read(data, row * stride, stride);
        }
        stream.Close();
        stream = null;
    }

    private void ReadDirectColorData()
    {
        // hor holds three bytes per pixel and hos one byte per pixel only when the format has
        // alpha; hot is emptied because there is no palette.
        int colorLength = ovd.Width * ovd.Height * 3;
        hor = new byte[colorLength];
        int alphaLength = HasPaletteTransparency() ? ovd.Width * ovd.Height : 0;
        hos = new byte[alphaLength];
        hot = new Color[0];
        byte[] data;
        int stride;
        ExtractBmpRows(ovd, out data, out stride);
        int colorIndex = stride < 0 ? hor.Length - ovd.Width * 3 : 0;
        int alphaIndex = stride < 0 ? hos.Length - ovd.Width : 0;
        int dataIndex = 0;
        for (int row = 0; row < ovd.Height; row++)
        {
            for (int column = 0; column < ovd.Width; column++)
            {
                // BMP pixels come as blue, green, red and are stored as red, green, blue, so file
                // bytes 10,20,30 become 30,20,10 in hor.
                hor[colorIndex + 2] = data[dataIndex++];
                hor[colorIndex + 1] = data[dataIndex++];
                hor[colorIndex] = data[dataIndex++];
                colorIndex += 3;
                // The unused fourth byte of 32bpp RGB is skipped; with alpha, the fourth byte goes
                // to hos and any value under 255 sets ovf.
                if (ovd.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    dataIndex++;
                }
                else if (HasPaletteTransparency())
                {
                    byte alpha = data[dataIndex++];
                    if (alpha < 255)
                    {
                        ovf = true;
                    }
                    hos[alphaIndex++] = alpha;
                }
            }

            if (stride < 0)
            {
                dataIndex -= ovd.Width * 3 * 2;
            }
        }
    }

    private void ReadIndexedData()
    {
        // Packed row width in bytes, rounded up: 10 pixels at 4 bits give ceil(40/8) = 5.
        int rowLength = (int)Math.Ceiling((float)ovd.Width * (float)GetBitsPerComponent() / 8f);
        int indexLength = rowLength * ovd.Height;
        hor = new byte[indexLength];
        int alphaLength = HasPaletteTransparency() ? ovd.Width * ovd.Height : 0;
        hos = new byte[alphaLength];
        hot = ovd.Palette.Entries;
        int indexPos = 0;
        int dataPos = 0;
        byte[] data;
        int stride;
        ExtractBmpRows(ovd, out data, out stride);
        // Bytes between the packed width and the BMP stride are skipped after each row: stride 8
        // with rowLength 5 skips 3.
        int padding = stride - rowLength;
        if (HasPaletteTransparency())
        {
            int alphaPos = 0;
            int mask = (1 << GetBitsPerComponent()) - 1;
            for (int row = 0; row < ovd.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    hor[indexPos] = data[dataPos++];
                    // Indexes are read at shifts starting from 8 minus the bit depth and stay in
                    // the loop while the shift is above zero, each masked to the depth. At 4 bits,
                    // byte 0x3A gives shift 4 and index 3, and that entry's palette alpha is
                    // written to hos.
                    for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
                    {
                        Color color = hot[hor[indexPos] >> shift & mask];
                        hos[alphaPos++] = color.A;
                        if (color.A < 255)
                        {
                            ovf = true;
                        }
                    }
                    indexPos++;
                }
                dataPos += padding;
            }
            return;
        }

        for (int row = 0; row < ovd.Height; row++)
        {
            for (int column = 0; column < rowLength; column++)
            {
                hor[indexPos++] = data[dataPos++];
            }
            dataPos += padding;
        }
    }

    #pragma warning disable
    [System.Runtime.CompilerServices.SpecialName]
    internal override Image GetSourceImage()
    {
        return ovd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetWidth()
    {
        return ovd.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetHeight()
    {
        return ovd.Height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetBitsPerComponent()
    {
        int key = 8;
        // The result is bits per sample: 1 or 4 for low-depth indexed formats, 8 for 8-bit indexed
        // and 24/32-bit formats, and 16 for 48/64-bit formats. Any other format throws.
        switch (ove)
        {
            case PixelFormat.Format1bppIndexed:
                return 1;
            case PixelFormat.Format4bppIndexed:
                return 4;
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                return 8;
            case PixelFormat.Format48bppRgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 16;
        }

        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("™??µ?¬?¬??œ?™?Ž??¦?’?˜?‡?˜?˜¢˜°š­•€œ®œ?­?¯®¨®DÓÀãÂ??Æˆ?Ž•‡ˆƒŒ?™?’?“???‹’§š˜¥¶??œï›ž??Ž¨š?–†?\u008c?ä??œ?††‹™š„?€?\u0090?‰??‘˜??†??°??˜?‡?‰?‹?˜?‚?Ž?’??‰µ’­ŒÈ?´????”?????œ??Ï?„??š?šŽ??ª¦˜²É“œ??­???‘? ?œ?‚?›??ˆ?­?œ?š??ƒ??“??????³?Ž?­??˜?‰?ˆƒ?ˆ?\u008c?‡\u208d?Ž?’??’??’?‹??»?Š????”?¾?î???ó???õÁŠ??ú??ÙÔÓù?????”?????”?à?’??™?‘?ô????Ü??ü??Ø?ï?Ã???????\u0085???’?¿?š?¤?š?¢???¥?ž?ˆ??¼?????š??‘?ì?‹¾????†ž??º??????Ÿ?°???·?¨±‹´Ù??Á?ó?™œ??´?Ÿ????Ä??ó???”?œ???‹??????’?ˆ?…?…?˜?˜?’?¿ÔÎôÁÑö?????”?????”??ê?” Ú???•??ú??Ò?Ý?Þ?Ö???? ", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorSpaceKind GetColorSpace()
    {
        if (!IsIndexedFormat())
        {
            return ColorSpaceKind.ruj();
        }

        return ColorSpaceKind.rul();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasAlphaChannel()
    {
        return ovf;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsInlineable()
    {
        // The image is inlineable only below 4096 raw bytes with no partial alpha: a 32x32 24bpp
        // image gives 32*32*24/8 = 3072.
        if (GetRawByteCount() < 4096)
        {
            return !ovf;
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPaletteTransparency()
    {
        // Alpha formats always count; an indexed format counts when palette flag bit 1, GDI+'s
        // has-alpha flag, is set.
        if (System.Drawing.Image.IsAlphaPixelFormat(ove))
        {
            return true;
        }

        if (!IsIndexedFormat())
        {
            return false;
        }

        return (ovd.Palette.Flags & 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexedFormat()
    {
        return (ove & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRawByteCount()
    {
        return ovd.Width * ovd.Height * System.Drawing.Image.GetPixelFormatSize(ove) / 8;
    }
    #pragma warning restore
}
