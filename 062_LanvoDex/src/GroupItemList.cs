/*
 * Lists the child records of a group and picks each child's type from the extent in the next
 * record header: 61443 yields a HeaderElement and 61444 a ShapeElement.
 */
using System;
using System.IO;

internal class GroupItemList : RecordList {
	#region Methods.
	public static MatchCriteria GetNextHeader(BinaryReader A_0) {
		// At end of stream there is no next record, so unset criteria are returned.
		if (A_0.BaseStream.Position == A_0.BaseStream.Length) {
			return MatchCriteria.CreateUnset();
		}
		RecordHeader header = new RecordHeader();
		header.Load(A_0);
		// Steps back over the 8 header bytes just loaded, so the chosen child reads its header
		// from the start.
		A_0.BaseStream.Position -= 8L;
		switch (header.Extent) {
			case 61443:
				return HeaderElement.CreateHeader();
			case 61444:
				return ShapeElement.CreateHeader();
			default:
				return MatchCriteria.CreateUnset();
		}
	}
	protected override void AddChildOfType(Int32 A_0) {
		switch (A_0) {
			case 61443:
				AddChild(new HeaderElement());
				return;
			case 61444:
				AddChild(new ShapeElement());
				return;
			// Any other extent aborts loading with an exception.
			default:
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
		}
	}
	#endregion
}
