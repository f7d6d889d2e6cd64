/*
 * Reads and writes four 32-bit edge values in the order Top, Bottom, Right, Left, which is not the
 * order they are declared in.
 */
using System.IO;

internal class BoundsRecord : RecordBase
{
    internal int Left { get; set; }

    internal int Top { get; set; }

    internal int Right { get; set; }

    internal int Bottom { get; set; }

    protected override void ReadContent (System.IO.BinaryReader reader)
    {
        Top =
            reader.ReadInt32 ();
        Bottom =
            reader.ReadInt32 ();
        Right =
            reader.ReadInt32 ();
        Left =
            reader.ReadInt32 ();
    }

    protected override void WriteContent (System.IO.BinaryWriter writer)
    {
        // The write order mirrors ReadContent, so a written record reads back unchanged.
        writer.Write (Top);
        writer.Write (Bottom);
        writer.Write (Right);
        writer.Write (Left);
    }
}
