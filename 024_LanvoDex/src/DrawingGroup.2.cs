/*
 * Reads and writes a drawing record whose header has version 0, record type 61448 and length 8.
 * The header is followed by two values read with ReadUInt32: the shape count and the last shape
 * id. The drawing id travels in the header's instance field, so it is taken from there on read and
 * put back there on write.
 */
using System;
using System.IO;

internal partial class DrawingGroup : Record
{
    internal OfficeArtRecordHeader Header
    {
        get
        {
            return this.header;
        }
        set
        {
            this.header = value;
        }
    }
    internal long ShapeCount
    {
        get
        {
            return this.shapeCount;
        }
        set
        {
            this.shapeCount = value;
        }
    }
    internal long LastShapeId
    {
        get
        {
            return this.lastShapeId;
        }
        set
        {
            this.lastShapeId = value;
        }
    }
    internal short DrawingId
    {
        get
        {
            return this.drawingId;
        }
        set
        {
            this.drawingId = value;
        }
    }
    public static HeaderTemplate CreateFdgHeader()
    {
        HeaderTemplate template = new HeaderTemplate();
        template.SetVersion(0);
        template.SetRecordType(61448);
        template.SetLength(8L);
        return template;
    }
    protected override void ReadBody(BinaryReader reader)
    {
        // The incoming header must match the template before it is read into Header; if it
        // doesn't, the record is rejected.
        if (!HeaderTemplate.Matches(DrawingGroup.CreateFdgHeader(), reader))
        {
            throw new Exception("'OfficeArtFDG' structure is not valid");
        }
        this.Header.Read(reader);
        this.DrawingId = this.Header.GetInstance();
        this.ShapeCount = NumberIo.ReadUInt32(reader);
        this.LastShapeId = NumberIo.ReadUInt32(reader);
    }
    protected override void WriteBody(BinaryWriter writer)
    {
        // -1 is the value the constructor sets, so a drawing id must be assigned before writing.
        if (this.DrawingId == -1)
        {
            throw new ArgumentException("Drawing identifier should be specified");
        }
        // The header is rebuilt from the template on every write, dropping whatever was read. Only
        // the instance is carried over, taken from DrawingId.
        this.Header = DrawingGroup.CreateFdgHeader().ToRecordHeader();
        this.Header.SetInstance(this.DrawingId);
        this.Header.Write(writer);
        NumberIo.Write(writer, this.ShapeCount);
        NumberIo.Write(writer, this.LastShapeId);
    }
    public DrawingGroup()
    {
        this.header = new OfficeArtRecordHeader();
        this.drawingId = -1;
    }
}
