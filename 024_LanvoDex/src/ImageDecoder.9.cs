internal partial class ImageDecoder {
    internal double GetBytesPerPixel(System.Drawing.Imaging.PixelFormat format) {
        double bytesPerPixel = default;
        switch (format) {
        default:
            bytesPerPixel = 4;
            break;
        case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
            bytesPerPixel = 0.125;
            break;
        case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
            bytesPerPixel = 0.5;
            break;
        case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
            bytesPerPixel = 1;
            break;
        case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
        case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
        case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
        case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
            bytesPerPixel = 2;
            break;
        case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
            bytesPerPixel = 3;
            break;
        case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
        case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
        case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
        case System.Drawing.Imaging.PixelFormat.Canonical:
            bytesPerPixel = 4;
            break;
        case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
            bytesPerPixel = 6;
            break;
        case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
        case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
            bytesPerPixel = 8;
            break;
        }
        return bytesPerPixel;
    }
    /// <summary>
    /// Sizes the image against a budget of 50 MiB of pixels: maxSide is the side of a square that
    /// fits the budget at this depth, and the smaller of the two axis ratios is returned. For
    /// example, 4 bytes per pixel gives maxSide ≈ 3620, so a 7240×3620 image gets 0.5; a small
    /// image gets a factor above 1.
    /// </summary>
    internal double GetScaleFactor(System.Drawing.Image image, double bytesPerPixel) {
        double maxSide = System.Math.Sqrt(1024 * 1024 * 50.0 / bytesPerPixel);
        return System.Math.Min(maxSide / image.Width, maxSide / image.Height);
    }
    /// <summary>
    /// The passed dictionary is replaced by the inner object of its "Filter" reference, and that
    /// object's stream is what gets read; if kiu does not return an IndirectReference, the member
    /// access throws NullReferenceException.
    /// </summary>
    private System.IO.MemoryStream ExtractStreamData(PdfDictionary dictionary) {
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        dictionary = (dictionary.kiu("Filter") as IndirectReference).GetInnerObject() as PdfDictionary;
        System.IO.Stream data = (dictionary as PdfStream).Stream;
        var filter = string.Empty;
        if (dictionary.ContainsKey2("Filter")) {
            filter = (dictionary.kiu("Filter") as PdfName).aeee().ToString();
        }
        // With no filter the raw stream is returned only if it is a MemoryStream, otherwise null;
        // any filter other than FlateDecode returns the empty stream created above.
        if (filter == string.Empty) {
            result = data as System.IO.MemoryStream;
        }
        else {
            if (filter == "FlateDecode") {
                // Decoding starts from the beginning regardless of where earlier reads left the
                // stream.
                data.Position = 0;
                FlateFilter2 flate = new FlateFilter2();
                result = flate.aeek(data) as System.IO.MemoryStream;
            }
        }
        return result;
    }
}
/// <summary>
/// Copies packed 4-bit indexed pixel rows from a stream into a Format4bppIndexed bitmap; the
/// bitmap's palette is not set here.
/// </summary>
internal class Indexed4BitReader {
    private System.IO.Stream _stream;
    private int _width;
    private int _height;
    public Indexed4BitReader(System.IO.Stream stream, int width, int height) {
        _width = width;
        _stream = stream;
        _height = height;
    }
    private System.Drawing.Color GetPixelColor(byte[] data, int x, int y) {
        System.Drawing.Color color = System.Drawing.Color.Empty;
        int red, green, blue;
        // Treats data as packed 12-bit RGB, three nibbles per pixel, so pixel i starts at byte
        // i*1.5: with width 4, (1,0) is odd, starts at byte 1, takes red from its low nibble and
        // green and blue from byte 2.
        int index = y * _width + x;
        if (index % 2 == 0) {
            index = (int)(index * 1.5);
            // Each nibble n maps to n*16+15, so 0 gives 15 and 15 gives 255.
            red = ((data[index] >> 4) & 0xf) * 16 + 15;
            green = (data[index] & 0xf) * 16 + 15;
            blue = ((data[index + 1] >> 4) & 0xf) * 16 + 15;
        }
        else {
            index = (int)(index * 1.5);
            red = ((data[index] & 0xf) * 16) + 15;
            green = ((data[index + 1] >> 4) & 0xf) * 16 + 15;
            blue = ((data[index + 1] & 0xf) * 16) + 15;
        }

        color = System.Drawing.Color.FromArgb(red, green, blue);
        return color;
    }
    public System.Drawing.Image ReadImage() {
        // The buffer is sized to the whole stream length, and reading begins at the stream's
        // current position.
        byte[] data = new byte[_stream.Length];
        _stream.Read(data, 0, data.Length);
        var bitmap = new System.Drawing.Bitmap(_width, _height, System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
        var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, _width, _height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        // Two pixels share a byte, so an odd width rounds up: width 5 needs 3 bytes.
        int rowLength = (_width + 1) / 2;
        int offset = 0;
        var scan0 = bitmapData.Scan0;
        long address = scan0.ToInt64();
        // Source rows are tightly packed while bitmap rows lie Stride bytes apart, so each row is
        // copied separately.
        for (int row = 0; row < _height; row++) {
            System.Runtime.InteropServices.Marshal.Copy(data, offset, new System.IntPtr(address), rowLength);
            offset += rowLength;
            address += bitmapData.Stride;
        }
        bitmap.UnlockBits(bitmapData);
        return bitmap;
    }
}
