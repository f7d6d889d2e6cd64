/*
 * A range record whose header check accepts only style 0, level 0, extent 61463 and offset 8.
 */
using System;

internal class ExtendedHeaderRecord : RangeRecord {
	protected override void Validate() {
		if (GetInfo().Style != 0 || GetInfo().Extent != 61463 || GetInfo().Level != 0 || GetInfo().Offset != 8L) {
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
		}
	}
}
