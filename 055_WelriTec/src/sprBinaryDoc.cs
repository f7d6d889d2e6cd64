using System;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields;

/// <summary>
/// Converts between packed 16-bit path-segment codes and PathSegment2 values, and builds a default
/// segment list for a shape from its vertices.
/// </summary>
internal class ShapePathHelper
{
    /// <summary>
    /// Top-three-bit values 5 and 6 mark a segment whose full type is stored in the high byte and
    /// whose count is only the low byte.
    /// </summary>
    private const int EscapeSegmentType = 5;
    private const int ClientEscapeSegmentType = 6;
    /// <summary>
    /// The private constructor means the class is used only through its static helpers.
    /// </summary>
    private ShapePathHelper()
    {
    }
    /// <summary>
    /// Fills attribute 326 with segments when the shape has vertices (attribute 325) but no
    /// segments yet. Attribute 324 is read as the path kind and removed, even when the method then
    /// returns early.
    /// </summary>
    internal static void ApplyPathAttributes(AttributeSet A_0)
    {
        // This is the path kind used when attribute 324 is absent.
        EscherShapePath escherShapePath = EscherShapePath.LinesClosed;
        object shpPath = A_0.GetAttr(324);
        if (shpPath != null)
        {
            escherShapePath = (EscherShapePath)shpPath;
            A_0.Remove(324);
        }
        AdjustmentItem[] vertices = (AdjustmentItem[])A_0.GetAttr(325);
        // With no vertices there is nothing to describe, so no segments are added.
        if (vertices == null || vertices.Length == 0)
            return;
        PathSegment2[] segments = (PathSegment2[])A_0.GetAttr(326);
        // Segments that already exist are left untouched.
        if ((segments != null) && (segments.Length > 0))
            return;
        // Attribute 4155 must be present, because unboxing a missing value to ShapeType throws
        // NullReferenceException.
        ShapeType shapeType = (ShapeType)A_0.GetAttr(4155);
        switch (shapeType)
        {
            // Arcs ignore the path kind and take their segments from the predefined arc shape
            // info.
            case ShapeType.Arc:
                {
                    segments = GetArcSegments();
                    break;
                }
            default:
                {
                    switch (escherShapePath)
                    {
                        case EscherShapePath.Lines:
                            {
                                segments = CreateLineSegments(vertices);
                                break;
                            }
                        case EscherShapePath.LinesClosed:
                            {
                                // Builds one MoveTo to the first vertex, one LineTo covering the
                                // rest, then Close and End. With 5 vertices this gives MoveTo 0,
                                // LineTo 4, Close 1, End 0.
                                segments = new PathSegment2[4];
                                segments[0] = new PathSegment2(Shape.PathType.MoveTo, 0);
                                segments[1] = new PathSegment2(Shape.PathType.LineTo, vertices.Length - 1);
                                segments[2] = new PathSegment2(Shape.PathType.Close, 1);
                                segments[3] = new PathSegment2(Shape.PathType.End, 0);
                                break;
                            }
                        case EscherShapePath.Curves:
                            {
                                segments = new PathSegment2[3];
                                segments[0] = new PathSegment2(Shape.PathType.MoveTo, 0);
                                // Each cubic Bezier after the start point uses three vertices, so
                                // 7 vertices give (7 - 1) / 3 = 2 curves. The integer division
                                // drops any leftover vertices.
                                int bezierCurveCount = (vertices.Length - 1) / 3;
                                segments[1] = new PathSegment2(Shape.PathType.CurveTo, bezierCurveCount);
                                segments[2] = new PathSegment2(Shape.PathType.End, 0);
                                break;
                            }
                        case EscherShapePath.CurvesClosed:
                            {
                                segments = new PathSegment2[4];
                                segments[0] = new PathSegment2(Shape.PathType.MoveTo, 0);
                                int bezierCurveCount = (vertices.Length - 1) / 3;
                                segments[1] = new PathSegment2(Shape.PathType.CurveTo, bezierCurveCount);
                                segments[2] = new PathSegment2(Shape.PathType.Close, 1);
                                segments[3] = new PathSegment2(Shape.PathType.End, 0);
                                break;
                            }
                        // Any other path kind falls back to open lines.
                        default:
                            {
                                segments = CreateLineSegments(vertices);
                                break;
                            }
                    }
                    break;
                }
        }
        // Only reached after one of the branches above has built a segment list.
        A_0.SetAttr(326, segments);
    }
    private static PathSegment2[] GetArcSegments()
    {
        AttributeSet arcInfo = ShapeInfoProvider.GetShapeInfo(ShapeType.Arc);
        return (PathSegment2[])arcInfo.GetAttr(326);
    }
    /// <summary>
    /// Builds an open polyline: a MoveTo to the first vertex and one LineTo for the remaining
    /// Length - 1 vertices.
    /// </summary>
    private static PathSegment2[] CreateLineSegments(AdjustmentItem[] A_0)
    {
        PathSegment2[] segments = new PathSegment2[3];
        segments[0] = new PathSegment2(Shape.PathType.MoveTo, 0);
        segments[1] = new PathSegment2(Shape.PathType.LineTo, A_0.Length - 1);
        segments[2] = new PathSegment2(Shape.PathType.End, 0);
        return segments;
    }
    /// <summary>
    /// Reads a 16-bit code where bits 13 to 15 give the type and bits 0 to 12 the count. For escape
    /// types 5 and 6, the whole high byte is the type and the low byte is the count. For example,
    /// 0x4003 decodes as type 2 with count 3, while 0xA00B has top bits 5 and decodes as type 0xA0
    /// with count 11.
    /// </summary>
    internal static PathSegment2 DecodePathSegment(int A_0)
    {
        int pathType = (A_0 & 57344) >> 13;
        switch (pathType)
        {
            case EscapeSegmentType:
            case ClientEscapeSegmentType:
                {
                    pathType = ((A_0 & 65280) >> 8);
                    return new PathSegment2((Shape.PathType)pathType, A_0 & 255);
                }
            default:
                {
                    return new PathSegment2((Shape.PathType)pathType, A_0 & 8191);
                }
        }
    }
    /// <summary>
    /// Reverses DecodePathSegment: types of 0xA0 and above go into the high byte, and smaller types
    /// go into bits 13 to 15, with the count in the low bits. Type 0xA0 shifted by 8 gives 0xA000,
    /// whose top three bits are 5, so it decodes back through the escape branch.
    /// </summary>
    internal static int EncodePathSegment(PathSegment2 A_0)
    {
        int temp;
        if ((int)A_0.GetPathType() >= 0xa0)
        {
            temp = A_0.GetCount();
            temp |= ((int)A_0.GetPathType()) << 8;
        }
        else
        {
            temp = A_0.GetCount();
            temp |= ((int)A_0.GetPathType()) << 13;
        }
        return temp;
    }
}
/// <summary>
/// An atom record holding a list of 32-bit color values, with the count kept in the header's
/// instance field.
/// </summary>
internal class EscherSplitMenuColorsRecord : EscherAtomRecord
{
    private int[] colors;
    internal EscherSplitMenuColorsRecord() : base(EscherRecordType.SplitMenuColors, 0)
    {
    }
    protected override void ReadRecordData(BinaryReader A_0)
    {
        // The header instance sets how many 4-byte values follow in the record data.
        this.colors = new int[this.GetHeader().GetInstance()];
        int i = 0;
        while (i < this.colors.Length)
        {
            colors[i] = A_0.ReadInt32();
            ++i;
        }
    }
    protected override void WriteRecordData(BinaryWriter A_0)
    {
        // The header instance is updated to match the array, so a later read sizes the array
        // correctly.
        this.GetHeader().SetInstance(this.colors.Length);
        for (int i = 0; i < this.colors.Length; i++)
        {
            A_0.Write(this.colors[i]);
        }
    }
}
/// <summary>
/// A container for drawing-group data whose children are found by type rather than by position.
/// </summary>
internal class EscherDggContainer : EscherContainerRecord
{
    internal EscherDggContainer()
        : base(EscherRecordType.DggContainer)
    {
    }
    /// <summary>
    /// Starts the container with a drawing-group record followed by an empty blip store, in that
    /// order.
    /// </summary>
    internal static EscherDggContainer CreateDefault()
    {
        EscherDggContainer container = new EscherDggContainer();
        container.GetChildRecords().Add(new EscherDggRecord());
        container.GetChildRecords().Add(new EscherBlipStoreContainer());
        return container;
    }
    /// <summary>
    /// Blip reading and writing are passed to the blip store, and do nothing when the container has
    /// none.
    /// </summary>
    internal void ReadBlips(BinaryReader A_0)
    {
        if (this.GetBlipStore() != null)
        {
            this.GetBlipStore().ReadBlips(A_0);
        }
    }
    internal void WriteBlips(BinaryWriter A_0)
    {
        if (this.GetBlipStore() != null)
        {
            this.GetBlipStore().WriteBlips(A_0);
        }
    }
    /// <summary>
    /// Drops the blip store only when it exists and holds zero blips, so the container no longer
    /// carries an empty store.
    /// </summary>
    internal void RemoveEmptyBlipStore()
    {
        if (this.GetBlipStore() != null)
        {
            if (this.GetBlipStore().GetBlipCount() == 0)
            {
                this.GetChildRecords().Remove(this.GetBlipStore());
            }
        }
    }
    /// <summary>
    /// Looks the child up on each call, so the result reflects removals made by
    /// RemoveEmptyBlipStore.
    /// </summary>
    internal EscherBlipStoreContainer GetBlipStore()
    {
        return (EscherBlipStoreContainer)this.FindChild(typeof(EscherBlipStoreContainer));
    }
    internal EscherDggRecord GetDgg()
    {
        return (EscherDggRecord)this.FindChild(typeof(EscherDggRecord));
    }
}
internal class PrefixRemover : IStringTransformer
{
    private string prefix;
    public PrefixRemover(string A_0)
    {
        this.prefix = A_0;
    }
    /// <summary>
    /// Strips the prefix once and only at the start: with prefix "ab", "abcab" becomes "cab" and
    /// "cab" stays as it is. A null prefix returns the input unchanged.
    /// </summary>
    public string Transform(string A_0)
    {
        string text = A_0;
        if (this.prefix != null && text.StartsWith(this.prefix))
        {
            text = text.Remove(0, this.prefix.Length);
        }
        return text;
    }
}
/// <summary>
/// A fixed 512-byte block made of 511 payload bytes followed by a single trailer byte.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal class BlockRecord : BinaryRecordBase
{
    internal const int BlockSize = 512;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 511)]
    private byte[] data = new byte[511];

    private byte trailer;
    internal BlockRecord()
    {
    }

    /// <summary>
    /// Reads 511 payload bytes and then one trailer byte from the stream's current position.
    /// </summary>
    internal BlockRecord(Stream A_0)
    {
        A_0.Read(data, 0, 511);
        trailer = (byte)A_0.ReadByte();
    }
    internal byte[] GetData()
    {
        return this.data;
    }
    internal byte GetTrailer()
    {
        return trailer;
    }
    internal void SetTrailer(byte A_0)
    {
        if (this.trailer != A_0)
        {
            this.trailer = A_0;
        }
    }
    /// <summary>
    /// The length is always 512: the 511-byte payload plus the trailer.
    /// </summary>
    internal override int GetLength()
    {
        return 512;
    }
    internal override void Parse(byte[] A_0, int A_1)
    {
        this.data = BinaryRecordBase.ReadBytes(A_0, this.data.Length, ref A_1);
        this.trailer = A_0[A_1];
        A_1++;
    }
    /// <summary>
    /// Copies the block to A_1 and returns the offset just past it, A_1 + 512. The bounds checks
    /// require all 512 bytes to fit in A_0.
    /// </summary>
    internal override int Save(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("data");
        }
        if (A_1 < 0)
        {
            throw new System.ArgumentOutOfRangeException("startIndex");
        }
        if (A_1 + 512 > A_0.Length)
        {
            throw new System.ArgumentOutOfRangeException("startIndex");
        }
        this.data.CopyTo(A_0, A_1);
        A_1 += this.data.Length;
        A_0[A_1] = this.trailer;
        return ++A_1;
    }
    /// <summary>
    /// Returns the stream's position after writing, which is an absolute position and not the
    /// number of bytes written.
    /// </summary>
    internal int Save(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        A_0.Write(this.data, 0, this.data.Length);
        A_0.WriteByte(this.trailer);
        return (int)A_0.Position;
    }
}
/// <summary>
/// A 40-byte entry serialized as two bytes, a 16-bit value, two more bytes, then blocks of 10 and
/// 24 bytes: 1 + 1 + 2 + 1 + 1 + 10 + 24 = 40.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal class FixedEntryRecord : BinaryRecordBase
{
    private const int RecordSize = 40;
    private byte firstByte;
    private byte secondByte;
    private const int FirstBlockSize = 10;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    private byte[] firstBlock = new byte[10];
    private const int SecondBlockSize = 24;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
    private byte[] secondBlock = new byte[24];
    private short wordValue;
    private byte thirdByte;
    private byte fourthByte;
    public FixedEntryRecord()
    {
    }
    internal byte GetFirstByte()
    {
        return firstByte;
    }
    internal void SetFirstByte(byte A_0)
    {
        if (A_0 != this.firstByte)
        {
            this.firstByte = A_0;
        }
    }
    internal byte GetSecondByte()
    {
        return this.secondByte;
    }
    internal void SetSecondByte(byte A_0)
    {
        if (this.secondByte != A_0)
        {
            this.secondByte = A_0;
        }
    }
    internal short GetWordValue()
    {
        return this.wordValue;
    }
    internal void SetWordValue(short A_0)
    {
        if (this.wordValue != A_0)
        {
            this.wordValue = A_0;
        }
    }
    internal byte GetThirdByte()
    {
        return this.thirdByte;
    }
    internal void SetThirdByte(byte A_0)
    {
        if (A_0 != this.thirdByte)
        {
            this.thirdByte = A_0;
        }
    }
    internal byte GetFourthByte()
    {
        return this.fourthByte;
    }
    internal void SetFourthByte(byte A_0)
    {
        if (A_0 != this.fourthByte)
        {
            this.fourthByte = A_0;
        }
    }

    internal override int GetLength()
    {
        return 40;
    }
    /// <summary>
    /// Byte order follows this method and Save, not the order the fields are declared in. A_0 must
    /// hold 40 bytes starting at A_1.
    /// </summary>
    internal override void Parse(byte[] A_0, int A_1)
    {
        this.firstByte = A_0[A_1];
        ++A_1;
        this.secondByte = A_0[A_1];
        ++A_1;
        this.wordValue = BinaryRecordBase.ReadInt16(A_0, ref A_1);
        this.thirdByte = A_0[A_1];
        ++A_1;
        this.fourthByte = A_0[A_1];
        ++A_1;
        firstBlock = BinaryRecordBase.ReadBytes(A_0, firstBlock.Length, ref A_1);
        secondBlock = BinaryRecordBase.ReadBytes(A_0, secondBlock.Length, ref A_1);
    }
    /// <summary>
    /// Writes the fields in the same order Parse reads them, and returns the record length, 40,
    /// whatever A_1 was.
    /// </summary>
    internal override int Save(byte[] A_0, int A_1)
    {
        A_0[A_1] = this.firstByte;
        ++A_1;
        A_0[A_1] = this.secondByte;
        ++A_1;
        BinaryRecordBase.WriteInt16(A_0, ref A_1, this.wordValue);
        A_0[A_1] = this.thirdByte;
        ++A_1;
        A_0[A_1] = this.fourthByte;
        ++A_1;
        BinaryRecordBase.WriteBytes(A_0, ref A_1, firstBlock);
        BinaryRecordBase.WriteBytes(A_0, ref A_1, secondBlock);

        return ((int)(40));
    }
}
