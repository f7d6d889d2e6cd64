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
        long position = stream.Position;
        stream.Seek(0L, SeekOrigin.Begin);
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        byte[] array = new byte[2048];
        int read;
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
        float num = cyan / 255f;
        float num2 = magenta / 255f;
        float num3 = yellow / 255f;
        float num4 = black / 255f;
        float num5 = num * (1f - num4) + num4;
        float num6 = num2 * (1f - num4) + num4;
        float num7 = num3 * (1f - num4) + num4;
        num5 = (1f - num5) * 255f + 0.5f;
        num6 = (1f - num6) * 255f + 0.5f;
        num7 = (1f - num7) * 255f + 0.5f;
        red = (byte)num5;
        green = (byte)num6;
        blue = (byte)num7;
    }
}
