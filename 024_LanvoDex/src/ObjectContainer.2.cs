/*
 * Reads and writes a container record whose own header, kept in record, matches CreateDefault:
 * version 15, instance 0, type 61444. After the header come a TableEntry and up to eleven optional
 * sub-records in a fixed order. On read, most optional parts are detected by testing the input
 * with RecordReader.Matches against that part type's default header, and are allocated only on a
 * match. The descriptor is the exception: it depends on the entry's flags. On write, each optional
 * part is emitted only if its slot is non-null. The header is written first as a placeholder, then
 * rewritten once the total length is known.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal partial class ObjectContainer : RecordBase
{
    public ReferenceRecord GetRecord()
    {
        {
            return record;
        }
    }
    public void SetRecord(ReferenceRecord value)
    {
        {
            record = value;
        }
        
    }
    public NameRecord GetName()
    {
        {
            return name;
        }
    }
    public void SetName(NameRecord value)
    {
        {
            name = value;
        }
        
    }
    public TableEntry GetEntry()
    {
        while (true)
        {
            return entry;
        }
    }
    public void SetEntry(TableEntry value)
    {
        {
            entry = value;
        }
        
    }
    public Descriptor GetDescriptor()
    {
        {
            return descriptor;
        }
    }
    public void SetDescriptor(Descriptor value)
    {
        {
            descriptor = value;
        }
        
    }
    public ValueRecord GetValueRecord()
    {
        while (true)
        {
            return valueRecord;
        }
    }
    public void SetValueRecord(ValueRecord value)
    {
        {
            valueRecord = value;
        }
        
    }
    public StreamRecord GetStream()
    {
        {
            return stream;
        }
    }
    public void SetStream(StreamRecord value)
    {
        {
            stream = value;
        }
        
    }
    public ListRecord GetList()
    {
        {
            return list;
        }
    }
    public void SetList(ListRecord value)
    {
        {
            list = value;
        }
        
    }
    public TextRecord GetText()
    {
        while (true)
        {
            return text;
        }
    }
    public void SetText(TextRecord value)
    {
        {
            text = value;
        }
        
    }
    public NumberRecord GetNumber()
    {
        while (true)
        {
            return number;
        }
    }
    public void SetNumber(NumberRecord value)
    {
        {
            number = value;
        }
        
    }
    public NodeRecord GetNode()
    {
        {
            return node;
        }
    }
    public void SetNode(NodeRecord value)
    {
        {
            node = value;
        }
        
    }
    public ArrayRecord GetArray()
    {
        while (true)
        {
            return array;
        }
    }
    public void SetArray(ArrayRecord value)
    {
        {
            array = value;
        }
        
    }
    public StreamRecord GetStreamRecord()
    {
        {
            return streamRecord;
        }
    }
    public void SetStreamRecord(StreamRecord value)
    {
        {
            streamRecord = value;
        }
        
    }
    public ListRecord GetListRecord()
    {
        {
            return listRecord;
        }
    }
    public void SetListRecord(ListRecord value)
    {
        while (true)
        {
            listRecord = value;
            return;
        }
    }
    /// <summary>
    /// Builds the identifying header used in two places. ReadFields compares the input against it,
    /// and WriteFields converts it into the record that is written, so both sides use the same
    /// version, instance and type.
    /// </summary>
    public static RecordReader CreateDefault()
    {
        while (true)
        {
            RecordReader header = new RecordReader();
            header.SetVersion(15);
            header.SetInstance((short)0);
            header.SetType(61444);
            return header;
        }
    }
    protected override void ReadFields(BinaryReader reader)
    {
        int num = 1;
        // The whole container is rejected if the input does not match this container's default
        // header. The check runs before record reads anything.
        if (!RecordReader.Matches(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.GetString("", num));
        }
        this.GetRecord().Read(reader);
        // The name is optional. A new NameRecord is created only on a header match; otherwise the
        // name slot is left as it was.
        if (RecordReader.Matches(NameRecord.CreateDefault(), reader))
        {
            this.SetName(new NameRecord());
            this.GetName().Read(reader);
        }
        this.GetEntry().Read(reader);
        // The descriptor is chosen by the entry's flags rather than by a header match, so the
        // entry must be read before this test. It is read only when the entry is a child but not a
        // patriarch.
        if (this.GetEntry().IsChild() && !this.GetEntry().IsPatriarch())
        {
            this.SetDescriptor(new Descriptor());
            this.GetDescriptor().Read(reader);
        }
        if (RecordReader.Matches(ValueRecord.CreateDefault(), reader))
        {
            this.SetValueRecord(new ValueRecord());
            this.GetValueRecord().Read(reader);
        }
        // StreamRecord and ListRecord headers are each tested twice in this sequence. The first
        // matches fill stream and list. A StreamRecord found after the array slot fills
        // streamRecord, and a ListRecord after that fills listRecord.
        if (RecordReader.Matches(StreamRecord.CreateDefault(), reader))
        {
            this.SetStream(new StreamRecord());
            this.GetStream().Read(reader);
        }
        if (RecordReader.Matches(ListRecord.CreateDefault(), reader))
        {
            this.SetList(new ListRecord());
            this.GetList().Read(reader);
        }
        if (RecordReader.Matches(TextRecord.CreateDefault(), reader))
        {
            this.SetText(new TextRecord());
            this.GetText().Read(reader);
        }
        if (RecordReader.Matches(NumberRecord.CreateDefault(), reader))
        {
            this.SetNumber(new NumberRecord());
            this.GetNumber().Read(reader);
        }
        if (RecordReader.Matches(NodeRecord.CreateDefault(), reader))
        {
            this.SetNode(new NodeRecord());
            this.GetNode().Read(reader);
        }
        if (RecordReader.Matches(ArrayRecord.CreateDefault(), reader))
        {
            this.SetArray(new ArrayRecord());
            this.GetArray().Read(reader);
        }
        if (RecordReader.Matches(StreamRecord.CreateDefault(), reader))
        {
            this.SetStreamRecord(new StreamRecord());
            this.GetStreamRecord().Read(reader);
        }
        if (RecordReader.Matches(ListRecord.CreateDefault(), reader))
        {
            this.SetListRecord(new ListRecord());
            this.GetListRecord().Read(reader);
        }
    }
    protected override void WriteFields(BinaryWriter writer)
    {
        // The header is rebuilt from CreateDefault on every write. This replaces whatever record
        // held, including a length read earlier.
        this.SetRecord(CreateDefault().ToHeader());
        // The start position is saved so the header can be rewritten once the body size is known.
        // The writer's stream therefore has to support setting Position.
        long num3 = writer.BaseStream.Position;
        this.GetRecord().Write(writer);
        // Optional parts are written only when non-null, in the same order that ReadFields tests
        // for them.
        if (GetName() != null)
        {
            GetName().Write(writer);
        }
        GetEntry().Write(writer);
        if (GetDescriptor() != null)
        {
            GetDescriptor().Write(writer);
        }
        if (GetValueRecord() != null)
        {
            GetValueRecord().Write(writer);
        }
        if (GetStream() != null)
        {
            GetStream().Write(writer);
        }
        if (GetList() != null)
        {
            GetList().Write(writer);
        }
        if (GetText() != null)
        {
            GetText().Write(writer);
        }
        if (GetNumber() != null)
        {
            GetNumber().Write(writer);
        }
        if (GetNode() != null)
        {
            GetNode().Write(writer);
        }
        if (GetArray() != null)
        {
            GetArray().Write(writer);
        }
        if (GetStreamRecord() != null)
        {
            GetStreamRecord().Write(writer);
        }
        if (GetListRecord() != null)
        {
            GetListRecord().Write(writer);
        }
        long num2 = writer.BaseStream.Position;
        writer.BaseStream.Position = num3;
        // The stored length is end minus start minus 8. For example, starting at 100 and ending at
        // 160 gives a length of 52.
        this.GetRecord().SetLength(num2 - num3 - 8L);
        // Overwrites the placeholder header in place. This lines up only if the header's written
        // size does not change with the length value.
        this.GetRecord().Write(writer);
        // Restores the position to the end so that later writes follow this container instead of
        // overwriting its contents.
        writer.BaseStream.Position = num2;
    }
    public ObjectContainer()
        : base()
    {
        // Only record and entry are created here because ReadFields and WriteFields use them
        // without null checks. The other slots are filled by ReadFields on a match or by their
        // setters.
        this.record = new ReferenceRecord();
        this.entry = new TableEntry();
    }
}
