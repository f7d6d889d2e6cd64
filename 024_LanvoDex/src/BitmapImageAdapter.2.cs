/*
 * Wraps a GDI+ Bitmap as a RasterSource by unpacking its pixels once, at construction, into the
 * buffers hob (color bytes), hoc (per-pixel alpha) and hod (palette). A bitmap in any format other
 * than 24-bit RGB or 32-bit RGB/ARGB is first redrawn onto a bitmap from BitmapFactory.fwa. The
 * cached pixel format then selects the RGB reader or the indexed reader. Both readers obtain
 * top-down row bytes from ReadBmpPixelRows, which saves the bitmap as a BMP in memory. The getters
 * answer from this cached state, so they depend on the constructor having run.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
internal class BitmapImageAdapter : RasterSource
{
    private Bitmap bitmap;
    /// <summary>
    /// Format of the bitmap after NormalizePixelFormat; HasAlpha, IsIndexed and GetBitsPerComponent
    /// read this value.
    /// </summary>
    private PixelFormat pixelFormat;
    /// <summary>
    /// Set during pixel reading as soon as any alpha below 255 is seen; nothing clears it.
    /// </summary>
    private bool hasTransparency;
    private BitmapImageAdapter()
    {
    }
    internal BitmapImageAdapter(Bitmap bitmap)
    {
        this.bitmap = bitmap;
        // Must run before ReadPixelData, because the reader sizes its buffers from the format
        // cached here.
        this.NormalizePixelFormat();
        this.ReadPixelData();
    }
    private void NormalizePixelFormat()
    {
        if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            Bitmap converted = BitmapFactory.fwa(this.bitmap.Width, this.bitmap.Height);
            Graphics graphics = Graphics.FromImage(converted);
            try
            {
                graphics.DrawImage(this.bitmap, 0, 0);
                // The field is swapped only after the draw succeeds, so a failing draw leaves the
                // original bitmap in place.
                this.bitmap = converted;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        // Cached whether or not a conversion happened.
        this.pixelFormat = this.bitmap.PixelFormat;
    }
    private void ReadPixelData()
    {
        if (!this.IsIndexed())
        {
            this.ReadRgbData();
            return;
        }
        this.ReadIndexedData();
    }
    /// <summary>
    /// Returns raw pixel rows in top-down order, taking them from a BMP encoding of the bitmap,
    /// together with the byte length of each row.
    /// </summary>
    internal static void ReadBmpPixelRows(Bitmap bitmap, out byte[] data, out int stride)
    {
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(2);
        // Total file size; subtracting the data offset from it gives the byte length of the pixel
        // data.
        int fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int dataOffset = binaryReader.ReadInt32();
        // Reads past the 40-byte info header; the seek to dataOffset below sets the exact position
        // anyway.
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
        // Treats every row as equal in length, e.g. 60 bytes of pixel data over a height of 5
        // gives a stride of 12.
        stride = data.Length / bitmap.Height;
        // BMP stores rows bottom-up, so the first row read fills the last slot and data ends up
        // top-down.
        for (int i = bitmap.Height - 1; i >= 0; i--)
        {
            memoryStream.Read(data, i * stride, stride);
        }
        memoryStream.Close();
        memoryStream = null;
    }
    private void ReadRgbData()
    {
        int colorLength = this.bitmap.Width * this.bitmap.Height * 3;
        this.hob = new byte[colorLength];
        int alphaLength;
        if (this.HasAlpha())
        {
            alphaLength = this.bitmap.Width * this.bitmap.Height;
        }
        else
        {
            alphaLength = 0;
        }
        this.hoc = new byte[alphaLength];
        this.hod = new Color[0];
        byte[] array;
        int stride;
        BitmapImageAdapter.ReadBmpPixelRows(this.bitmap, out array, out stride);
        // A negative stride starts filling at the last output row; otherwise filling starts at the
        // top.
        int target = stride < 0 ? this.hob.Length - this.bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? this.hoc.Length - this.bitmap.Width : 0;
        int source = 0;
        for (int row = 0; row < this.bitmap.Height; row++)
        {
            for (int column = 0; column < this.bitmap.Width; column++)
            {
                // BMP pixel bytes arrive as blue, green, red and are reversed here: source bytes
                // 10, 20, 30 become R=30, G=20, B=10.
                this.hob[target + 2] = array[source++];
                this.hob[target + 1] = array[source++];
                this.hob[target] = array[source++];
                target += 3;
                // A 32bppRgb pixel has an unused fourth byte, while an alpha format stores its
                // alpha in that position.
                if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    source++;
                }
                else if (this.HasAlpha())
                {
                    byte alpha = array[source++];
                    if (alpha < 255)
                    {
                        this.hasTransparency = true;
                    }
                    this.hoc[alphaIndex++] = alpha;
                }
            }
            if (stride < 0)
            {
                source -= this.bitmap.Width * 3 * 2;
            }
        }
    }
    private void ReadIndexedData()
    {
        // Packed bytes per row, rounded up: a width of 10 gives 5 bytes at 4 bits per pixel and 2
        // bytes at 1 bit.
        int rowLength = (int)Math.Ceiling(this.bitmap.Width * this.GetBitsPerComponent() / 8f);
        int dataLength = rowLength * this.bitmap.Height;
        this.hob = new byte[dataLength];
        int alphaLength;
        if (this.HasAlpha())
        {
            alphaLength = this.bitmap.Width * this.bitmap.Height;
        }
        else
        {
            alphaLength = 0;
        }
        this.hoc = new byte[alphaLength];
        this.hod = this.bitmap.Palette.Entries;
        int target = 0;
        int source = 0;
        byte[] array;
        int stride;
        BitmapImageAdapter.ReadBmpPixelRows(this.bitmap, out array, out stride);
        // Bytes of BMP row padding to skip after each row of packed data.
        int padding = stride - rowLength;
        if (this.HasAlpha())
        {
            int alphaIndex = 0;
            // Keeps the low bits of one palette index; 4 bits gives 15.
            int mask = (1 << this.GetBitsPerComponent()) - 1;
            for (int row = 0; row < this.bitmap.Height; row++)
            {
                int column = 0;
                for (int j = 0; j < rowLength; j++)
                {
                    this.hob[target] = array[source++];
                    // Unpacks indices high bits first and stops at the image width; at 4 bits the
                    // byte 0x3A yields index 3 and then index 10.
                    for (int shift = 8 - this.GetBitsPerComponent(); shift >= 0 && column < this.bitmap.Width; shift -= this.GetBitsPerComponent())
                    {
                        int paletteIndex = this.hob[target] >> shift & mask;
                        Color color = this.hod[paletteIndex];
                        this.hoc[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            this.hasTransparency = true;
                        }
                        column++;
                    }
                    target++;
                }
                source += padding;
            }
            return;
        }
        // Without alpha, the packed index bytes are copied unchanged.
        for (int row = 0; row < this.bitmap.Height; row++)
        {
            for (int j = 0; j < rowLength; j++)
            {
                this.hob[target++] = array[source++];
            }
            source += padding;
        }
    }
    internal override Image GetImage()
    {
        return this.bitmap;
    }
    internal override int GetWidth()
    {
        return this.bitmap.Width;
    }
    internal override int GetHeight()
    {
        return this.bitmap.Height;
    }
    internal override int GetBitsPerComponent()
    {
        switch (this.pixelFormat)
        {
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format8bppIndexed:
                return 8;
            case PixelFormat.Format48bppRgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 16;
            case PixelFormat.Format1bppIndexed:
                return 1;
            case PixelFormat.Format4bppIndexed:
                return 4;
        }
        // Any format not listed above is rejected.
        throw new Exception("");
    }
    internal override ColorKind GetColorKind()
    {
        // Returns one ColorKind for indexed images and another for all other images.
        return !this.IsIndexed() ? ColorKind.rtk() : ColorKind.rtm();
    }
    internal override bool HasTransparency()
    {
        return this.hasTransparency;
    }
    internal override bool IsSmallImage()
    {
        // Small means under 4096 raw bytes and fully opaque; an opaque 30x30 24-bit image (2700
        // bytes) qualifies.
        if (this.GetRawDataSize() >= 4096)
        {
            return false;
        }
        return !this.hasTransparency;
    }
    internal bool HasAlpha()
    {
        if (Image.IsAlphaPixelFormat(this.pixelFormat))
        {
            return true;
        }
        if (!this.IsIndexed())
        {
            return false;
        }
        // A non-alpha indexed format counts as having alpha when the palette's alpha flag bit is
        // set.
        return (this.bitmap.Palette.Flags & 1) == 1;
    }
    internal bool IsIndexed()
    {
        return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }
    internal int GetRawDataSize()
    {
        // Size from bits per pixel, e.g. 10x10 at 4 bits gives 50 bytes; integer division drops
        // any remainder.
        return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
    }
}
