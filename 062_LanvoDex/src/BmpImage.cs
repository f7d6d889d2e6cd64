/*
 * Builds an uncompressed 32-bit bitmap in memory. The constructor sizes one byte array for a
 * 54-byte header plus four bytes per pixel and writes the header into it once. SetPixel then fills
 * pixel bytes, and Pixels hands out that same array, so the returned bytes form a whole file
 * image.
 */
using System.IO;

internal class BmpImage : IRasterImage {
    private int width;
    private int height;
    private byte[] data;
    private int fileSize;
    public BmpImage(int imageWidth, int imageHeight) {
        width = imageWidth;
        height = imageHeight;
        // For a 10 by 20 image this is 10*20*4+54 = 854 bytes.
        fileSize = Height() * Width() * 4 + 54;
        data = new byte[fileSize];
        WriteHeader();
    }
    /// <summary>
    /// Each pixel is stored after the 54-byte header as blue, green, red, then alpha forced to 255.
    /// </summary>
    public void SetPixel(int x, int y, byte blue, byte green, byte red) {
        int index = (y * height + x) * 4 + 54;
        data[index] = blue;
        data[index + 1] = green;
        data[index + 2] = red;
        data[index + 3] = 255;
    }
    public int Width() {
        return width;
    }
    int IRasterImage.Width() {
        return this.Width();
    }
    public int Height() {
        return height;
    }
    int IRasterImage.Height() {
        return this.Height();
    }
    public byte[] Pixels() {
        return data;
    }
    byte[] IRasterImage.Pixels() {
        return this.Pixels();
    }
    private void WriteHeader() {
        // The stream wraps the existing array, so the writes land directly in data ahead of the
        // pixels.
        MemoryStream stream = new MemoryStream(data);
        using (BinaryWriter writer = new BinaryWriter(stream)) {
            short shortValue = 0;
            int intValue = 0;
            writer.Write((byte)66);
            writer.Write((byte)77);
            intValue = fileSize;
            writer.Write(intValue);
            intValue = 0;
            writer.Write(intValue);
            intValue = 54;
            writer.Write(intValue);
            intValue = 40;
            writer.Write(intValue);
            intValue = Height();
            writer.Write(intValue);
            intValue = Width();
            writer.Write(-intValue);
            shortValue = 1;
            writer.Write(shortValue);
            shortValue = 32;
            writer.Write(shortValue);
            intValue = 0;
            writer.Write(intValue);
            intValue = 0;
            writer.Write(intValue);
            writer.Write(intValue);
            writer.Write(intValue);
            writer.Write(intValue);
            writer.Write(intValue);
        }
    }
}
