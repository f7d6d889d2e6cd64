/*
 * Converts a GDI+ bitmap into separate byte arrays for a document image: RGB or packed palette
 * indices in lbx, per-pixel alpha in lby, and palette colours in lbz. The constructor first
 * redraws unsupported formats, then picks a direct-colour or indexed path. Both paths read raw
 * pixels by saving the bitmap as BMP and flipping its bottom-up rows into top-down order.
 * Conversion also sets vuy when any pixel is not fully opaque, and HasTransparency and CanEmbed
 * report from that flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapPixelConverter : ImageSource
{
    private BitmapPixelConverter()
    {
    }

    /// <summary>
    /// Normalizing must run first, because ConvertPixels and every later query read the pixel
    /// format that NormalizePixelFormat stores in vux.
    /// </summary>
    internal BitmapPixelConverter(Bitmap bitmap)
    {
        vuw = bitmap;
        NormalizePixelFormat();
        ConvertPixels();
    }

    /// <summary>
    /// Bitmaps in a format other than the three the direct-colour path reads are redrawn onto a new
    /// bitmap from BitmapFactory.iqq of the same size.
    /// </summary>
    private void NormalizePixelFormat()
    {
        if (vuw.PixelFormat != PixelFormat.Format32bppArgb
            && vuw.PixelFormat != PixelFormat.Format24bppRgb
            && vuw.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap bitmap = BitmapFactory.iqq(vuw.Width, vuw.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(vuw, 0, 0);
                vuw = bitmap;
            }
        }

        // vux records the format after any redraw, so it may differ from the caller's bitmap.
        vux = vuw.PixelFormat;
    }

    private void ConvertPixels()
    {
        if (!IsIndexed())
        {
            ConvertDirectColor();
        }
        else
        {
            ConvertIndexed();
        }
    }

    /// <summary>
    /// Rows come out top-down with their BMP padding kept, so stride is the padded row length, for
    /// example width 3 at 24 bits gives 9 bytes padded to 12.
    /// </summary>
    internal static void ExtractRawPixels(Bitmap bitmap, out byte[] data, out int stride)
    {
        int fileSize;
        int dataOffset;
        int row;
        var memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        var binaryReader = new BinaryReader(memoryStream);
        // The reads skip the signature, reserved bytes and the 40-byte info header; only the file
        // size and pixel-data offset are kept.
        binaryReader.ReadBytes(2);
        fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        dataOffset = binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt16();
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        memoryStream.Position = dataOffset;
        data = new byte[fileSize - dataOffset];
        // The pixel area is assumed to fill the file from dataOffset to the end, so dividing by
        // the height gives the padded row length.
        stride = data.Length / bitmap.Height;
        row = bitmap.Height - 1;
        // BMP stores the bottom row first, so filling from the last row upward turns the image
        // top-down.
        while (true)
        {
            if (row < 0)
            {
                break;
            }

            memoryStream.Read(data, row * stride, stride);
            row--;
        }

        memoryStream.Close();
        memoryStream = null;
    }

    /// <summary>
    /// Splits each pixel into RGB triples and, for formats with alpha, a separate alpha byte.
    /// </summary>
    private void ConvertDirectColor()
    {
        byte[] raw;
        int stride;
        int target;
        int alphaIndex;
        int source;

        lbx = new byte[vuw.Width * vuw.Height * 3];
        int alphaLength = HasAlphaOrPalette() ? vuw.Width * vuw.Height : 0;
        lby = new byte[alphaLength];
        lbz = new Color[0];
        ExtractRawPixels(vuw, out raw, out stride);

        target = stride < 0 ? lbx.Length - vuw.Width * 3 : 0;
        alphaIndex = stride < 0 ? lby.Length - vuw.Width : 0;
        source = 0;
        for (int row = 0; row < vuw.Height; row++)
        {
            for (int column = 0; column < vuw.Width; column++)
            {
                // BMP stores blue, green, red, so the bytes are written in reverse to give RGB
                // order.
                lbx[target + 2] = raw[source++];
                lbx[target + 1] = raw[source++];
                lbx[target] = raw[source++];
                target += 3;
                // The fourth byte of 32bppRgb is unused and skipped; for alpha formats it becomes
                // the alpha value.
                if (vuw.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (HasAlphaOrPalette())
                {
                    byte alpha = raw[source++];
                    if (alpha < 255)
                    {
                        vuy = true;
                    }

                    lby[alphaIndex++] = alpha;
                }
            }

            if (stride < 0)
            {
                source -= vuw.Width * 3 * 2;
            }
            else
            {
                // Jumping to the start of the next raw row skips the row padding.
                source = (row + 1) * stride;
            }
        }
    }

    /// <summary>
    /// Copies packed palette indices row by row, dropping BMP padding, and for palettes with alpha
    /// also looks up each pixel's alpha.
    /// </summary>
    private void ConvertIndexed()
    {
        byte[] raw;
        int stride;
        // Packed bytes per row: width 10 at 4 bits gives 40 / 8 = 5 bytes, and BMP padding to 8
        // leaves 3 bytes to skip.
        int rowLength = (int) Math.Ceiling(vuw.Width * (float) __n4e07408562bedb8b60ce05c1() / 8f);
        lbx = new byte[rowLength * vuw.Height];
        int alphaLength = HasAlphaOrPalette() ? vuw.Width * vuw.Height : 0;
        lby = new byte[alphaLength];
        lbz = vuw.Palette.Entries;
        int target = 0;
        int source = 0;
        ExtractRawPixels(vuw, out raw, out stride);
        int padding = stride - rowLength;

        if (!HasAlphaOrPalette())
        {
            for (int row = 0; row < vuw.Height; row++)
            {
                for (int i = 0; i < rowLength; i++)
                {
                    lbx[target++] = raw[source++];
                }

                source += padding;
            }

            return;
        }

        int alphaIndex = 0;
        // The mask keeps one index, for example 0xF at 4 bits or 0xFF at 8 bits.
        int mask = (1 << __n4e07408562bedb8b60ce05c1()) - 1;
        for (int row = 0; row < vuw.Height; row++)
        {
            int column = 0;
            for (int i = 0; i < rowLength; i++)
            {
                lbx[target] = raw[source++];
                // Indices are read from the high bits down, so at 1 bit the shifts run 7 to 0; the
                // column check stops at the image width inside a last, partly used byte.
                for (int shift = 8 - __n4e07408562bedb8b60ce05c1();
                     shift >= 0 && column < vuw.Width;
                     shift -= __n4e07408562bedb8b60ce05c1())
                {
                    Color color = lbz[lbx[target] >> shift & mask];
                    lby[alphaIndex++] = color.A;
                    if (color.A < 255)
                    {
                        vuy = true;
                    }

                    column++;
                }

                target++;
            }

            source += padding;
        }
    }

    internal override Image Image()
    {
        return vuw;
    }

    internal override int Width()
    {
        return vuw.Width;
    }

    internal override int Height()
    {
        return vuw.Height;
    }

    /// <summary>
    /// Returns bits per colour component or per palette index; formats not listed throw.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        switch (vux)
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

            default:
                throw new Exception(PdfNamedAction.b("\0Εꘘ\uf070鰲ꔵ䌸狺㜽\ud3fe貿\uca02㌵賸\u1a44遇\u4e08鈊㌌䀛\ue10d", 11));
        }
    }

    /// <summary>
    /// Direct-colour bitmaps report aaag and indexed ones aaai.
    /// </summary>
    internal override ColorModelKind __nef2d127de37b942baad06145()
    {
        if (!IsIndexed())
        {
            return ColorModelKind.aaag();
        }
        return ColorModelKind.aaai();
    }

    internal override bool HasTransparency()
    {
        return vuy;
    }

    /// <summary>
    /// Only opaque images under 4096 unpadded bytes qualify, for example 32x32 at 24 bits is 3072
    /// bytes.
    /// </summary>
    internal override bool CanEmbed()
    {
        if (GetDataSize() < 4096)
        {
            return !vuy;
        }
        return false;
    }

    /// <summary>
    /// Alpha formats always count; indexed formats count when palette flag bit 1, which GDI+ uses
    /// for palettes with alpha, is set.
    /// </summary>
    internal bool HasAlphaOrPalette()
    {
        if (System.Drawing.Image.IsAlphaPixelFormat(vux))
        {
            return true;
        }

        if (!IsIndexed())
        {
            return false;
        }

        return (vuw.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (vux & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetDataSize()
    {
        // Size without row padding, rounded down by integer division.
        return vuw.Width * vuw.Height * System.Drawing.Image.GetPixelFormatSize(vux) / 8;
    }
}
