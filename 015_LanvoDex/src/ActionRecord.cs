/*
 * Reads and writes an action record: a signature checked against CreateDefault, a PackedHeader,
 * then a RecordCollection built from that header. Writing puts the header down twice, first as a
 * placeholder and then with its length filled in.
 */
using System;
using System.IO;

class ActionRecord : SerializableBase
{
    #region Members and constructor
    /// <summary>Record header</summary>
    public PackedHeader Header
    {
        get => header;
        set
        {
            header = value;
        }
    }

    public RecordCollection Body
    {
        get => body;
        set
        {
            body = value;
        }
    }

    private PackedHeader header;
    private RecordCollection body;

    public ActionRecord()
    {
        header = new PackedHeader();
    }
    #endregion

    public static ValueStore CreateDefault()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(3);
        store.ReplaceInt(0xF121);
        return store;
    }

    /// <summary>Loads the structure</summary>
    /// <param name="reader"></param>
    /// 
    protected override void ReadContent(BinaryReader reader)
    {
        // If the signature bytes do not match, loading stops with an exception.
        if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
            throw new Exception("Unexpected record header.");

        Header.Read(reader);
        // Header must be read first, since Body is sized from its Offset and Category.
        Body = new RecordCollection((int)Header.Offset, (int)Header.Category);
        Body.Read(reader);
    }

    /// <summary>Saves the structure</summary>
    /// <param name="writer"></param>
    /// 
    protected override void WriteContent(BinaryWriter writer)
    {
        Header = CreateDefault().BuildValueRecord();
        Header.Category = (short)Body.Records.Count;

        long startLength = writer.BaseStream.Position;
        Header.Write(writer);
        Body.Write(writer);

        long endLength = writer.BaseStream.Position;
        // Rewriting the header in place needs a seekable stream and a header of fixed size.
        // Example: header and body spanning 40 bytes give Offset 32.
        writer.BaseStream.Position = startLength;
        Header.Offset = endLength - startLength - 8L;
        Header.Write(writer);
        writer.BaseStream.Position = endLength;
    }
}
