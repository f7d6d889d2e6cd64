/*
 * Reads and writes a record laid out as a header, then a free list, then an object index. Read
 * first checks the stream against the default block from CreateDefault and throws if the check
 * fails, then reads the three parts in that order. Write writes the same parts in the same order
 * so that Read can consume them.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class ObjectDirectory : BinaryRecord
{
    #region property

    internal ObjectIndexTable ObjectIndex
    {
        get
        {
            return _objectIndex;
        }
    }

    internal FreeListRecord FreeList
    {
        get
        {
            return _freeList;
        }
    }

    internal RecordHeader2 Info
    {
        get
        {
            return _info;
        }
        set
        {
            _info = value;
        }
    }

    #endregion

    #region Method

    public static ByteBlock2 CreateDefault()
    {
        ByteBlock2 block = new ByteBlock2();
        block.Version = 0;
        block.Instance = (short)0;
        // Read compares incoming data against these values through Matches, so changing them
        // changes which blocks are accepted.
        block.RecordType = 61446;
        return block;
    }

    #endregion

    #region override

    protected override void Read( BinaryReader reader )
    {
        if ( !ByteBlock2.Matches(CreateDefault(), reader) )
        {
            throw new Exception(PdfNamedAction.GetString("0", 3));
        }

        Info.ReadFrom(reader);
        FreeList.ReadFrom(reader);
        ObjectIndex.ReadFrom(reader);
    }

    protected override void Write( BinaryWriter writer )
    {
        // Any header read earlier is discarded, and only the size is filled in on the fresh
        // default.
        Info = CreateDefault().Header;
        // The size depends only on the free-list entry count: 3 entries give 16 + 2*8 = 32, and 1
        // entry gives 16.
        Info.Size = 16L + (FreeList.EntryCount - 1L) * 8L;

        Info.WriteTo(writer);
        FreeList.WriteTo(writer);
        ObjectIndex.WriteTo(writer);
    }

    #endregion

    #region Field

    private ObjectIndexTable _objectIndex = new ObjectIndexTable();
    private FreeListRecord _freeList = new FreeListRecord();
    private RecordHeader2 _info = new RecordHeader2();

    #endregion
}
