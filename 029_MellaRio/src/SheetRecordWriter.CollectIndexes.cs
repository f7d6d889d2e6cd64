// Written from its caller: the cells a pivot format rule covers. WriteRow (SheetRecordWriter.CountEmptyCells) styles each
// {row, column} pair it gets for the rule; TraceOutline (SheetRecordWriter.TraceOutline) collects those pairs from the rule's filters
// (RecordFlags2.items, the SXFILT list it splits by axis) and the rule's own flags.
using System.Collections;

internal partial class SheetRecordWriter
{
	private ArrayList CollectIndexes(RecordFlags2 flags)
	{
		ArrayList result = new ArrayList();
		TraceOutline(flags.items, result, flags);
		return result;
	}
}
