/*
 * Turns a Bitmap into separate byte arrays for an image source: color samples, an optional
 * per-pixel alpha plane and, for indexed images, the palette. The constructor first normalizes the
 * pixel format, which fixes the pixelFormat field that every later query reads, and then decodes
 * the pixel rows once. Both decoders get top-down rows by saving the bitmap as a BMP in memory and
 * parsing it through ReadBmpRows. After that the accessors only report dimensions, bits per
 * component, color space and whether transparency was seen while decoding.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapImageSource : ImageSource {
    private BitmapImageSource() {
    }

    internal BitmapImageSource(Bitmap source) {
        bitmap = source;
        // Must run before ReadImageData, which picks its decoder from the pixelFormat field set
        // here.
        NormalizePixelFormat();
        ReadImageData();
    }

    private void NormalizePixelFormat() {
        // Only these three direct formats are kept as they are; any other format is redrawn at the
        // same size onto a bitmap from BitmapFactory.fpd, and the pixelFormat field is then taken
        // from whichever bitmap remains.
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != PixelFormat.Format32bppRgb) {
            Bitmap converted = BitmapFactory.fpd(bitmap.Width, bitmap.Height);
            var graph = Graphics.FromImage(converted);
            graph.DrawImage(bitmap, 0, 0);
            bitmap = converted;
        }

        pixelFormat = bitmap.PixelFormat;
    }

    private void ReadImageData() {
        if (IsIndexedFormat()) {
            ReadIndexedData();
        }
        else {
            ReadDirectColorData();
        }
    }

    internal static void ReadBmpRows(Bitmap image, out byte[] rows, out int stride) {
        var memoryStream = new System.IO.MemoryStream();
        image.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        var binaryReader = new System.IO.BinaryReader(memoryStream);
        // Walks the BMP headers in order: the 2-byte signature, the file size, 4 reserved bytes
        // and the pixel data offset, then 40 bytes of info header (size, width, height, planes,
        // bit count, compression, image size, two resolutions, two color counts), which are read
        // only to skip them.
        binaryReader.ReadBytes(2);
        int fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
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
        // Stride is the padded row length; for example, a 3-pixel-wide 24bpp image has 9 data
        // bytes per row padded to 12, so two rows give 24 bytes and a stride of 12.
        rows = new byte[fileSize - dataOffset];
        stride = rows.Length / image.Height;

        // BMP stores rows bottom-up, so the first row read from the stream lands in the last slot,
        // leaving rows in top-down order.
        for (int row = image.Height - 1; row >= 0; row--) {
            memoryStream.Read(rows, row * stride, stride);
        }

        memoryStream.Close();
        memoryStream = null;
    }

    private void ReadDirectColorData() {
        // Color samples are packed as RGB, three bytes per pixel; alpha gets one byte per pixel
        // only for alpha formats and stays empty otherwise.
        int colorSize = bitmap.Width * bitmap.Height * 3;
        colorData = new byte[colorSize];
        int alphaSize;

        if (HasAlphaChannel()) {
            alphaSize = bitmap.Width * bitmap.Height;
        }
        else {
            alphaSize = 0;
        }

        alphaData = new byte[alphaSize];
        palette = new Color[0];
        byte[] rows = new byte[0];
        int stride = 0;
        ReadBmpRows(bitmap, out rows, out stride);
        int height = bitmap.Height;
        int colorIndex;

        if (stride < 0) {
            colorIndex = colorData.Length - bitmap.Width * 3;
        }
        else {
            colorIndex = 0;
        }

        int alphaIndex;

        if (stride < 0) {
            alphaIndex = alphaData.Length - bitmap.Width;
        }
        else {
            alphaIndex = 0;
        }

        int source = 0;

        for (int row = 0; row < height; row++) {
            // Restarting each row at row * stride skips the BMP row padding at the end of the
            // previous row.
            if (stride >= 0)
                source = row * stride;

            for (int column = 0; column < bitmap.Width; column++) {
                // BMP pixels are stored in B, G, R order (followed by A for 32-bit formats), so
                // the bytes are written in reverse into the RGB slots.
                colorData[colorIndex + 2] = rows[source++];
                colorData[colorIndex + 1] = rows[source++];
                colorData[colorIndex] = rows[source++];
                colorIndex += 3;

                // The fourth byte of 32bppRgb carries no alpha and is skipped; for alpha formats
                // it is stored, and any value under 255 marks the image as transparent.
                if (bitmap.PixelFormat == PixelFormat.Format32bppRgb) {
                    source++;
                }
                else if (HasAlphaChannel()) {
                    byte alpha = rows[source++];

                    if (alpha < 255)
                        containsTransparency = true;

                    alphaData[alphaIndex++] = alpha;
                }
            }

            if (stride < 0)
                source -= bitmap.Width * 3 * 2;
        }
    }

    private void ReadIndexedData() {
        // Bytes of packed indices per row without padding; for example, 10 pixels at 4 bits gives
        // ceil(40 / 8) = 5, and at 1 bit gives ceil(1.25) = 2.
        int rowSize = (int)Math.Ceiling(((float)bitmap.Width * (float)GetBitsPerComponent() / 8f));
        int colorSize = rowSize * bitmap.Height;
        colorData = new byte[colorSize];
        int alphaSize;

        if (HasAlphaChannel()) {
            alphaSize = bitmap.Width * bitmap.Height;
        }
        else {
            alphaSize = 0;
        }

        alphaData = new byte[alphaSize];
        palette = bitmap.Palette.Entries;
        int colorIndex = 0;
        int source = 0;
        byte[] rows;
        int stride;
        ReadBmpRows(bitmap, out rows, out stride);
        int height = bitmap.Height;
        // Padding is the BMP stride minus that unpadded length; it is skipped after each row so
        // colorData stays unpadded.
        int padding = stride - rowSize;

        if (HasAlphaChannel()) {
            int alphaIndex = 0;
            // When the palette carries alpha, each packed byte is copied and also split into
            // indices by shifting right in steps of the bit depth while the shift stays positive,
            // then masking to the low bits (15 for 4 bits); the palette alpha of each index goes
            // into alphaData.
            int mask = (1 << GetBitsPerComponent()) - 1;

            for (int row = 0; row < height; row++) {
                for (int column = 0; column < rowSize; column++) {
                    colorData[colorIndex] = rows[source++];
                    int shift = 8 - GetBitsPerComponent();

                    while (shift > 0) {
                        int paletteIndex = colorData[colorIndex] >> shift & mask;
                        Color color = palette[paletteIndex];
                        alphaData[alphaIndex++] = color.A;

                        if (color.A < 255)
                            containsTransparency = true;

                        shift -= GetBitsPerComponent();
                    }

                    colorIndex++;
                }

                source += padding;
            }
        }
        else {
            for (int row = 0; row < height; row++) {
                for (int column = 0; column < rowSize; column++) {
                    colorData[colorIndex++] = rows[source++];
                }

                source += padding;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Image GetImage() => bitmap;

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetWidth() => bitmap.Width;

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetHeight() => bitmap.Height;

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetBitsPerComponent() {
        PixelFormat format = pixelFormat;

        // Throws for any format outside this list.
        return format switch {
            PixelFormat.Format1bppIndexed => 1,
            PixelFormat.Format4bppIndexed => 4,
            PixelFormat.Format8bppIndexed or PixelFormat.Format24bppRgb or PixelFormat.Format32bppArgb or PixelFormat.Format32bppPArgb or PixelFormat.Format32bppRgb => 8,
            PixelFormat.Format48bppRgb or PixelFormat.Format64bppArgb or PixelFormat.Format64bppPArgb => 16,
            _ => throw new Exception()
        };
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorSpace GetColorSpace() {
        if (IsIndexedFormat()) {
            // Indexed images report ColorSpace.qbq; all others report qbo.
            return ColorSpace.qbq();
        }

        return ColorSpace.qbo();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasTransparentPixels() => containsTransparency;

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ShouldInlineImage() {
        // Only images under 4096 raw bytes without transparency qualify; for example, 32x32 at 24
        // bpp is 3072 bytes and qualifies when opaque, while 32x32 at 32 bpp is exactly 4096 and
        // does not.
        if (GetRawDataSize() < 4096) {
            return !containsTransparency;
        }

        return default;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAlphaChannel() {
        if (Image.IsAlphaPixelFormat(pixelFormat))
            return true;

        if (!IsIndexedFormat())
            return false;

        // Indexed images count as having alpha when the lowest bit of the palette flags is set;
        // other non-alpha formats never do.
        return (bitmap.Palette.Flags & 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexedFormat() => (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    /// <summary>
    /// Raw size in bytes comes from the bit size of the pixel format; for example, 10x10 at 24 bits
    /// gives 300.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRawDataSize() => bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
}
