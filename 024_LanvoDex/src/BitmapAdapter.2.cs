/*
 * Wraps a GDI+ Bitmap and extracts its pixels into byte arrays: colour or palette-index bytes go
 * to hqd, per-pixel alpha to hqe and the palette to hqf. The constructor first redraws a bitmap in
 * any format other than 24-bit RGB, 32-bit RGB or 32-bit ARGB onto a new bitmap, then records the
 * resulting pixel format, which every later format query reads. Pixels are read by saving the
 * bitmap as BMP in memory and walking its row data, along separate paths for direct-colour and
 * indexed formats.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapAdapter : ImageBase
{
    private BitmapAdapter()
    {
    }

    /// <summary>
    /// Normalizing must come first, because ReadPixels and the format checks it calls read the
    /// pixelFormat field that NormalizePixelFormat sets.
    /// </summary>
    internal BitmapAdapter(Bitmap image)
    {
        bitmap = image;
        NormalizePixelFormat();
        ReadPixels();
    }

    private void NormalizePixelFormat()
    {
        // A bitmap in another format is drawn at the origin onto a same-sized bitmap from
        // BitmapFactory.fxu, which then replaces it; the finally block disposes only the Graphics.
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap image = BitmapFactory.fxu(bitmap.Width, bitmap.Height);
            Graphics graphics = Graphics.FromImage((Image)image);
            try
            {
                graphics.DrawImage((Image)bitmap, 0, 0);
                bitmap = image;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        pixelFormat = bitmap.PixelFormat;
    }

    private void ReadPixels()
    {
        if (!IsIndexed())
        {
            ReadRgbPixels();
            return;
        }
        ReadIndexedPixels();
    }

    /// <summary>
    /// Follows the BMP layout: after the 2-byte signature come the file size, 4 reserved bytes and
    /// the pixel-data offset, and the header fields read next are skipped. Everything from the
    /// offset to the end of the file counts as pixel data, so stride is the padded row length; for
    /// example, a 10-pixel 24-bit row of 30 bytes takes 32.
    /// </summary>
    internal static void ReadBmpPixels(Bitmap source, out byte[] data, out int stride)
    {
        MemoryStream bmpStream = new MemoryStream();
        source.Save(bmpStream, ImageFormat.Bmp);
        bmpStream.Position = 0L;
        BinaryReader readerInfo = new BinaryReader(bmpStream);
        readerInfo.ReadBytes(2);
        int fileSize = readerInfo.ReadInt32();
        readerInfo.ReadBytes(4);
        int dataOffset = readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt16();
        readerInfo.ReadInt16();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        readerInfo.ReadInt32();
        bmpStream.Position = (long)dataOffset;
        data = new byte[fileSize - dataOffset];
        stride = data.Length / source.Height;
        // BMP rows are stored bottom-up, so the first row in the file goes into the last slot and
        // data ends up ordered top row first.
        for (int row = source.Height - 1; row >= 0; row--)
        {
            bmpStream.Read(data, row * stride, stride);
        }
        bmpStream.Close();
        bmpStream = null;
    }

    /// <summary>
    /// Writes three bytes per pixel to hqd. It writes one alpha byte per pixel to hqe only when the
    /// format has alpha, and it leaves hqf empty.
    /// </summary>
    private void ReadRgbPixels()
    {
        int num = bitmap.Width * bitmap.Height * 3;
        this.hqd = new byte[num];
        int alphaSize = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
        this.hqe = new byte[alphaSize];
        this.hqf = new Color[0];
        byte[] buffer;
        int stride;
        ReadBmpPixels(bitmap, out buffer, out stride);
        int dataIndex = stride < 0 ? this.hqd.Length - bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? this.hqe.Length - bitmap.Width : 0;
        int sourceIndex = 0;
        for (int height = 0; height < bitmap.Height; height++)
        {
            int rowStart = sourceIndex;
            for (int width = 0; width < bitmap.Width; width++)
            {
                // BMP stores blue, green, red, so the bytes are written in reverse to give red,
                // green, blue in hqd.
                this.hqd[dataIndex + 2] = buffer[sourceIndex++];
                this.hqd[dataIndex + 1] = buffer[sourceIndex++];
                this.hqd[dataIndex] = buffer[sourceIndex++];
                dataIndex += 3;
                // 32-bit RGB has an unused fourth byte, which is skipped. In alpha formats the
                // fourth byte is alpha, and any value below 255 sets alphaUsed.
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    sourceIndex++;
                }
                else if (HasTransparency())
                {
                    byte alpha = buffer[sourceIndex++];
                    if (alpha < 0xff)
                    {
                        this.alphaUsed = true;
                    }
                    this.hqe[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                sourceIndex -= bitmap.Width * 3 * 2;
            }
            else
            {
                // Restarting from the row start plus stride skips the padding after the last
                // pixel.
                sourceIndex = rowStart + stride;
            }
        }
    }

    /// <summary>
    /// Copies packed indices, num bytes per row, and drops the BMP padding: a 10-pixel 1-bit row is
    /// ceil(10 / 8) = 2 bytes, padded to 4, so 2 bytes are skipped.
    /// </summary>
    private void ReadIndexedPixels()
    {
        int bitsPerComponent = GetBitsPerComponent();
        int num = (int)Math.Ceiling((double)((float)bitmap.Width * (float)bitsPerComponent / 8f));
        int num2 = num * bitmap.Height;
        this.hqd = new byte[num2];
        int alphaSize = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
        this.hqe = new byte[alphaSize];
        this.hqf = bitmap.Palette.Entries;
        int dataIndex = 0;
        int sourceIndex = 0;
        byte[] buffer;
        int stride;
        ReadBmpPixels(bitmap, out buffer, out stride);
        int padding = stride - num;
        if (HasTransparency())
        {
            int alphaIndex = 0;
            // Each byte is unpacked from the high bits down (shifts 4 then 0 at 4 bits), and each
            // index takes its palette colour's alpha. The pixel counter stops at the width, so
            // unused bits in a row's last byte add no alpha entry.
            int mask = (1 << bitsPerComponent) - 1;
            for (int row = 0; row < bitmap.Height; row++)
            {
                int pixel = 0;
                for (int column = 0; column < num; column++)
                {
                    this.hqd[dataIndex] = buffer[sourceIndex++];
                    for (int shift = 8 - bitsPerComponent; shift >= 0 && pixel < bitmap.Width; shift -= bitsPerComponent, pixel++)
                    {
                        Color color = this.hqf[(this.hqd[dataIndex] >> shift) & mask];
                        this.hqe[alphaIndex++] = color.A;
                        if (color.A < 0xff)
                        {
                            this.alphaUsed = true;
                        }
                    }
                    dataIndex++;
                }
                sourceIndex += padding;
            }
        }
        else
        {
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int column = 0; column < num; column++)
                {
                    this.hqd[dataIndex++] = buffer[sourceIndex++];
                }
                sourceIndex += padding;
            }
        }
    }

    internal override Image GetImage()
    {
        return bitmap;
    }

    internal override int GetWidth()
    {
        return bitmap.Width;
    }

    internal override int GetHeight()
    {
        return bitmap.Height;
    }

    /// <summary>
    /// Returns the bits per index for indexed formats and the bits per channel otherwise; any other
    /// format throws.
    /// </summary>
    internal override int GetBitsPerComponent()
    {
        switch (this.pixelFormat)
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
                return 0x10;
        }
        throw new Exception(PdfNamedAction.b("", 19));
    }

    internal override ColorModel GetColorModel()
    {
        if (!IsIndexed())
        {
            return ColorModel.rxu();
        }
        return ColorModel.rxw();
    }

    internal override bool HasAlpha()
    {
        return alphaUsed;
    }

    /// <summary>
    /// True only when the data size is under 4096 bytes and no pixel had alpha below 255; for
    /// example, 32 by 32 at 24 bits is 3072 bytes.
    /// </summary>
    internal override bool CanCompress()
    {
        if (GetDataSize() < 0x1000)
        {
            return (!alphaUsed);
        }
        return false;
    }

    /// <summary>
    /// For indexed formats the answer is the palette flag value 1, which GDI+ uses to mark a
    /// palette with alpha.
    /// </summary>
    internal bool HasTransparency()
    {
        if (Image.IsAlphaPixelFormat(this.pixelFormat))
        {
            return true;
        }
        if (!IsIndexed())
        {
            return false;
        }
        return ((bitmap.Palette.Flags & 1) == 1);
    }

    internal bool IsIndexed()
    {
        return ((this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed);
    }

    /// <summary>
    /// Uses the unpadded size with integer division; for example, 100 by 100 at 24 bits gives
    /// 30000.
    /// </summary>
    internal int GetDataSize()
    {
        return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
    }
}
