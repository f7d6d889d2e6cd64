/*
 * Turns a GDI+ bitmap into raw pixel bytes for later use. The constructor first redraws any bitmap
 * that is not 32-bit ARGB, 24-bit RGB or 32-bit RGB onto a new bitmap and records the resulting
 * format in txi. It then reads the pixels through a BMP-encoded copy held in memory. Direct-colour
 * pixels become RGB triplets in koh. Indexed pixels keep their packed indices in koh, with the
 * palette entries in koj. koi holds one alpha byte per pixel when the format or the palette
 * carries alpha.
 */
using System.IO;
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapNormalizer : ImageSourceBase
{

    private BitmapNormalizer()
    {
    }

    internal BitmapNormalizer(Bitmap image)
    {
        this.txh = image;
        // Must run before LoadPixels, which branches on txi through IsIndexed and
        // GetBitsPerComponent, and txi is only set here.
        this.EnsureSupportedFormat();
        this.LoadPixels();
    }

    private void EnsureSupportedFormat()
    {
        Bitmap bitmap = null;
        Graphics graphics;
        if (this.txh.PixelFormat != PixelFormat.Format32bppArgb && this.txh.PixelFormat != PixelFormat.Format24bppRgb && this.txh.PixelFormat != PixelFormat.Format32bppRgb)
        {
            // Any other format, including the indexed and 16-bit-per-channel ones, is redrawn at
            // the same size at origin 0,0.
            bitmap = BitmapFactory.idn(this.txh.Width, this.txh.Height);
            graphics = Graphics.FromImage(bitmap);
            try
            {
                graphics.DrawImage(this.txh, 0, 0);
                // txh is replaced only after drawing succeeds, and the caller's bitmap is not
                // disposed here.
                this.txh = bitmap;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        this.txi = this.txh.PixelFormat;
    }

    private void LoadPixels()
    {
        if (!this.IsIndexed())
        {
            this.ReadRgbPixels();
            return;
        }
        this.ReadIndexedPixels();
    }

    /// <summary>
    /// Saves the image as BMP and copies its pixel area into data, flipped to top-down row order.
    /// stride includes the BMP padding that rounds each row up to 4 bytes. For example, a
    /// 10-pixel-wide 24-bit image has 30 bytes of pixels per row and a stride of 32.
    /// </summary>
    internal static void ReadBitmapData(Bitmap image, out byte[] data, out int stride)
    {
        MemoryStream memoryStream = new MemoryStream();
        image.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        // Skips the 2-byte signature, then reads the file size and, after 4 reserved bytes, the
        // offset of the pixel array.
        binaryReader.ReadBytes(2);
        int num = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int num2 = binaryReader.ReadInt32();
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
        memoryStream.Position = num2;
        data = new byte[num - num2];
        stride = data.Length / image.Height;
        // BMP stores rows bottom-up, so the first stored row is written into the last row slot.
        for (int i = image.Height - 1; i >= 0; i--)
        {
            memoryStream.Read(data, i * stride, stride);
        }
        memoryStream.Close();
        memoryStream = null;
    }

    /// <summary>
    /// BMP stores each pixel as blue, green, red, and koh receives red, green, blue. A 32-bit RGB
    /// pixel's fourth byte is skipped. With alpha, that byte goes to koi, and any value below 255
    /// sets txj.
    /// </summary>
    private void ReadRgbPixels()
    {
        int size = txh.Width * txh.Height * 3;
        koh = new byte[size];
        int alphaSize;
        if (this.HasAlphaChannel())
        {
            alphaSize = txh.Width * txh.Height;
        }
        else
        {
            alphaSize = 0;
        }
        koi = new byte[alphaSize];
        koj = new Color[0];
        byte[] bytes = new byte[0];
        int stride = 0;
        BitmapNormalizer.ReadBitmapData(this.txh, out bytes, out stride);
        int target = 0;
        int alphaIndex = 0;
        for (int row = 0; row < txh.Height; row++)
        {
            // Each row restarts at its stride offset, which skips the row padding.
            int source = stride * row;
            for (int column = 0; column < txh.Width; column++)
            {
                koh[target + 2] = bytes[source++];
                koh[target + 1] = bytes[source++];
                koh[target] = bytes[source++];
                target += 3;
                if (txh.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (this.HasAlphaChannel())
                {
                    byte alpha = bytes[source++];
                    if (alpha < 255)
                    {
                        txj = true;
                    }
                    koi[alphaIndex++] = alpha;
                }
            }
        }
    }

    /// <summary>
    /// Keeps palette indices packed as in the source, with the BMP row padding removed. For
    /// example, 10 pixels at 4 bits give 5 bytes per row, a stride of 8 and a padding of 3.
    /// </summary>
    private void ReadIndexedPixels()
    {
        int rowBytes = (int)Math.Ceiling((float)txh.Width * (float)GetBitsPerComponent() / 8f);
        int size = rowBytes * txh.Height;
        koh = new byte[size];
        int alphaSize;
        if (HasAlphaChannel())
        {
            alphaSize = txh.Width * txh.Height;
        }
        else
        {
            alphaSize = 0;
        }
        koi = new byte[alphaSize];
        koj = txh.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] bytes;
        int stride;
        BitmapNormalizer.ReadBitmapData(this.txh, out bytes, out stride);
        int padding = stride - rowBytes;
        if (HasAlphaChannel())
        {
            int alphaIndex = 0;
            // Indices are taken high bits first: at 4 bits the shifts are 4 then 0 with mask 15.
            // The column check stops at Width, so unused bits in a row's last byte add no alpha
            // entry.
            int mask = (1 << GetBitsPerComponent()) - 1;
            for (int row = 0; row < txh.Height; row++)
            {
                int column = 0;
                for (int i = 0; i < rowBytes; i++)
                {
                    koh[target] = bytes[source++];
                    for (int shift = 8 - GetBitsPerComponent(); shift >= 0 && column < txh.Width; shift -= GetBitsPerComponent())
                    {
                        int index = koh[target] >> shift & mask;
                        Color color = koj[index];
                        koi[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            txj = true;
                        }
                        column++;
                    }
                    target++;
                }
                source += padding;
            }
            return;
        }
        for (int row = 0; row < txh.Height; row++)
        {
            for (int i = 0; i < rowBytes; i++)
            {
                koh[target++] = bytes[source++];
            }
            source += padding;
        }
    }

    internal override Image GetImage()
    {
        return this.txh;
    }

    internal override int GetWidth()
    {
        return this.txh.Width;
    }

    internal override int GetHeight()
    {
        return this.txh.Height;
    }

    /// <summary>
    /// Reports bits per colour channel, not per pixel, and any format not listed throws.
    /// </summary>
    internal override int GetBitsPerComponent()
    {
        PixelFormat pixelf = this.txi;
        int result = 1;
        switch (pixelf)
        {
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppPArgb:
                result = 8;
                break;
            case PixelFormat.Format24bppRgb:
                result = 8;
                break;
            case PixelFormat.Format8bppIndexed:
                result = 8;
                break;
            case PixelFormat.Format4bppIndexed:
                result = 4;
                break;
            case PixelFormat.Format1bppIndexed:
                result = 1;
                break;
            case PixelFormat.Format48bppRgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                result = 16;
                break;
            default:
                throw new Exception("");
        }
        return result;
    }

    internal override ColorSpace GetColorSpace()
    {
        if (!this.IsIndexed())
        {
            return ColorSpace.xpo();
        }
        return ColorSpace.xpq();
    }

    internal override bool IsTransparent()
    {
        return this.txj;
    }

    internal override bool IsSmallAndOpaque()
    {
        // The limit is 4096 bytes of raw pixel data. For example, 32 by 32 at 24 bits is 3072
        // bytes, so such an image qualifies unless a pixel is translucent.
        if (GetRawSize() < 4096)
        {
            return !txj;
        }
        return false;
    }

    internal bool HasAlphaChannel()
    {
        if (Image.IsAlphaPixelFormat(this.txi))
        {
            return true;
        }
        if (!this.IsIndexed())
        {
            return false;
        }
        // For indexed formats, the lowest bit of the palette flags marks a palette whose entries
        // carry alpha.
        return (this.txh.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (this.txi & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetRawSize()
    {
        // Counts bits per whole pixel and truncates, so 10 by 10 at 4 bits gives 50 bytes.
        return this.txh.Width * this.txh.Height * Image.GetPixelFormatSize(this.txi) / 8;
    }

}
