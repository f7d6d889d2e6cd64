internal partial class SegmentRun : CMapSubtable {
	/// <summary>
	/// IsSupported accepts only kind 3 paired with flag 0.
	/// </summary>
	private readonly int kindCode;
	private readonly int flagValue;

	public SegmentRun(IntKeyedSortedList entries, int offset, int kind, int flag) : base(entries, offset) {
		kindCode = kind;
		flagValue = flag;
	}

	public override bool IsSupported() {
		if (kindCode == 3) {
			return flagValue == 0;
		}
		return false;
	}

	/// <summary>
	/// Yields one record carrying kind, flag and the inherited table and format.
	/// </summary>
	protected override Envelope2[] GetRecords() {
		return new Envelope2[] {
			new EncodedTable(kindCode, flagValue, table, format)
		};
	}
}
