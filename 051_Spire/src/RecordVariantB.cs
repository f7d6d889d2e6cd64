using MellaRio.File;

internal class RecordVariantB : DataRecord
{
	public RecordVariantB(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
	{
	}
}
