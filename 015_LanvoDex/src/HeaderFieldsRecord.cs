/*
 * Reads and writes nine 16-bit values, of which only six are kept. On read the third, fifth and
 * sixth values are discarded, and on write they are replaced by the constants 1, 15 and 0, so
 * those three positions do not round-trip.
 */
using System.IO;
class HeaderFieldsRecord : RecordBase
{
    private ushort code;
    private ushort width;
    private ushort height;
    private short left;
    private short top;
    private short depth;
    internal ushort Code() { return code; }
    internal void Code(ushort A_0) { code = A_0; }
    internal ushort Width() { return width; }
    /// <summary>
    /// Width has no setter, so it changes only through Read.
    /// </summary>
    internal ushort Height() { return height; }
    internal void Height(ushort A_0) { height = A_0; }
    internal short Left() { return left; }
    internal void Left(short A_0) { left = A_0; }
    internal short Top() { return top; }
    internal void Top(short A_0) { top = A_0; }
    internal short Depth() { return depth; }
    internal void Depth(short A_0) { depth = A_0; }
    protected override void Read(BinaryReader A_0)
    {
        Code(A_0.ReadUInt16());
        width = A_0.ReadUInt16();
        // This value is dropped, and Write emits 1 in its place.
        A_0.ReadUInt16();
        Height(A_0.ReadUInt16());
        A_0.ReadUInt16();
        A_0.ReadUInt16();
        Left(A_0.ReadInt16());
        Top(A_0.ReadInt16());
        Depth(A_0.ReadInt16());
    }
    protected override void Write(BinaryWriter A_0)
    {
        A_0.Write(Code());
        A_0.Write(Width());
        // The cast to short still writes two bytes, matching the ReadUInt16 in Read.
        A_0.Write((short)1);
        A_0.Write(Height());
        A_0.Write((ushort)15);
        A_0.Write((ushort)0);
        A_0.Write(Left());
        A_0.Write(Top());
        A_0.Write(Depth());
    }
}
