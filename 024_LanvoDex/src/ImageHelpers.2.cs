/*
 * Static helpers that buffer a whole stream in memory without moving its position, and convert one
 * CMYK pixel to RGB bytes.
 */
using System;

internal class ImageHelpers
{
    /// <summary>Copies the content of a <see cref="System.IO.Stream"/> to a <see cref="System.IO.MemoryStream"/></summary>
    /// <param name="baseStream">The base stream.</param>
    /// <returns>The filled <see cref="System.IO.MemoryStream"/></returns>
    public static System.IO.MemoryStream CopyToMemoryStream(System.IO.Stream baseStream)
    {
        long position;
        System.IO.MemoryStream memStream;
        byte[] buffer;

        if (baseStream == null)
            throw new ArgumentNullException("baseStream");

        // The position is restored at the end, so the copy starts at offset zero yet leaves the
        // stream where the caller had it.
        position = baseStream.Position;
        baseStream.Seek(0, System.IO.SeekOrigin.Begin);
        memStream = new System.IO.MemoryStream((int)baseStream.Length);
        buffer = new Byte[2048];
        int count;
        // The loop ends after the first read that returns fewer than 2048 bytes.
        do
        {
            count = baseStream.Read(buffer, 0, 2048);
            memStream.Write(buffer, 0, count);
        }
        while (count >= 2048);

        baseStream.Seek(position, System.IO.SeekOrigin.Begin);
        return memStream;
    }

    public static void ConvertCmykToRgb(byte cyan, byte magenta, byte yellow, byte black, out byte red, out byte green, out byte blue)
    {
        float myRed, myGreen, myBlue;

        float fCyan, fMagenta, fYellow, fBlack;

        fCyan = (float)cyan / (float)byte.MaxValue;
        fMagenta = (float)magenta / (float)byte.MaxValue;
        fYellow = (float)yellow / (float)byte.MaxValue;
        fBlack = (float)black / (float)byte.MaxValue;


        // Black adds to each ink, so black 255 drives every channel to 1 and thus to 0.
        myRed = fCyan * (1 - fBlack) + fBlack;
        myGreen = fMagenta * (1 - fBlack) + fBlack;
        myBlue = fYellow * (1 - fBlack) + fBlack;

        // Adding 0.5 rounds before the byte cast truncates: all inks at 0 give 255.5, which casts
        // to 255.
        myRed = (1 - myRed) * byte.MaxValue + 0.5f;
        myGreen = (1 - myGreen) * byte.MaxValue + 0.5f;
        myBlue = (1 - myBlue) * byte.MaxValue + 0.5f;

        red = (byte)(myRed * 1);
        green = (byte)(myGreen * 1);
        blue = (byte)(myBlue * 1);
    }
}
