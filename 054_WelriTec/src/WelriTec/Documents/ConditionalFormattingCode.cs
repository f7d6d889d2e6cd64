namespace WelriTec.Documents
{
	/// <summary>
	/// Parts of a table a conditional table style format applies to (bits in the order of the conditional format string).
	/// </summary>
	[System.Flags]
	public enum ConditionalFormattingCode
	{
		None = 0,
		LastRowLastCell = 1,
		LastRowFirstCell = 2,
		FirstRowLastCell = 4,
		FirstRowFirstCell = 8,
		EvenRowBanding = 16,
		OddRowBanding = 32,
		EvenColumnBanding = 64,
		OddColumnBanding = 128,
		LastColumn = 256,
		FirstColumn = 512,
		LastRow = 1024,
		FirstRow = 2048,
		WholeTable = 4096,
		// The same parts under the ECMA-376 table style override names (ST_TblStyleOverrideType) the WordML enum
		// converter EmptyMarker uses (TableStyleOverrideType): se/sw/ne/nw corner cells, band1 = odd, band2 = even bands.
		SECell = 1,
		SWCell = 2,
		NECell = 4,
		NWCell = 8,
		Band2Horz = 16,
		Band1Horz = 32,
		Band2Vert = 64,
		Band1Vert = 128,
		LastCol = 256,
		FirstCol = 512
	}
}
