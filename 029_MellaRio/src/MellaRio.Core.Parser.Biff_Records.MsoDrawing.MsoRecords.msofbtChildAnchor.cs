/*
 * Holds the four 32-bit edges of a child shape's anchor inside its group and moves them to and
 * from a stream as a 16-byte body. Deserialize and Serialize use the same order, left, top, right,
 * bottom, so each value written is read back into the same field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Anchor of a child shape inside a group shape.
/// </summary>
[CLSCompliant(false)]
[MsoRecordAttribute( MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtChildAnchor )]
internal class ChildAnchorRecord:MsoRecordBase
{
    private Int32 left;
    private Int32 top;
    private Int32 right;
    private Int32 bottom;

    #region getter / setter

    public Int32 Left
    {
        get { return left; }
        set { left = value; }
    }
     
    public Int32 Top
    {
        get { return top; }
        set { top = value; }
    }
     
    public Int32 Right
    {
        get { return right; }
        set { right = value; }
    }
     
    public Int32 Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }
    #endregion


    public ChildAnchorRecord( MsoRecordBase sp ):base( sp )
    {
    }


    public ChildAnchorRecord( MsoRecordBase sp, Byte[] record, Int32 offset ):base( sp, record, offset )
    {
    }

    public override void Serialize( Stream stream, Int32 offset, List<int> recordOffsets,
        List<List<BiffRecordRaw>> recordCache )
    {
        // 16 bytes is four Int32 fields; changing the write order here needs the same change in
        // Deserialize.
        m_iLength = 16;
        MsoRecordBase.WriteInt32(stream, left);
        MsoRecordBase.WriteInt32(stream, top);
        MsoRecordBase.WriteInt32(stream, right);
        MsoRecordBase.WriteInt32(stream, bottom);
    }

    public override void Deserialize( Stream T )
    {
        // Reads exactly four values in write order, with no check that right is at least left or
        // bottom at least top.
        left = MsoRecordBase.ReadInt32( T );
        top = MsoRecordBase.ReadInt32( T );
        right = MsoRecordBase.ReadInt32( T );
        bottom = MsoRecordBase.ReadInt32( T );
    }
}
