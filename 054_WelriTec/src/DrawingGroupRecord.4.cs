/*
 * Stores a drawing record's maximum shape id and drawing count as two 32-bit integers, read and
 * written in that order, while the shape id count lives in the record header's instance value. A
 * new record starts with a maximum shape id of 1.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class DrawingGroupRecord : DrawingGroupRecord2
{
    internal int ShapeIdCount()
    {
        // The count is held in the header's instance value, not in this record's data, so ReadData
        // and WriteData never read or write it.
        return GetHeader().GetInstance();
    }

    internal void SetShapeIdCount(int value)
    {
        GetHeader().SetInstance(value);
    }

    internal int MaxShapeId()
    {
        return maxShapeId;
    }

    internal void SetMaxShapeId(int value)
    {
        maxShapeId = value;
    }

    internal int DrawingCount()
    {
        return drawingCount;
    }

    internal void SetDrawingCount(int value)
    {
        drawingCount = value;
    }

    internal DrawingGroupRecord(WelriTec.Document ownerDocument)
        : base(MSOFBT.msofbtDg, 0, ownerDocument)
    {
        maxShapeId = 1;
    }

    protected override void ReadData(Stream stream)
    {
        // The order here must match WriteData: maximum shape id first, then drawing count.
        maxShapeId = BinaryHelper.ReadInt32(stream);
        drawingCount = BinaryHelper.ReadInt32(stream);
    }

    protected override void WriteData(Stream stream)
    {
        BinaryHelper.WriteInt32(stream, maxShapeId);
        BinaryHelper.WriteInt32(stream, drawingCount);
    }

    internal override DrawingGroupRecord2 CloneRecord()
    {
        DrawingGroupRecord clone = (DrawingGroupRecord)MemberwiseClone();
        clone.document = document;
        return clone;
    }
}
