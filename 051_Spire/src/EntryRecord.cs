/*
 * Cell record that breaks its data into separate DateCellRecord objects, one per call, using
 * cellCount as a cursor over packed 6-byte entries that follow a 4-byte prefix.
 */
using System;
using System.Runtime.InteropServices;
using Spire.DataExport.CollectionEditors;

internal class EntryRecord : AbstractCellRecord
{
    public EntryRecord(ExportSessionBase A_0, ushort A_1, ushort A_2, byte[] A_3) : base(A_0, A_1, A_2, A_3) { }
    /// <summary>
    /// True once the end of the next entry, 4 + (cellCount + 1) * 6 bytes, reaches the record size;
    /// for a size of 16 it is false at cellCount 0 (10) and true at 1 (16).
    /// </summary>
    public override bool HasValue()
    {return 4 + (cellCount + 1) * Marshal.SizeOf(typeof(RecordHeader)) >= __n6b51d431df5d7f141cbececc();}
    public override CellValue __n5feceb66ffc86f38d952786c()
    {
        // Ten bytes: the two prefix words plus one 6-byte entry.
        const int CRECSIZE = 10; int cbRecord; byte[] abRecord; int w = 0;

        cbRecord = CRECSIZE;
        abRecord = new byte[cbRecord];
        try
        {
            unsafe
            {
                BiffUtility.WriteUInt16(abRecord, 0, BiffUtility.ano(Data(), 0));
                // The second prefix word is offset by the number of entries already taken.
                BiffUtility.WriteUInt16(abRecord, 2, (ushort)(BiffUtility.ano(Data(), 2) + cellCount));

                // Points at entry number cellCount, whose 6 bytes are copied to offset 4 of the
                // new record.
                fixed (byte* pb = &Data()[4 + cellCount * Marshal.SizeOf(typeof(RecordHeader))])
                fixed (byte* pbRecord = &abRecord[4])
                {
                    RecordHeader* ps = (RecordHeader*)pb;
                    RecordHeader* psRecord = (RecordHeader*)pbRecord;
                    *psRecord = *ps;
                }
            }

            // Advanced only after the copy succeeds, so a failure leaves the cursor unchanged.
            cellCount++;
            return new DateCellRecord(Sheet(), 638, (ushort)cbRecord, abRecord);
        }
        catch (Exception e) {throw new Exception(e.Message + HyperlinksCollectionEditor.b("", w));}
    }
    /// <summary>
    /// Pack=2 puts the int right after the ushort, so Marshal.SizeOf gives 6 and entries lie back
    /// to back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    private struct RecordHeader
    {
        public ushort Index;
        public int Value;
        public RecordHeader(ushort A_0, int A_1)
        {
            Index = A_0;
            Value = A_1;
        }
    }
}
