/*
 * Turns a GDI+ bitmap into flat byte arrays: rgbBytes, indexBytes (one alpha byte per pixel) and
 * palette. The constructor first normalizes the pixel format, then decodes. Decoding takes a
 * direct path or an indexed path, and both read top-down rows from ExtractPixelData. Direct
 * formats yield three RGB bytes per pixel; indexed formats keep packed palette indices. The
 * hasAlpha flag is set only while decoding, and HasAlpha and FitsInBuffer read it afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

partial class BitmapDecoder : ImageSourceBase
{
    private BitmapDecoder()
    {
    }

    internal BitmapDecoder(Bitmap source)
    {
        bitmap = source;
        // NormalizeFormat must run first, because DecodePixels, IsIndexed and HasTransparency all
        // read the pixelFormat it caches.
        NormalizeFormat();
        DecodePixels();
    }

    void NormalizeFormat()
    {

        // Only 32bpp ARGB, 32bpp RGB and 24bpp RGB are kept as they are; any other format is
        // redrawn onto a same-sized bitmap from BitmapFactory.fqg.
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb && bitmap.PixelFormat != PixelFormat.Format32bppRgb && bitmap.PixelFormat != PixelFormat.Format24bppRgb)
        {
            Bitmap converted = BitmapFactory.fqg(bitmap.Width, bitmap.Height);
            Graphics graphics = Graphics.FromImage(converted);
            graphics.DrawImage(bitmap, 0, 0);
            bitmap = converted;
        }

        pixelFormat = bitmap.PixelFormat;

    }

    void DecodePixels()
    {
        if (!IsIndexed)
            DecodeDirect();
        else
            DecodeIndexed();
    }

    /// <summary>
    /// Saves the bitmap as BMP in memory, then copies the pixel array into data in top-down row
    /// order; stride is the padded bytes per row.
    /// </summary>
    static internal void ExtractPixelData(Bitmap source, out byte[] data, out int stride)
    {
        MemoryStream stream = new MemoryStream();
        source.Save(stream, ImageFormat.Bmp);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        // This skips the 2-byte signature, reads the file size, skips the 4 reserved bytes and
        // reads the pixel-data offset; the reads after it pass over the 40-byte info header.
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
        data = new byte[fileSize - dataOffset];
        // The pixel area is split evenly over the rows, so stride includes the BMP row padding.
        // For example, 3 pixels at 24bpp give 9 bytes, padded to 12.
        stride = data.Length / source.Height;
        int row = source.Height - 1;

        // BMP stores rows bottom-up, so the first row read fills the last slot of data.
        while (row >= 0)
        {
            stream.Read(data, row * stride, stride);
            row--;
        }

        stream.Close();
        stream = null;
    }

    /// <summary>
    /// Reverses the BMP byte order B,G,R into R,G,B. For example, a 2x1 ARGB row B0 G0 R0 A0 B1 G1
    /// R1 A1 gives rgbBytes R0 G0 B0 R1 G1 B1 and indexBytes A0 A1.
    /// </summary>
    void DecodeDirect()
    {
        int size = bitmap.Width * bitmap.Height * 3;
        rgbBytes = new byte[size];
        int alphaSize = HasTransparency ? bitmap.Width * bitmap.Height : 0;
        indexBytes = new byte[alphaSize];
        palette = new Color[0];
        byte[] data = new byte[0];
        int stride = 0;
        ExtractPixelData(bitmap, out data, out stride);

        int target = stride < 0 ? rgbBytes.Length - bitmap.Width * 3 : 0;
        int alphaTarget = stride < 0 ? indexBytes.Length - bitmap.Width : 0;
        int source = 0;

        for (int row = 0; row < bitmap.Height; ++row)
        {
            // Starting each row at row*stride skips the padding left over from the row before.
            if (stride >= 0)
                source = row * stride;

            for (int column = 0; column < bitmap.Width; ++column)
            {
                rgbBytes[target + 2] = data[source++];
                rgbBytes[target + 1] = data[source++];
                rgbBytes[target] = data[source++];
                target += 3;

                // The fourth byte of 32bpp RGB is unused, so it is skipped without storing alpha.
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (HasTransparency)
                {
                    byte alpha = data[source++];

                    // The flag is set only by a pixel that is partly transparent; an image whose
                    // pixels are all opaque leaves it false.
                    if (alpha < 255)
                        hasAlpha = true;

                    indexBytes[alphaTarget++] = alpha;
                }
            }

            if (stride < 0)
                source -= bitmap.Width * 3 * 2;
        }
    }

    void DecodeIndexed()
    {
        int bits = __n4e07408562bedb8b60ce05c1;
        // This is the packed index bytes per row, rounded up. For example, width 10 gives 5 bytes
        // at 4 bits and ceil(1.25)=2 bytes at 1 bit.
        int rowBytes = (int)Math.Ceiling(((float)bitmap.Width * (float)bits) / 8f);
        int size = rowBytes * bitmap.Height;
        rgbBytes = new byte[size];
        int alphaSize = HasTransparency ? bitmap.Width * bitmap.Height : 0;
        indexBytes = new byte[alphaSize];
        palette = bitmap.Palette.Entries;
        int target = 0, source = 0;
        byte[] data;
        int stride;
        ExtractPixelData(bitmap, out data, out stride);
        // Padding is the number of bytes that pad each BMP row after its index bytes; they are
        // skipped after every row.
        int padding = stride - rowBytes;

        if (!HasTransparency)
        {
            for (int row = 0; row < bitmap.Height; ++row)
            {
                for (int column = 0; column < rowBytes; ++column)
                    rgbBytes[target++] = data[source++];

                source += padding;
            }
        }
        else
        {
            int pixel = 0;
            // Indices are unpacked from the most significant bits first, and each one looks up its
            // palette entry's alpha.
            int mask = (1 << bits) - 1;

            for (int row = 0; row < bitmap.Height; ++row)
            {
                int pixelInRow = 0;

                for (int column = 0; column < rowBytes; ++column)
                {
                    rgbBytes[target] = data[source++];

                    // At 4 bits, byte 0x3A gives index 3 at shift 4 and index 10 at shift 0;
                    // pixelInRow stops the filler bits of a row's last byte from being read.
                    for (int shift = 8 - bits; shift >= 0 && pixelInRow < bitmap.Width; shift -= bits)
                    {
                        int entryIndex = (rgbBytes[target] >> shift) & mask;
                        Color entry = palette[entryIndex];

                        indexBytes[pixel++] = entry.A;

                        if (entry.A < 255)
                            hasAlpha = true;

                        ++pixelInRow;
                    }

                    ++target;
                }

                source += padding;
            }
        }
    }

    internal override Image GetImage
    {
        get
        {
            return bitmap;
        }
    }

    internal override int GetWidth
    {
        get
        {
            return bitmap.Width;
        }
    }

    internal override int GetHeight
    {
        get
        {
            return bitmap.Height;
        }
    }

    internal override int __n4e07408562bedb8b60ce05c1
    {
        get
        {
            // Gives the bits per colour channel for direct formats, or per palette index for
            // indexed ones.
            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return 1;

                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format24bppRgb:
                    return 8;

                case PixelFormat.Format4bppIndexed:
                    return 4;

                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 16;

                case PixelFormat.Format8bppIndexed:
                    return 8;
            }

            throw new Exception("The BitmapDecoder doesn't know the pixel format!");
        }
    }

    internal override ColorModel __nef2d127de37b942baad06145
    {
        get
        {
            if (!IsIndexed)
                return ColorModel.qbt();
            else
                return ColorModel.qbv();
        }
    }

    internal override bool HasAlpha
    {
        get
        {
            return hasAlpha;
        }
    }

    internal override bool FitsInBuffer
    {
        get
        {
            // True only when the raw pixel size is under 4096 bytes and decoding found no pixel
            // with alpha below 255.
            return GetByteCount < 4096 && !hasAlpha;
        }
    }

    internal bool HasTransparency
    {
        get
        {
            if (!IsIndexed)
            {
                if (Image.IsAlphaPixelFormat(pixelFormat))
                    return true;
            }
            else
            {
                // Bit 0x1 of the palette flags is the GDI+ marker for a palette that holds alpha
                // values.
                return (bitmap.Palette.Flags & 1) == 1;
            }

            return false;
        }
    }

    internal bool IsIndexed
    {
        get
        {
            return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
        }
    }

    internal int GetByteCount
    {
        get
        {
            // For example, 32x32 at 24bpp gives 1024*24/8 = 3072 bytes.
            return ((bitmap.Width * bitmap.Height) * Image.GetPixelFormatSize(pixelFormat)) / 8;
        }
    }
}
