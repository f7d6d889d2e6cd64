/*
 * Static helpers for image data: copy a whole seekable stream into a new MemoryStream, and convert
 * one CMYK sample to RGB bytes.
 */
using System;
using System.IO;

internal class ImageHelpers
{
    public static MemoryStream CopyToMemoryStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        // The caller's position is saved here and restored after the copy.
        long position = stream.Position;
        stream.Seek(0L, SeekOrigin.Begin);
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        byte[] array = new byte[2048];
        int read;
        // The loop ends on the first read that returns fewer than 2048 bytes.
        do
        {
            read = stream.Read(array, 0, 2048);
            memoryStream.Write(array, 0, read);
        }
        while (read >= 2048);
        stream.Seek(position, SeekOrigin.Begin);
        return memoryStream;
    }

    public static void CmykToRgb(byte cyan, byte magenta, byte yellow, byte black, out byte red, out byte green, out byte blue)
    {
        float cyanLevel = cyan / 255f;
        float magentaLevel = magenta / 255f;
        float yellowLevel = yellow / 255f;
        float blackLevel = black / 255f;
        // Each ink is combined with black as ink*(1-k)+k; for example cyan 255 with black 0 gives
        // level 1, so red becomes 0.
        float redLevel = cyanLevel * (1f - blackLevel) + blackLevel;
        float greenLevel = magentaLevel * (1f - blackLevel) + blackLevel;
        float blueLevel = yellowLevel * (1f - blackLevel) + blackLevel;
        // Inverting and adding 0.5 makes the byte cast round to nearest; magenta 0 with black 0
        // gives 255.5, so green is 255.
        redLevel = (1f - redLevel) * 255f + 0.5f;
        greenLevel = (1f - greenLevel) * 255f + 0.5f;
        blueLevel = (1f - blueLevel) * 255f + 0.5f;
        red = (byte)redLevel;
        green = (byte)greenLevel;
        blue = (byte)blueLevel;
    }
}
