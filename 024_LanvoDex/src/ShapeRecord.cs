/*
 * Serializes a shape record to and from a fixed binary layout: a client-data header, two 16-bit
 * type codes, a 16-byte payload, a count, an anchor, an id, flags, a padding byte, a name length,
 * two reserved bytes and a UTF-16 name. Read and WriteChain must keep the same field order, since
 * each reads back exactly what the other writes. On writing, a record whose Options holds another
 * ShapeRecord is followed by that record in the same loop, so a chain of nested shapes is written
 * flat.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal partial class ShapeRecord : RecordBase
{
    public ShapeRecord()
    {
        // Starting with an empty name keeps the Name.Length check in WriteChain working for
        // records that were never read.
        name = "";
        clientData = new ByteBuffer6();
    }

    internal Msobliptype ShapeType
    {
        get { return shapeType; }
        set { shapeType = value; }
    }

    internal Msobliptype ExtendedShapeType
    {
        get { return extendedShapeType; }
        set { extendedShapeType = value; }
    }

    internal long ShapeId
    {
        get { return shapeId; }
        set { shapeId = value; }
    }

    internal BlipRecord Options
    {
        get { return options; }
        set { options = value; }
    }

    internal long Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    internal String Name
    {
        get { return name; }
        set { name = value; }
    }

    internal byte[] Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    internal ByteBuffer6 ClientData
    {
        get { return clientData; }
        set { clientData = value; }
    }

    internal long Anchor
    {
        get { return anchor; }
        set { anchor = value; }
    }

    internal int RecordCount
    {
        get { return recordCount; }
        set { recordCount = value; }
    }

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// A new header is built on each call, so WriteChain can set the per-record short and long on
    /// it without affecting other records.
    /// </summary>
    public static KeyCollection2 CreateDefaultHeader()
    {
        KeyCollection2 header = new KeyCollection2();
        header.SetAltShort((Int16) 2);
        header.AddShort(0);
        header.AddShort(1);
        header.AddShort(2);
        header.AddShort(3);
        header.AddShort(4);
        header.AddShort(5);
        header.AddShort(6);
        header.AddShort(7);
        header.AddShort(17);
        header.AddShort(18);
        header.SetInt(0xF007);
        return header;
    }

    protected override void Read(BinaryReader reader)
    {
        Int16 nameLength;

        ClientData.ReadFrom(reader);
        // The extended type comes before the shape type, matching the write order in WriteChain.
        ExtendedShapeType = (Msobliptype) (Int32) BinaryHelper.ReadShort(reader);
        ShapeType = (Msobliptype) (Int32) BinaryHelper.ReadShort(reader);
        Payload = reader.ReadBytes(16);
        RecordCount = BinaryHelper.ReadInt(reader);
        Anchor = BinaryHelper.ReadLong(reader);
        ShapeId = BinaryHelper.ReadLong(reader);
        Flags = BinaryHelper.ReadLong(reader);
        // This skips the single zero byte that WriteChain writes after Flags.
        reader.ReadByte();
        nameLength = BinaryHelper.ReadShort(reader);
        // These are the two reserved bytes that WriteChain writes as zeros.
        reader.ReadBytes(2);
        // nameLength counts bytes, not characters, and the null terminator written on save is
        // trimmed from Name after reading.
        Name = System.Text.Encoding.Unicode.GetString(reader.ReadBytes(nameLength)).TrimEnd('\0');

        // Options is set only when a BlipRecord follows; otherwise it keeps its current value.
        if (BlipRecord.IsPresent(reader))
        {
            Options = new BlipRecord();
            Options.ReadFrom(reader);
        }
    }

    private void WriteChain(BinaryWriter writer)
    {
        ShapeRecord current = this;

        while (current != null)
        {
            Int16 nameLength = 0;
            Byte[] nameBytes = null;

            if (current.Name.Length > 0)
            {
                // The terminator is encoded too, so "Box" becomes 4 UTF-16 units, and nameLength
                // is 8.
                nameBytes = System.Text.Encoding.Unicode.GetBytes(current.Name + '\0');
                nameLength = (Int16) nameBytes.Length;
            }

            KeyCollection2 header = CreateDefaultHeader();
            header.SetShort((Int16) current.ExtendedShapeType);
            // The header's long grows with the name, so an 8-byte name gives 44.
            header.SetLong((long) (nameLength + 36));
            // Writing replaces the record's ClientData with the freshly built header.
            current.ClientData = header.BuildKey();
            current.ClientData.WriteTo(writer);
            // The type is cut to its low byte before being widened, so 0x1F4 is written as 0x00F4.
            BinaryHelper.WriteValue(writer, (Int16) (byte) current.ExtendedShapeType);
            BinaryHelper.WriteValue(writer, (Int16) (byte) current.ShapeType);
            writer.Write(current.Payload);
            BinaryHelper.WriteValue(writer, current.RecordCount);
            BinaryHelper.WriteValue(writer, current.Anchor);
            BinaryHelper.WriteValue(writer, current.ShapeId);
            BinaryHelper.WriteValue(writer, current.Flags);
            writer.Write((Byte) 0);
            BinaryHelper.WriteValue(writer, nameLength);
            writer.Write(new Byte[2]);

            // An empty name writes no bytes, and its length field stays 0.
            if (nameLength > 0 && nameBytes != null)
                writer.Write(nameBytes);

            if (current.options == null)
                return;

            // Non-shape content ends the chain after its own WriteTo.
            if (!(current.options.GetContent() is ShapeRecord))
            {
                current.options.WriteTo(writer);
                return;
            }

            // The nested shape is written directly by the loop, without the BlipRecord that holds
            // it.
            current = current.options.GetContent() as ShapeRecord;
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        WriteChain(writer);
    }
}
