/*
 * Holds an integer X/Y pair and serializes it as two Int32 values, X then Y. The reader
 * constructor expects that same order.
 */
using System.IO;

internal class IntPoint
{
    internal int X;
    internal int Y;

    internal IntPoint(int x, int y)
    {
        X = x;
        Y = y;
    }

    internal IntPoint(BinaryReader reader)
    {
        X = reader.ReadInt32();
        Y = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(X);
        writer.Write(Y);
    }
}
