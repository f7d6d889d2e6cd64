internal partial class BitmapPixelExtractor : ImageSource {
    /// <summary>
    /// Does no format conversion and fills no pixel buffers.
    /// </summary>
    private BitmapPixelExtractor() { }
    
    internal BitmapPixelExtractor(System.Drawing.Bitmap bitmap) {
        ori = bitmap;
        // Normalization must run first: it may replace the bitmap and it records the pixel format
        // that extraction and every format query read.
        NormalizePixelFormat(); ExtractPixels();
    }

    /// <summary>
    /// Any format other than 32bpp ARGB, 24bpp RGB or 32bpp RGB is redrawn onto a new bitmap of the
    /// same size. The format is cached only afterwards, so it describes the bitmap actually kept.
    /// </summary>
    private void NormalizePixelFormat() {
        if (ori.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb
            && ori.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb
            && ori.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb) {
            System.Drawing.Bitmap converted = BitmapFactory.ftu(ori.Width, ori.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(converted)) {
                graphics.DrawImage(ori, 0, 0);
                // Only the Graphics object is disposed by the using block; the new bitmap stays
                // referenced as the source.
                ori = converted;
            }
        }

        orj = ori.PixelFormat;
    }

    private void ExtractPixels() {
        if (!IsIndexedFormat()) {
            ExtractRgbData();
        } else {
            ExtractIndexedData();
        }
    }
    
    /// <summary>
    /// Saves the bitmap as an in-memory BMP and reads its header. It skips the 2-byte signature,
    /// reads the file size, skips 4 reserved bytes and reads the pixel data offset. The next eleven
    /// reads step over the 40-byte info header, although the position is then set to the data
    /// offset directly.
    /// </summary>
    internal static void ExtractBmpRows(System.Drawing.Bitmap bitmap, out byte[] data, out int stride) {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
        stream.Position = 0;

        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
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
        // The stride is the pixel bytes divided by the height, which assumes the pixel data runs
        // to the end of the file. Example: 10 pixels wide at 24bpp needs 30 bytes, padded to 32
        // per row; with 5 rows that is 160 bytes, so the stride is 32.
        stride = data.Length / bitmap.Height;

        // BMP rows are stored bottom-up, so the first stored row fills the last slot. With a
        // height of 3 it lands at row 2, leaving the top row first in the data.
        for (int row = bitmap.Height - 1; row >= 0; row--) {
            stream.Read(data, row * stride, stride);
        }

        stream.Close();
    }

    /// <summary>
    /// Builds one RGB triple per pixel in hlg, plus one alpha byte per pixel in hlh when the format
    /// has alpha. The palette is left empty.
    /// </summary>
    private void ExtractRgbData() {
        byte[] source;
        int stride;
        byte alpha;

        hlg = new byte[ori.Width * ori.Height * 3];
        hlh = new byte[HasTransparentPixels() ? ori.Width * ori.Height : 0];
        hli = new System.Drawing.Color[0];

        ExtractBmpRows(ori, out source, out stride);

        // A negative stride would start writing at the last output row instead of the first.
        int target = stride < 0 ? hlg.Length - ori.Width * 3 : 0;
        int alphaTarget = stride < 0 ? hlh.Length - ori.Width : 0;
        int position = 0;

        for (int row = 0; row < ori.Height; row++) 
        {
            for (int column = 0; column < ori.Width; column++) 
            {
                // BMP stores each pixel as blue, green, red, so the bytes are written back in
                // reverse to give R, G, B.
                hlg[target + 2] = source[position++];
                hlg[target + 1] = source[position++];
                hlg[target] = source[position++];
                target += 3;

                if (ori.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb) {
                    // The fourth byte of a 32bpp RGB pixel is unused and is skipped.
                    position++;
                } else if (HasTransparentPixels()) {
                    alpha = source[position++];
                    // Only alpha below 255 sets the flag, so a fully opaque ARGB image still
                    // reports no alpha channel.
                    if (alpha < 255) {
                        ork = true;
                    }

                    hlh[alphaTarget++] = alpha;
                }
            }

            if (stride < 0) {
                position -= ori.Width * 3 * 2;
            }
        }
    }

    /// <summary>
    /// Copies the packed palette indices row by row and drops the BMP row padding. Example: 1bpp
    /// and 10 pixels wide gives a row length of ceil(10/8) = 2 bytes; the BMP stride is 4, so 2
    /// padding bytes are skipped per row.
    /// </summary>
    private void ExtractIndexedData() {
        int bitsPerComponent = __n4e07408562bedb8b60ce05c1();
        int rowLength = (int)System.Math.Ceiling((float)ori.Width * (float)bitsPerComponent / 8f);
        hlg = new byte[rowLength * ori.Height];
        hlh = new byte[HasTransparentPixels() ? ori.Width * ori.Height : 0];
        hli = ori.Palette.Entries;

        int target = 0;
        int position = 0;
        byte[] source;
        int stride;
        ExtractBmpRows(ori, out source, out stride);
        int padding = stride - rowLength;

        if (HasTransparentPixels()) {
            int alphaTarget = 0;
            // Indices are taken from each byte's higher bits while the shift stays above zero,
            // masked to the index width. Each index's palette alpha is recorded. Example: at 4bpp
            // the mask is 15 and the first shift is 4, reading the high nibble.
            int mask = (1 << bitsPerComponent) - 1;

            for (int row = 0; row < ori.Height; row++) 
            {
                for (int column = 0; column < rowLength; column++) 
                {
                    hlg[target] = source[position++];

                    for (int shift = 8 - bitsPerComponent; shift > 0; shift -= bitsPerComponent) {
                        int index = hlg[target] >> shift & mask;
                        System.Drawing.Color color = hli[index];
                        hlh[alphaTarget++] = color.A;

                        if (color.A < 255) {
                            ork = true;
                        }
                    }

                    target++;
                }

                position += padding;
            }
        } else {
            for (int row = 0; row < ori.Height; row++) 
            {
                for (int column = 0; column < rowLength; column++) 
                {
                    hlg[target++] = source[position++];
                }

                position += padding;
            }
        }
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image GetSourceImage() {
        return ori;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override int __nef2d127de37b942baad06145() {
        return ori.Width;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetHeight() {
        return ori.Height;
    }
    
    /// <summary>
    /// Returns bits per component, not per pixel: 24bpp RGB gives 8 because it has three 8-bit
    /// components. Formats not listed throw.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n4e07408562bedb8b60ce05c1() {
        switch (orj) {
        case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
            return 1;
        case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
            return 4;
        case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
        case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
        case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
        case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
        case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
            return 8;
        case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
        case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
        case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
            return 16;
        default:
            throw new System.Exception(global::LanvoDex.Actions.PdfNamedAction.b(string.Empty, 5));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ImageFilterKind GetColorModel() {
        if (!IsIndexedFormat()) {
            return ImageFilterKind.rpl();
        } else {
            return ImageFilterKind.rpn();
        }
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasAlphaChannel() {
        return ork;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ShouldUseRawData() {
        if (GetRawDataSize() < 4096 && !ork) {
            return true;
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTransparentPixels() {
        if (System.Drawing.Image.IsAlphaPixelFormat(orj)) {
            return true;
        }

        if (!IsIndexedFormat()) {
            return false;
        }

        return (ori.Palette.Flags & 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexedFormat() {
        return ((orj & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRawDataSize() {
        return ((ori.Width * ori.Height * System.Drawing.Image.GetPixelFormatSize(orj)) / 8);
    }
}
