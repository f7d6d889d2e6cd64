using MellaRio.File;

internal class RecordVariantA : DataRecord
{
	public RecordVariantA(ExportSessionBase biff_curBook, ushort biffType, ushort biffLength, byte[] biffData) : base(biff_curBook, biffType, biffLength, biffData)
	{
	}
}
