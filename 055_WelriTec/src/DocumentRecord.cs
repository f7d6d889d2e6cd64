/*
 * Holds a record read from or written to a stream of a RecordStorage: a Guid id, a name, a
 * RecordBody2 payload and an optional extended block with a second name, body and note. The
 * storage constructor parses these fields in a fixed order. IStorageRecord.Write emits three
 * header ints, the id, the name, the payload, an empty description, then Signature and three zero
 * ints.
 */
using System;
using System.IO;
using WelriTec.Collections;

internal class DocumentRecord : IStorageRecord
{
    /// <summary>
    /// Marker that must follow the description for the extended fields to be read. Write always
    /// emits it.
    /// </summary>
    private const int Signature = 1907505652;

    private int headerValue1;

    private int headerValue2;

    private byte[] reservedBytes;

    private string description;

    private string extendedName;

    private RecordBody2 extendedBody;

    private string note;

    private Guid id;

    private readonly string name;

    private readonly RecordBody2 payload;

    internal DocumentRecord(string A_0)
    {
        id = BinaryStrings.ToGuid(A_0);
        name = "";
        payload = new RecordBody2("");
    }

    internal DocumentRecord(RecordStorage A_0)
    {
        MemoryStream memoryStream = A_0.OpenStream(ColumnCollection.Decode("", 16));
        if (memoryStream == null)
        {
            // With no stream, name and payload stay null and id stays Guid.Empty. Write then
            // substitutes an empty body.
            return;
        }
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        headerValue1 = binaryReader.ReadInt32();
        headerValue2 = binaryReader.ReadInt32();
        reservedBytes = binaryReader.ReadBytes(4);
        id = new Guid(binaryReader.ReadBytes(16));
        name = BinaryStrings.Read(binaryReader);
        payload = new RecordBody2(binaryReader, false);
        description = BinaryStrings.Read(binaryReader);
        // The extended block is read only if CanRead accepts four more bytes and they equal
        // Signature. Otherwise extendedName, extendedBody and note stay null.
        if (StringHelper.CanRead(binaryReader, 4) && binaryReader.ReadInt32() == Signature)
        {
            extendedName = BinaryStringWriter.ReadString(binaryReader);
            extendedBody = new RecordBody2(binaryReader, true);
            note = BinaryStringWriter.ReadString(binaryReader);
        }
    }

    void IStorageRecord.Write(BinaryWriter A_0)
    {
        A_0.Write(4294836225u);
        A_0.Write(2563);
        A_0.Write(uint.MaxValue);
        A_0.Write(id.ToByteArray());
        BinaryStrings.Write(A_0, name);
        RecordBody2 body = payload ?? new RecordBody2("");
        body.Write(A_0, false);
        BinaryStrings.Write(A_0, "");
        A_0.Write(Signature);
        A_0.Write(0);
        A_0.Write(0);
        A_0.Write(0);
    }

    string IStorageRecord.StreamName()
    {
        return ColumnCollection.Decode("", 12);
    }

    internal string Name()
    {
        return name;
    }

    internal RecordBody2 Payload()
    {
        return payload;
    }

    internal Guid Id()
    {
        return id;
    }

    internal string Note()
    {
        return note;
    }
}
