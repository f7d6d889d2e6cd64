/*
 * Packs one path segment into a 16-bit word: the top three bits give the segment kind, and for the
 * two escape kinds the next five bits give the escape code and the low eight bits the value, while
 * other kinds use the low thirteen bits as the value. Read splits the word and Write reassembles
 * it in the same layout.
 */
using System.IO;

internal class PathSegmentRecord : RecordBase
{
    private Msopathtype kind;
    private Msopathescape escape;
    private int value;

    public Msopathtype Kind()
    {
        return this.kind;
    }

    public void Kind(Msopathtype kind)
    {
        this.kind = kind;
    }

    public Msopathescape Escape()
    {
        return this.escape;
    }

    public void Escape(Msopathescape escape)
    {
        this.escape = escape;
    }

    public int Value()
    {
        return this.value;
    }

    public void Value(int value)
    {
        this.value = value;
    }

    internal PathSegmentRecord()
    {
    }

    internal PathSegmentRecord(Msopathtype kind, int value)
    {
        this.kind = kind;
        this.value = value;
    }

    internal PathSegmentRecord(Msopathtype kind, Msopathescape escape, int value)
    {
        this.kind = kind;
        this.escape = escape;
        this.value = value;
    }

    protected override void Read(BinaryReader reader)
    {
        int segment;
        segment = reader.ReadUInt16();
        // For 0xA305 the kind is 5 (escape), the escape is 3 (ArcTo) and the value is 5; for
        // 0x4002 the kind is 2 (MoveTo) and the value is 2.
        Kind((Msopathtype)(segment >> 13 & 7));
        if (Kind() == Msopathtype.msopathClientEscape || Kind() == Msopathtype.msopathEscape)
        {
            Escape((Msopathescape)(segment >> 8 & 0x1f));
            Value(segment & 0xff);
            return;
        }
        Value(segment & 0x1fff);
    }

    protected override void Write(BinaryWriter writer)
    {
        ushort segment;
        // Value is not masked here, so it must fit in 8 bits for escapes and 13 bits otherwise, or
        // it spills into the escape or kind bits.
        if (Kind() == Msopathtype.msopathClientEscape || Kind() == Msopathtype.msopathEscape)
        {
            segment = (ushort)((int)Kind() << 13 | (int)Escape() << 8 | Value());
        }
        else
        {
            segment = (ushort)((int)Kind() << 13 | Value());
        }
        writer.Write(segment);
    }

    /// <summary>
    /// Every code here fits the five-bit escape field.
    /// </summary>
    internal enum Msopathescape
    {
        msopathEscapeExtension = 0,
        msopathEscapeAngleEllipseTo = 1,
        msopathEscapeAngleEllipse = 2,
        msopathEscapeArcTo = 3,
        msopathEscapeArc = 4,
        msopathEscapeClockwiseArcTo = 5,
        msopathEscapeClockwiseArc = 6,
        msopathEscapeEllipticalQuadrantX = 7,
        msopathEscapeEllipticalQuadrantY = 8,
        msopathEscapeQuadraticBezier = 9,
        msopathEscapeNoFill = 10,
        msopathEscapeNoLine = 11,
        msopathEscapeAutoLine = 12,
        msopathEscapeAutoCurve = 13,
        msopathEscapeCornerLine = 14,
        msopathEscapeCornerCurve = 15,
        msopathEscapeSmoothLine = 16,
        msopathEscapeSmoothCurve = 17,
        msopathEscapeSymmetricLine = 18,
        msopathEscapeSymmetricCurve = 19,
        msopathEscapeFreeform = 20,
        msopathEscapeFillColor = 21,
        msopathEscapeLineColor = 22,
    }

    /// <summary>
    /// Kinds run from 0 to 6, so a field value of 7 casts to no named member.
    /// </summary>
    internal enum Msopathtype
    {
        msopathLineTo = 0,
        msopathCurveTo = 1,
        msopathMoveTo = 2,
        msopathClose = 3,
        msopathEnd = 4,
        msopathEscape = 5,
        msopathClientEscape = 6,
    }
}
