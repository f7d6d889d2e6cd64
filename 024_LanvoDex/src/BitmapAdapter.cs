/*
 * Wraps a GDI+ Bitmap as an ImageBase and fills the inherited imageData, alphaMask and palette
 * fields from its pixels. The constructor first redraws bitmaps whose format is not 24bpp RGB,
 * 32bpp RGB or 32bpp ARGB, then chooses an indexed or an RGB reader. Both readers get rows by
 * saving the bitmap as an in-memory BMP and copying its pixel area top-down. They also set
 * hasTransparency, which GetHasTransparency and GetCanInline report.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Annotations;

internal class BitmapAdapter : ImageBase {
    private Bitmap bitmap;
    /// <summary>
    /// Copied from the bitmap after normalization, and read by IsIndexedFormat, HasAlphaChannel,
    /// GetBitsPerPixel and GetPixelDataSize.
    /// </summary>
    private PixelFormat pixelFormat;
    /// <summary>
    /// Becomes true only when a read alpha value is below 255, and is never reset.
    /// </summary>
    private bool hasTransparency;

    private BitmapAdapter() { }

    /// <summary>
    /// Normalization has to run first, because the pixelFormat field it sets decides which reader
    /// LoadPixelData uses and whether alpha is read.
    /// </summary>
    internal BitmapAdapter(Bitmap bitmap) {
        this.bitmap = bitmap;
        this.NormalizePixelFormat();
        this.LoadPixelData();
    }

    private void NormalizePixelFormat() {
        if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb) {
            // Draws the source onto a same-sized bitmap from BitmapFactory and replaces the field
            // with it, so later reads use that bitmap's format.
            Bitmap converted = BitmapFactory.CreateBitmap(this.bitmap.Width, this.bitmap.Height);
            using (Graphics g = Graphics.FromImage(converted)) {
                g.DrawImage(this.bitmap, 0, 0);
                this.bitmap = converted;
            }
        }
        this.pixelFormat = this.bitmap.PixelFormat;
    }

    private void LoadPixelData() {
        if (this.IsIndexedFormat()) {
            this.ReadIndexedPixels();
        }
        else {
            this.ReadRgbPixels();
        }
    }

    /// <summary>
    /// Returns the BMP pixel area with its rows reordered top-down, so row r starts at r * stride.
    /// Stride is the padded byte length of one row.
    /// </summary>
    internal static void ReadBmpPixelData(Bitmap bitmap, out byte[] data, out int stride) {
        MemoryStream input = new MemoryStream();
        bitmap.Save(input, ImageFormat.Bmp);
        input.Position = 0L;
        BinaryReader reader = new BinaryReader(input);
        // Skips the 2-byte signature, reads the 4-byte file size, skips 4 reserved bytes and reads
        // the 4-byte offset of the pixel data.
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        // These reads skip the 40-byte info header (three ints, two shorts, six ints) without
        // using it.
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
        input.Position = dataOffset;
        data = new byte[fileSize - dataOffset];
        // The stride assumes every byte after the offset is row data. For example, 24 bytes at
        // height 2 gives a stride of 12.
        stride = data.Length / bitmap.Height;
        // BMP stores the bottom row first, so the first row read goes to the last slot. At height
        // 2 it lands at offset stride, and the next row at 0.
        for (int i = bitmap.Height - 1; i >= 0; i--) {
            input.Read(data, i * stride, stride);
        }
        input.Close();
        input = null;
    }

    private void ReadRgbPixels() {
        int colorLength = (this.bitmap.Width * this.bitmap.Height) * 3;
        this.imageData = new byte[colorLength];
        int alphaLength = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
        this.alphaMask = new byte[alphaLength];
        this.palette = new Color[0];
        byte[] buffer = new byte[0];
        int stride = 0;
        ReadBmpPixelData(this.bitmap, out buffer, out stride);
        int colorIndex = stride < 0 ? this.imageData.Length - this.bitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? this.alphaMask.Length - this.bitmap.Width : 0;
        int sourceIndex = 0;
        for (int row = 0; row < this.bitmap.Height; row++) {
            for (int column = 0; column < this.bitmap.Width; column++) {
                // BMP stores colors as blue, green, red, so the bytes are written in reverse to
                // give RGB order in imageData.
                this.imageData[colorIndex + 2] = buffer[sourceIndex++];
                this.imageData[colorIndex + 1] = buffer[sourceIndex++];
                this.imageData[colorIndex] = buffer[sourceIndex++];
                colorIndex += 3;
                // A 32bpp RGB pixel's fourth byte is padding and is skipped. For alpha formats
                // that byte is stored in alphaMask.
                if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb) {
                    sourceIndex++;
                }
                else if (this.HasAlphaChannel()) {
                    byte alpha = buffer[sourceIndex++];
                    if (alpha < 0xff) {
                        this.hasTransparency = true;
                    }
                    this.alphaMask[alphaIndex++] = alpha;
                }
            }
            if (stride < 0) {
                sourceIndex -= this.bitmap.Width * 3 * 2;
            }
            else {
                // Jumps to the next row start and skips padding. At width 3 in 24bpp, a row holds
                // 9 bytes, the stride is 12, and 3 bytes are skipped.
                sourceIndex = (row + 1) * stride;
            }
        }
    }

    private void ReadIndexedPixels() {
        // Packed bytes per row, rounded up. For example, width 10 at 4 bits gives 40 bits, which
        // is 5 bytes.
        int length = (int) Math.Ceiling((double) ((((float) this.bitmap.Width) * ((float) this.GetBitsPerPixel())) / 8f));
        int dataLength = length * this.bitmap.Height;
        this.imageData = new byte[dataLength];
        int alphaLength = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
        this.alphaMask = new byte[alphaLength];
        this.palette = this.bitmap.Palette.Entries;
        int targetIndex = 0;
        int sourceIndex = 0;
        byte[] information;
        int stride;
        ReadBmpPixelData(this.bitmap, out information, out stride);
        // BMP row padding that comes after the packed bytes of each source row.
        int padding = stride - length;
        if (this.HasAlphaChannel()) {
            int alphaIndex = 0;
            // Picks out one palette index, for example 0xF at 4 bits or 0x1 at 1 bit.
            int mask = (1 << this.GetBitsPerPixel()) - 1;
            for (int row = 0; row < this.bitmap.Height; row++) {
                for (int column = 0; column < length; column++) {
                    this.imageData[targetIndex] = information[sourceIndex++];
                    // Packed bytes are copied as they are. The shifts read palette indices from
                    // the high bits down so their palette alpha can go into alphaMask.
                    for (int shift = 8 - this.GetBitsPerPixel(); shift > 0; shift -= this.GetBitsPerPixel()) {
                        int paletteIndex = this.imageData[targetIndex] >> shift & mask;
                        Color color = this.palette[paletteIndex];
                        this.alphaMask[alphaIndex++] = color.A;
                        if (color.A < 0xff) {
                            this.hasTransparency = true;
                        }
                    }
                    targetIndex++;
                }
                sourceIndex += padding;
            }
        }
        else {
            for (int row = 0; row < this.bitmap.Height; row++) {
                for (int column = 0; column < length; column++) {
                    this.imageData[targetIndex++] = information[sourceIndex++];
                }
                sourceIndex += padding;
            }
        }
    }

    internal override Image GetImage() {
        return this.bitmap;
    }

    internal override int GetWidth() {
        return this.bitmap.Width;
    }

    internal override int GetHeight() {
        return this.bitmap.Height;
    }

    /// <summary>
    /// For non-indexed formats this is bits per color component, so 24bpp RGB gives 8. Indexed
    /// formats give index bits. Any other format throws.
    /// </summary>
    internal override int GetBitsPerPixel() {
        switch (this.pixelFormat) {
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
                throw new Exception(Pdf3DActivation.b(string.Empty, 13));
        }
    }

    internal override ImageDataKind GetPixelDataKind() {
        if (this.IsIndexedFormat()) {
            return ImageDataKind.GetIndexed();
        }
        return ImageDataKind.GetRgb();
    }

    internal override bool GetHasTransparency() {
        return this.hasTransparency;
    }

    internal override bool GetCanInline() {
        // Inlinable only when the pixel data is under 4096 bytes and no alpha below 255 was read.
        // For example, 32x32 at 24bpp is 3072 bytes.
        if (this.GetPixelDataSize() < 0x1000) {
            return !this.hasTransparency;
        }
        return false;
    }

    internal bool HasAlphaChannel() {
        if (Image.IsAlphaPixelFormat(this.pixelFormat)) {
            return true;
        }
        if (!this.IsIndexedFormat()) {
            return false;
        }
        // For an indexed bitmap, tests the lowest bit of the palette Flags, which GDI+ uses to
        // mark a palette that carries alpha.
        return (this.bitmap.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexedFormat() {
        return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetPixelDataSize() {
        // Width times height times the format's full bits per pixel, divided by 8, with no row
        // padding. For example, 10x10 at 32bpp gives 400 bytes.
        return (((this.bitmap.Width * this.bitmap.Height) * Image.GetPixelFormatSize(this.pixelFormat)) / 8);
    }
}
