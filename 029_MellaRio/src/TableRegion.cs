/// <summary>
/// Creates a table-kind record on a sheet context, passing the context both as context and as the
/// object argument, and attaches a SheetRow shadow. CopyStateFrom only forwards to the base
/// CopyFrom.
/// </summary>
internal class TableRegion : CellStyle9
{
	internal TableRegion(SheetContext2 context)
		: base(context, RecordKind.Table, (object)context)
	{
		Shadow = new SheetRow(this);
	}

	internal void CopyStateFrom(TableRegion source, CopyOptions options)
	{
		CopyFrom(source, options);
	}
}
