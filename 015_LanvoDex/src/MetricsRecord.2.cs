/*
 * Holds four 32-bit integers stored in the order YStart, YEnd, XEnd, XStart rather than
 * declaration order. Write mirrors Read exactly, so a record occupies 16 bytes and round-trips
 * unchanged.
 */
using System.IO;
class MetricsRecord : RecordBase
{
    private int xStart;
    private int yStart;
    private int xEnd;
    private int yEnd;
    internal int XStart() { return xStart; }
    internal void XStart(int A_0) { xStart = A_0; }
    internal int YStart() { return yStart; }
    internal void YStart(int A_0) { yStart = A_0; }
    internal int XEnd() { return xEnd; }
    internal void XEnd(int A_0) { xEnd = A_0; }
    internal int YEnd() { return yEnd; }
    internal void YEnd(int A_0) { yEnd = A_0; }
    protected override void Read(BinaryReader A_0)
    {
        // The stream order starts with the Y values and ends with XStart, so keep Read and Write
        // in this same sequence.
        YStart(A_0.ReadInt32());
        YEnd(A_0.ReadInt32());
        XEnd(A_0.ReadInt32());
        XStart(A_0.ReadInt32());
    }
    protected override void Write(BinaryWriter A_0)
    {
        A_0.Write(YStart());
        A_0.Write(YEnd());
        A_0.Write(XEnd());
        A_0.Write(XStart());
    }
}
