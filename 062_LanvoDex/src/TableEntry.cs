/*
 * Reads a record that must begin with a fixed signature, followed by a header and a 32-bit length;
 * writing always emits a header rebuilt from that signature, then the length.
 */
using System;
using System.IO;

internal class TableEntry : TableRecord
{
    public TableHead header = new TableHead();

    public long length;

    public static MatchCriteria CreateSignature()
    {
        MatchCriteria result = new MatchCriteria();
        result.SetShortFlag(0);
        result.SetShortCode((short)0);
        result.SetIntId(61456);
        result.SetLongId(4L);
        return result;
    }

    protected override void Read(BinaryReader A_0)
    {
        // The signature is checked before anything is assigned; on a mismatch this throws and
        // leaves header and length as they were.
        if (!MatchCriteria.Matches(TableEntry.CreateSignature(), A_0))
        {
            throw new Exception("The LOGA wasn't recognized properly as a TrueType font file.");
        }
        this.header.Deserialize(A_0);
        this.length = TrueTypePdfFont.ReadUInt32(A_0);
    }

    protected override void Write(BinaryWriter A_0)
    {
        // Replaces any header read earlier, so only length carries over from Read.
        this.header = TableEntry.CreateSignature().BuildEntry();
        this.header.Serialize(A_0);
        TrueTypePdfFont.WriteUInt32(A_0, this.length);
    }
}
