// Written from its callers: whether the pivot field shows subtotals. The pivot layout writers ask it of the field
// before adding the subtotal band (SheetRecordWriter.CollectChain: only for a field that is not the last on its axis; .16 and .8 the
// same). The field keeps its subtotal choice in flagSet.Flags, where IsLocked2() is the "no subtotals" state (Flags 0, and
// always so for the placeholder and for a data field).
internal partial class PivotField2
{
	internal bool HasTotals()
	{
		return !IsLocked2();
	}
}
