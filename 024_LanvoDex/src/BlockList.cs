/*
 * Reads and writes a fixed-size block holding a list of offsets, a list of short items and a count
 * stored at byte offset 511. The offsets list has one entry more than the count, and the items
 * list has exactly count entries. WriteTo checks both rules before writing, then zero-pads so the
 * count lands at offset 511.
 */
using System.Collections;
using System.IO;

internal class BlockList : RecordBase
{
    private const int ErrorKey = 16;

    private ArrayList primaryItems;
    private ArrayList secondaryItems;
    private short recordCount;

    internal ArrayList GetPrimaryItems() { return primaryItems; }
    internal ArrayList GetSecondaryItems() { return secondaryItems; }
    internal short GetRecordCount() { return recordCount; }
    internal void SetRecordCount(short value) { recordCount = value; }

    protected override void ReadFrom(BinaryReader reader)
    {
        // Jumps to offset 511 to read the count, then moves back 512, which returns to the block
        // start when that read consumes one byte.
        reader.BaseStream.Position += 511L;
        SetRecordCount(BinaryCodec.fkh(reader));
        reader.BaseStream.Position -= 512L;

        short secondaryIndex = 0;
        // Uses <= so that count + 1 offsets are read, matching the extra offset WriteTo requires.
        while (secondaryIndex <= GetRecordCount())
        {
            GetSecondaryItems().Add(BinaryCodec.fki(reader));
            secondaryIndex++;
        }

        short primaryIndex = 0;
        while (primaryIndex < GetRecordCount())
        {
            GetPrimaryItems().Add(BinaryCodec.fkh(reader));
            primaryIndex++;
        }
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        if (GetSecondaryItems().Count - 1 != GetPrimaryItems().Count)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", ErrorKey));
        }

        if (GetPrimaryItems().Count != GetRecordCount())
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", ErrorKey));
        }

        long start = writer.BaseStream.Position;

        // Unboxing requires each entry to be a boxed long here and a boxed short in the next loop;
        // any other boxed type makes the cast throw.
        foreach (long offset in GetSecondaryItems())
        {
            BinaryCodec.fkh(writer, offset);
        }

        foreach (short item in GetPrimaryItems())
        {
            BinaryCodec.fkh(writer, item);
        }

        short written = (short)(writer.BaseStream.Position - start);
        // Content reaching offset 511 would overlap the count, so it is rejected; otherwise the
        // gap up to 511 is zero-filled.
        if (written >= 511)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", ErrorKey));
        }

        writer.Write(new byte[511 - written]);
        BinaryCodec.fkh(writer, GetRecordCount());
    }

    public BlockList()
    {
        primaryItems = new ArrayList();
        secondaryItems = new ArrayList();
    }
}
