/*
 * Passes cell lookup and run access to the store from EnsureStore.
 */
using System;
using System.Collections;

internal partial class SheetRange : CellStyle9
{
	internal SheetRange(SheetContext2 A_0) : base(A_0, RecordKind.Range, A_0)
	{
	}

	public Segment LookupCell(int A_0, int A_1)
	{
		// GetOrAddSegment may add a segment, so a lookup can change the store.
		return EnsureStore().GetOrAddSegment(A_0, A_1);
	}

	public ArrayList GetTokens()
	{
		// The caller gets the live list itself.
		return EnsureStore().Runs;
	}

	internal void CopyFrom(SheetRange A_0, CopyOptions A_1)
	{
		base.CopyFrom(A_0, A_1);
	}
}
