/*
 * Reads a base stream and holds at most one record per exact runtime type in a Hashtable; adding a
 * record replaces any earlier one of the same type. WriteRecords copies the whole base stream to
 * the output, then appends every stored record. For five record kinds it also stores where each
 * one landed in the given LayoutOffsets.
 */
using System;
using System.IO;
using System.Collections;

// ReSharper disable once CheckNamespace
internal class RecordStore : BinaryReader
{
    // Fields
    private Hashtable records;

    // Methods
    public RecordStore(Stream stream) : base(stream)
    {
        this.records = new Hashtable();
    }

    public RecordBase GetRecord(Type type)
    {
        // Lookup is by exact type, so a subclass stored under its own type is not found through
        // its base type; a missing type yields null.
        return (RecordBase)this.records[type];
    }
    
    public void AddRecord(RecordBase record)
    {
        this.records[record.GetType()] = record;
    }

    public void WriteRecords(LayoutOffsets offsets, Stream output)
    {
        BinaryWriter writer = new BinaryWriter(output);
        this.BaseStream.Position = 0L;
    
        // Records follow the copied bytes; the int cast limits the copy to lengths up to
        // int.MaxValue.
        writer.Write(this.ReadBytes((int)this.BaseStream.Length));
        // Hashtable enumeration order is not defined, so the order of records in the output is not
        // fixed.
        foreach (RecordBase marker in this.records.Values)
        {
            long position = writer.BaseStream.Position;
            marker.__n06de973bb45531d52cdbd483(writer);
            this.UpdateOffsets(offsets, marker, position, writer.BaseStream.Position - position);
        }
    }

    private void UpdateOffsets(LayoutOffsets offsets, RecordBase record, long position, long length)
    {
        // Subclasses match too; other record types are written without an offset entry, and
        // ListRecord stores only its position.
        if (record is BorderRecord)
        {
            offsets.abwg = position;
            offsets.abwh = length;
        }
        else if (record is StyleRecord)
        {
            offsets.abwe = position;
            offsets.abwf = length;
        }
        else if (record is ListRecord)
        {
            offsets.abxu = position;
        }
        else if (record is SpacingRecord)
        {
            offsets.abvs = position;
            offsets.abvt = length;
        }
        else if (record is IndentRecord)
        {
            offsets.abwk = position;
            offsets.abwl = length;
        }
    }
}
