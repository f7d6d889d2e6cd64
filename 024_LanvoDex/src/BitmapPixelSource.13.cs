/*
 * Turns a GDI+ Bitmap into raw pixel bytes. The constructor first redraws unusual pixel formats
 * onto a bitmap from BitmapFactory.idn and records the final format in txg. It then fills kof with
 * colour or index bytes, kog with per-pixel alpha and koh with the palette, setting txh once any
 * alpha below 255 is seen. Every read goes through ReadPixelRows, so bytes arrive in BMP order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapPixelSource : ImageSourceBase
{
    private BitmapPixelSource()
    {
    }

    internal BitmapPixelSource(Bitmap bitmap)
    {
        this.txf = bitmap;
        // Normalisation must run before extraction, because the extract methods branch on txg and
        // on the bitmap it leaves in txf.
        this.NormalizePixelFormat();
        this.ExtractPixels();
    }

    private void NormalizePixelFormat()
    {
        PixelFormat pixelFormat = this.txf.PixelFormat;

        // 32bppArgb, 24bppRgb and 32bppRgb pass through unchanged. Any other format, indexed ones
        // included, is drawn onto the bitmap from BitmapFactory.idn.
        if (pixelFormat != PixelFormat.Format32bppArgb
            && pixelFormat != PixelFormat.Format24bppRgb
            && pixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap bitmap = BitmapFactory.idn(this.txf.Width, this.txf.Height);
            Graphics graphics = Graphics.FromImage(bitmap);

            try
            {
                graphics.DrawImage(this.txf, 0, 0);
                this.txf = bitmap;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }

        // txg is read after any replacement, so it describes the bitmap that is actually
        // extracted.
        this.txg = this.txf.PixelFormat;
    }

    private void ExtractPixels()
    {
        if (!this.IsIndexed())
        {
            this.ExtractColorPixels();

            return;
        }

        this.ExtractIndexedPixels();
    }

    /// <summary>
    /// Saves the bitmap as a BMP in memory and returns its pixel array top row first. The offset to
    /// the pixels is read from the file header. The remaining header fields are read and discarded.
    /// The row width is the pixel-data size divided by the height.
    /// </summary>
    internal static void ReadPixelRows(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(2);
        int fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        // The six bytes read before this are the signature, the total file size and a reserved
        // field. Together they bring the reader to the pixel-data offset.
        int dataOffset = binaryReader.ReadInt32();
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
        // BMP pads each row to four bytes. For example, a 3×2 24-bit image has 9 bytes of pixels
        // per row, so each row is 12 bytes, the data is 24 bytes and the stride is 12.
        stride = data.Length / bitmap.Height;

        // BMP stores rows bottom-up. Filling from the last row backwards puts the top row at index
        // 0.
        for (int row = bitmap.Height - 1; row >= 0; row--)
        {
            memoryStream.Read(data, row * stride, stride);
        }

        memoryStream.Close();
        memoryStream = null;
    }

    /// <summary>
    /// Copies each pixel into three RGB bytes in kof. For formats with alpha, it also copies one
    /// alpha byte per pixel into kog. kog is left empty when there is no alpha.
    /// </summary>
    private void ExtractColorPixels()
    {
        int length = this.txf.Width * this.txf.Height * 3;
        this.kof = new byte[length];

        int alphaLength = 0;

        if (this.HasAlphaChannel())
        {
            alphaLength = this.txf.Width * this.txf.Height;
        }

        this.kog = new byte[alphaLength];
        this.koh = new Color[0];

        byte[] data;
        int stride;
        BitmapPixelSource.ReadPixelRows(this.txf, out data, out stride);

        int colorIndex = 0;
        int alphaIndex = 0;
        int sourceIndex = 0;

        for (int row = 0; row < this.txf.Height; row++)
        {
            int rowStart = sourceIndex;

            for (int column = 0; column < this.txf.Width; column++)
            {
                // BMP pixels are stored blue, green, red, so the three bytes are written in
                // reverse to give RGB order.
                this.kof[colorIndex + 2] = data[sourceIndex++];
                this.kof[colorIndex + 1] = data[sourceIndex++];
                this.kof[colorIndex] = data[sourceIndex++];
                colorIndex += 3;

                if (this.txf.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    // The fourth byte of a 32bppRgb pixel carries no alpha and is skipped.
                    sourceIndex++;
                }
                else if (this.HasAlphaChannel())
                {
                    byte alpha = data[sourceIndex++];

                    if (alpha < 255)
                    {
                        this.txh = true;
                    }

                    this.kog[alphaIndex++] = alpha;
                }
            }

            // Jumping by stride from the row start skips the row padding. For example, a 3-pixel
            // 24-bit row has 9 pixel bytes but advances 12.
            sourceIndex = rowStart + stride;
        }
    }

    /// <summary>
    /// Copies packed palette indices row by row, dropping the BMP padding. When the palette carries
    /// alpha, it also writes the alpha of palette entries into kog.
    /// </summary>
    private void ExtractIndexedPixels()
    {
        // This is the unpadded bytes per row. For example, 10 pixels at 4 bits each need 40 bits,
        // which rounds up to 5 bytes.
        int rowLength = (int)Math.Ceiling((float)this.txf.Width * this.BitsPerComponent() / 8f);
        int length = rowLength * this.txf.Height;
        this.kof = new byte[length];

        int alphaLength = 0;

        if (this.HasAlphaChannel())
        {
            alphaLength = this.txf.Width * this.txf.Height;
        }

        this.kog = new byte[alphaLength];
        this.koh = this.txf.Palette.Entries;

        int targetIndex = 0;
        int sourceIndex = 0;
        byte[] data;
        int stride;
        BitmapPixelSource.ReadPixelRows(this.txf, out data, out stride);
        int padding = stride - rowLength;

        if (this.HasAlphaChannel())
        {
            int alphaIndex = 0;
            // With 4 bits per component the mask is 0xF, and one index is read at each shift the
            // loop visits.
            int mask = (1 << this.BitsPerComponent()) - 1;

            for (int row = 0; row < this.txf.Height; row++)
            {
                for (int column = 0; column < rowLength; column++)
                {
                    this.kof[targetIndex] = data[sourceIndex++];

                    for (int shift = 8 - this.BitsPerComponent(); shift > 0; shift -= this.BitsPerComponent())
                    {
                        int paletteIndex = (this.kof[targetIndex] >> shift) & mask;
                        Color color = this.koh[paletteIndex];
                        this.kog[alphaIndex++] = color.A;

                        if (color.A < 255)
                        {
                            this.txh = true;
                        }
                    }

                    targetIndex++;
                }

                sourceIndex += padding;
            }

            return;
        }

        for (int row = 0; row < this.txf.Height; row++)
        {
            for (int column = 0; column < rowLength; column++)
            {
                this.kof[targetIndex++] = data[sourceIndex++];
            }

            sourceIndex += padding;
        }
    }

    internal override Image SourceImage()
    {
        return this.txf;
    }

    internal override int Width()
    {
        return this.txf.Width;
    }

    internal override int Height()
    {
        return this.txf.Height;
    }

    /// <summary>
    /// Formats not listed here throw an exception.
    /// </summary>
    internal override int BitsPerComponent()
    {
        switch (this.txg)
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

        throw new Exception(PdfNamedAction.b("", 15));
    }

    internal override ColorModel GetColorModel()
    {
        if (!this.IsIndexed())
        {
            return ColorModel.xpt();
        }

        return ColorModel.xpv();
    }

    internal override bool HasTransparency()
    {
        return this.txh;
    }

    /// <summary>
    /// This is true only for an image smaller than 4096 bytes that has no transparency. For
    /// example, a 30×30 image at 32 bits is 3600 bytes and qualifies when txh is false.
    /// </summary>
    internal override bool RequiresCopy()
    {
        if (this.GetByteCount() < 4096)
        {
            return !this.txh;
        }

        return false;
    }

    internal bool HasAlphaChannel()
    {
        if (Image.IsAlphaPixelFormat(this.txg))
        {
            return true;
        }

        if (!this.IsIndexed())
        {
            return false;
        }

        // Palette flag bit 1 marks a palette whose entries carry alpha. Non-indexed formats
        // without alpha never reach this check.
        return (this.txf.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexed()
    {
        return (this.txg & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetByteCount()
    {
        // The count uses the full bits per pixel, with no row padding. For example, 10×10 at 24
        // bits gives 300 bytes.
        return (this.txf.Width * this.txf.Height * Image.GetPixelFormatSize(this.txg)) / 8;
    }
}
