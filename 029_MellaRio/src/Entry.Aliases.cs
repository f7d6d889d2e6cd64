// Written from its callers: the names under which the other rendering of the cell format extension list
// (RecordCollection3 in MellaRio.Core.Spreadsheet.Collections, Collections/CellFormatRecord2.cs, and its writer SizeEncoder)
// names EntryCollection5's entry and key: DrawingNode is Entry (mqz its Key, mra its Value), FieldId is ChartType3.
global using DrawingNode = global::Entry;
global using FieldId = global::ChartType3;

internal partial class Entry
{
	internal ChartType3 mqz
	{
		get { return Key; }
		set { Key = value; }
	}

	internal object mra
	{
		get { return Value; }
		set { Value = value; }
	}
}
