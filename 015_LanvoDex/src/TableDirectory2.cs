/*
 * Checks a fixed header, then handles a DrawingRecordHeader root, a TimestampRecord and a
 * LongPairRecord in the same order on both read and write.
 */
using System;
using System.IO;

internal class TableDirectory2 : SerializableBase
{
    #region Variables

    #region private
    private LongPairRecord trailer;
    private TimestampRecord sectionIndex;
    private DrawingRecordHeader root;
    #endregion
    #endregion

    #region Constructor
    public TableDirectory2()
    {
        trailer = new LongPairRecord();
        sectionIndex = new TimestampRecord();
        root = new DrawingRecordHeader();
    }
    #endregion

    #region Properties
    internal LongPairRecord Trailer
    {
        get
        {
            return trailer;
        }
    }

    internal TimestampRecord SectionIndex
    {
        get
        {
            return sectionIndex;
        }
    }

    internal DrawingRecordHeader Root
    {
        get
        {
            return root;
        }
        set
        {
            root = value;
        }
    }
    #endregion

    /// <summary>
    /// Builds a fresh ValueStore on each call, used both to verify the header when reading and to
    /// create the root when writing.
    /// </summary>
    public static ValueStore CreateHeader()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(0);
        store.ReplaceShort((short)0);
        store.ReplaceInt(61446);
        return store;
    }

    #region protected override
    protected override void SerializeBody(BinaryReader reader)
    {
        if (!ValueStore.ReadAndMatch(CreateHeader(), reader))
        {
            // A mismatched header stops reading before any child record is touched.
            throw new Exception("");
        }
        Root.Read(reader);
        SectionIndex.Read(reader);
        Trailer.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // Replaces Root on every write, discarding any value set earlier through the property or
        // by a read.
        Root = CreateHeader().BuildValueRecord();
        // Offset grows by 8 for each tick beyond the first: ModifiedTicks 3 gives 16 + 2 * 8 = 32,
        // and 0 gives 8.
        Root.Offset = 16L + (SectionIndex.ModifiedTicks - 1L) * 8L;
        Root.Write(writer);
        SectionIndex.Write(writer);
        Trailer.Write(writer);
    }
    #endregion
}
