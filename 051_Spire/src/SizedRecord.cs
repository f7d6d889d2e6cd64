using MellaRio.File;

internal class SizedRecord : DataRecord
{
    public SizedRecord(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
    {
    }

    public ushort RecordSize()
    {
        return BiffUtility.ano(this.Data(), 2);
    }
}
