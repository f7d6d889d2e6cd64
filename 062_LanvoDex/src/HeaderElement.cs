/*
 * A container record whose header must match flag 15, code 0 and id 61443. ReadHeader throws on a
 * mismatch, BuildRecord produces the same header for writing, and each child is read as a
 * GroupItemList.
 */
using System;
using System.IO;

internal class HeaderElement : RecordContainer {
	#region Methods.
	public static MatchCriteria CreateHeader() {
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(15);
		criteria.SetShortCode(0);
		criteria.SetIntId(61443);
		return criteria;
	}
	protected override void ReadHeader(BinaryReader A_0) {
		if (!MatchCriteria.Matches(CreateHeader(), A_0)) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
		}
	}
	protected override RecordHeader BuildRecord() {
		return CreateHeader().BuildEntry();
	}
	protected override Record CreateChild() {
		return new GroupItemList();
	}
	#endregion
}
