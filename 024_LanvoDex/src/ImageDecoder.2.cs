internal partial class ImageDecoder
{
    /// <summary>
    /// Picks a decoding path by looking up GetFilterName in KeywordTables.FilterTable, and falls
    /// back to the one-argument DecodeImage overload when no branch yields an image.
    /// PrepareTransparency runs only on that shared exit when HasMask is true, so each early return
    /// in the switch skips it. The reserved parameter is not read here.
    /// </summary>
    private System.Drawing.Image DecodeImage(System.IO.Stream stream, bool reserved)
    {
        System.Drawing.Image result;
        result = null;
        string filterName = GetFilterName();
        if (filterName != null) {
            // The table is built on first use and kept on KeywordTables for later calls. It uses
            // the default case-sensitive string comparer, so only these exact lowercase names
            // select a branch.
            if (KeywordTables.FilterTable == null) {
                KeywordTables.FilterTable = new System.Collections.Generic.Dictionary<string, int>(6)
                {
                    {
                        "extgstate",
                        0},
                    {
                        "colorspace",
                        1},
                    {
                        "pattern",
                        2},
                    {
                        "shading",
                        3},
                    {
                        "xobject",
                        4},
                    {
                        "font",
                        5}};
            }
            int num = 0;
            if (KeywordTables.FilterTable.TryGetValue(filterName, out num)) {
                switch (num) {
                case 0:
                    // This branch applies only when the stream holds exactly one byte per pixel.
                    // For example, a 4 by 3 image needs 12 bytes. Each byte is multiplied by
                    // asfe[0], asfe[1] and asfe[2] to give red, green and blue, with alpha fixed
                    // at 255.
                    if (stream.Length == ((int) GetWidth()) * ((int) GetHeight())) {
                        byte[] samples;
                        samples = new byte[stream.Length];
                        stream.Read(samples, 0, samples.Length);
                        PixelCanvas canvas;
                        canvas = new PixelCanvas(((int) GetWidth()), ((int) GetHeight()));
                        int index = 0;
                        // Rows are the outer loop and columns the inner one, so samples are
                        // consumed in row-major order and index advances once per pixel.
                        for (int y = 0; y < GetHeight(); y++) {
                            for (int x = 0; x < GetWidth(); x++) {
                                canvas.SetPixel(x, y, (byte)(asfe[0] * samples[index]), (byte)(asfe[1] * samples[index]), (byte)(asfe[2] * samples[index]), 255);
                                index++;
                            }
                        }
                        // The canvas is encoded to a stream and reloaded as an Image before the
                        // canvas is disposed.
                        result = System.Drawing.Image.FromStream(canvas.GetStream());
                        canvas.Dispose();
                        return result;
                    }
                    break;
                case 1:
                case 2:
                    // Three attempts run in order: indexed data with a palette in asew, then an
                    // exact one-byte-per-pixel length, then one bit per component with a palette.
                    // Each passes the whole stream to CreateIndexedImage.
                    if (IsIndexed() && asew != null) {
                        byte[] dataMask;
                        dataMask = new byte[stream.Length];
                        // Rewinding makes the copy start at the first byte, wherever the caller
                        // left the position.
                        stream.Position = 0L;
                        stream.Read(dataMask, 0, dataMask.Length);
                        return CreateIndexedImage(((int) GetWidth()), ((int) GetHeight()), GetBitsPerComponent(), dataMask, asew, asey);
                    }
                    if (GetWidth() * GetHeight() == stream.Length) {
                        byte[] rawData;
                        rawData = new byte[stream.Length];
                        stream.Position = 0L;
                        stream.Read(rawData, 0, rawData.Length);
                        return CreateIndexedImage(((int) GetWidth()), ((int) GetHeight()), GetBitsPerComponent(), rawData, asew, asey);
                    }
                    if (asew != null && GetBitsPerComponent() == 1) {
                        byte[] data;
                        data = new byte[stream.Length];
                        stream.Position = 0L;
                        stream.Read(data, 0, data.Length);
                        return CreateIndexedImage(((int) GetWidth()), ((int) GetHeight()), GetBitsPerComponent(), data, asew, asey);
                    }
                    // When none of the raw layouts match, GDI+ parses the bytes as an encoded
                    // image file. The true argument enables its embedded colour management.
                    result = System.Drawing.Image.FromStream(stream, true);
                    break;
                case 3:
                    // A PNG is built around the raw bytes only when their length is a whole
                    // multiple of asex. For example, 600 bytes with asex of 6 passes, while 601
                    // falls back to the plain FromStream call.
                    if ((IsIndexed() || ccittDecoded) && stream.Length % asex == 0) {
                        byte[] compressedData;
                        compressedData = new byte[stream.Length];
                        stream.Position = 0L;
                        stream.Read(compressedData, 0, compressedData.Length);
                        System.IO.MemoryStream pngStream;
                        pngStream = new System.IO.MemoryStream();
                        LanvoDex.General.Render.Decode.PngWriter pngWriter;
                        pngWriter = new LanvoDex.General.Render.Decode.PngWriter(pngStream);
                        // Chunks are written as header, optional ICC profile, optional palette,
                        // data and end. PNG requires the header first and the palette before the
                        // image data.
                        pngWriter.WriteHeader(((int) GetWidth()), ((int) GetHeight()), GetBitsPerComponent(), asey);
                        if (asev != null) {
                            pngWriter.WriteIccProfile(asev);
                        }
                        if (asew != null) {
                            pngWriter.WritePalette(asew);
                        }
                        pngWriter.WriteCompressData(compressedData, asex);
                        pngWriter.WriteEnd();
                        // The stream is rewound so FromStream starts reading at the PNG signature
                        // rather than at the end just written.
                        pngStream.Position = 0L;
                        result = System.Drawing.Image.FromStream(pngStream);
                    } else {
                        result = System.Drawing.Image.FromStream(stream, true);
                    }
                    // When GetMask returns a PdfStream, a second ImageDecoder decodes that mask
                    // and TransformHelper.ApplyMask combines it with the result. A single Pattern
                    // colour space is decoded as grey, and anything else as a bitmap. The combined
                    // image is returned directly.
                    if (GetMask() is PdfStream) {
                        ImageDecoder work = new ImageDecoder(asel, GetMask());
                        byte[] workSmask = TransformHelper.GetBytes(((PdfStream)GetMask()).GetValue("Mask"));
                        string[] colorspace = work.GetColorSpaceNames();
                        if ((colorspace.Length == 1) && (colorspace[0].IndexOf("Pattern") >= 0)) {
                            return TransformHelper.ApplyMask(result as System.Drawing.Bitmap, work.DecodeGrayImage(work.GetDecodedStream(), true), workSmask);
                        }
                        return TransformHelper.ApplyMask(result as System.Drawing.Bitmap, work.DecodeBitmap(work.GetDecodedStream(), true), workSmask);
                    }
                    break;
                case 4:
                case 5:
                    // The uncompressed decoder is used only when the byte count equals width times
                    // height. Any other length falls through to the generic decoder below.
                    if (stream.Length == GetWidth() * GetHeight()) {
                        return this.DecodeUncompressed(stream);
                    }
                    break;
                }
            }
        }
        if (result == null) {
            result = DecodeImage(stream);
        }
        if (HasMask()) {
            this.PrepareTransparency(result);
        }
        return result;
    }
    /// <summary>
    /// Edits the bitmap in place according to its pixel format. Indexed formats get palette entries
    /// rewritten, 32bpp ARGB gets per-pixel colour and alpha rewritten, and 24bpp RGB has white
    /// made transparent. Other formats and non-Bitmap images are left untouched.
    /// </summary>
    private void PrepareTransparency(System.Drawing.Image image)
    {
        System.Drawing.Bitmap currentImage;
        currentImage = image as System.Drawing.Bitmap;
        if (currentImage == null) {
            return;
        }
        System.Drawing.Imaging.ColorPalette plt;
        if (((currentImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed) 
                    || ((currentImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format4bppIndexed) 
                    || (currentImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)))) {
            // The Palette property returns a copy, so edits to plt take effect only once it is
            // assigned back further down.
            plt = currentImage.Palette;
            if (plt.Entries.Length > 1) {
                if (plt.Entries[0].R == 0) {
                    plt.Entries[0] = this.GetColor(1.0d);
                    plt.Entries[1] = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                    if (plt.Entries[1].R == 0) {
                        plt.Entries[1] = this.GetColor(1.0d);
                        plt.Entries[1] = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                    } else {
                        if (HasMask() && (GetSubtype() == "Mask") && !inverted) {
                            if ((plt.Entries[0].R == 0) && !asep.ContainsKey2("Mask")) {
                                plt.Entries[0] = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                            } else {
                                plt.Entries[1] = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                            }
                        }
                    }
                }
                currentImage.Palette = plt;
            }
        } else {
            if ((currentImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)) {
                // The locked region is clamped to both the declared size and the bitmap's real
                // size so LockBits stays in bounds. A zero or negative size returns before
                // locking.
                int width = System.Math.Min((int)GetWidth(), currentImage.Width);
                int height = System.Math.Min((int)GetHeight(), currentImage.Height);
                if (width <= 0 || height <= 0) {
                    return;
                }
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
                System.Drawing.Imaging.BitmapData bitmapData = currentImage.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // Stride can include row padding, so the buffer is sized from stride times height
                // and every offset is computed from stride.
                byte[] pixels = new byte[bitmapData.Stride * height];
                System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
                System.Drawing.Color background = this.GetColor(1.0d);
                for (int row = 0; row < height; row++) {
                    for (int column = 0; column < width; column++) {
                        // Format32bppArgb stores each pixel as blue, green, red, alpha. With a
                        // stride of 40, row 2, column 3 gives offset 2*40+12 = 92. A pixel whose
                        // blue byte is 0 becomes the opaque colour from GetColor(1.0), and every
                        // other pixel gets alpha 0.
                        int offset = row * bitmapData.Stride + 4 * column;
                        if (pixels[offset] == 0) {
                            pixels[offset] = background.B;
                            pixels[offset + 1] = background.G;
                            pixels[offset + 2] = background.R;
                            pixels[offset + 3] = 255;
                        } else {
                            pixels[offset + 3] = 0;
                        }
                    }
                }
                // The pixels must be copied back before UnlockBits, or the changes made in the
                // managed buffer are lost.
                System.Runtime.InteropServices.Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
                currentImage.UnlockBits(bitmapData);
            } else {
                if ((currentImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                    // In 24bpp RGB, pure white pixels are made transparent; other colours are
                    // unchanged.
                    currentImage.MakeTransparent(System.Drawing.Color.White);
                }
            }
        }
    }
}
