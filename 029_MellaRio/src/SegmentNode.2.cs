/// <summary>
/// Describes a run of Length cells starting at Row and Column, possibly with attached data, and
/// decides whether the run directly after it on the same row can be merged into it.
/// </summary>
class CellWriteRecord
{
	internal int Row;
	internal int Column;
	internal EvaluationContext2 Source;
	internal System.Collections.ArrayList Children;
	internal RecordInfo Record;
	internal CellWriteRecord[] Items;
	internal CellReference2 Link;
	internal Cell4 Scope;

	internal int Length = 1;
	internal int Level = -1;

	public CellWriteRecord() {
	}

	/// <summary>
	/// True only when Record exists and its agoz and agpb equal Row and Column; a null Record gives
	/// false.
	/// </summary>
	internal bool MatchesStart() {
		if (this.Record == null) {
			return false;
		}
		if (this.Record.agoz != Row) {
			return false;
		}
		return this.Record.agpb == Column;
	}

	internal bool IsOutside() {
		if (this.Record == null) {
			return false;
		}
		if (this.Record.agoz != Row) {
			return true;
		}
		return (this.Record.agpb != Column);
	}

	/// <summary>
	/// Without a Record, the end is computed: Column 3 with Length 2 ends at column 4.
	/// </summary>
	internal int End() {
		if (null != this.Record) {
			return this.Record.agpc;
		}
		else
			return this.Column + this.Length - 1;
	}

	/// <summary>
	/// Complete means nothing is attached: Source is absent or its llo() is true, Record, Link,
	/// Scope and Items are null, and Children is null or empty.
	/// </summary>
	internal bool IsComplete() {
		if (Source != null && !Source.llo()) {
			return false;
		}
		if (Record != null) {
			return false;
		}
		if (Link != null) {
			return false;
		}
		if (Children != null && Children.Count > 0) {
			return false;
		}
		if (Scope != null) {
			return false;
		}
		return Items == null;
	}

	internal bool CanMergeWith(Worksheet2 A_0, CellWriteRecord A_1) {
		if (this.Row != A_1.Row) {
			return false;
		}
		// A_1 must start just past this run, e.g. Column 3 with Length 2 needs A_1.Column 5.
		if (Column + Length != A_1.Column) {
			return false;
		}
		if (!A_1.IsComplete()) {
			return false;
		}
		return Level == A_1.Level;
	}
}
