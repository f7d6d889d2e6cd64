/*
 * A binary reader that also keeps registered records, at most one per concrete type, and writes a
 * new stream from them. WriteTo copies the whole input stream to the output, then saves each
 * registered record after it and stores where each one landed in the index. Records are written in
 * the hashtable's enumeration order, which need not match registration order.
 */
using System;
using System.Collections;
using System.IO;

internal class SerializerRegistryReader:BinaryReader
{
    private Hashtable serializers;

    public SerializerRegistryReader(Stream input)
        : base(input)
    {
        this.serializers = new Hashtable();
    }

    public SerializableRecord GetSerializer(Type type)
    {
        return (SerializableRecord)this.serializers[type];
    }

    public void Register(SerializableRecord serializer)
    {
        // Registering another instance of the same type replaces the earlier one.
        this.serializers[serializer.GetType()] = serializer;
    }

    public void WriteTo(ObjectIndex index, Stream output)
    {
        BinaryWriter writer = new BinaryWriter(output);
        // Rewinds so the copy starts at the first byte whatever was read before; the int cast
        // limits the length passed to ReadBytes.
        this.BaseStream.Position = 0L;
        writer.Write(this.ReadBytes((int)this.BaseStream.Length));

        foreach (SerializableRecord serializer in this.serializers.Values)
        {
            // Position and size come from the output stream, so the index gets offsets within the
            // output.
            long begin = writer.BaseStream.Position;
            serializer.Save(writer);
            this.SetPosition(index, serializer, begin, writer.BaseStream.Position - begin);
        }
    }

    /// <summary>
    /// The first matching type test wins; EntryCollection2 stores only its position, and records
    /// matching none of the types leave the index untouched.
    /// </summary>
    private void SetPosition(ObjectIndex index, SerializableRecord record, long position, long size)
    {
        if (record is StreamEntry)
        {
            index.StreamEntryPosition = position;
            index.StreamEntrySize = size;
        }
        else if (record is ResourceEntry)
        {
            index.ResourceEntryPosition = position;
            index.ResourceEntrySize = size;
        }
        else if (record is EntryCollection2)
        {
            index.EntryCollection2Position = position;
        }
        else if (record is EntryTable)
        {
            index.EntryTablePosition = position;
            index.EntryTableSize = size;
        }
        else if (record is EntryCollection)
        {
            index.EntryCollectionPosition = position;
            index.EntryCollectionSize = size;
        }
    }
}
