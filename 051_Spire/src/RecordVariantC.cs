using MellaRio.File;

internal class RecordVariantC : DataRecord
{
    public RecordVariantC(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
    {
    }
}
