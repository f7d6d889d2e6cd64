/*
 * Read first checks the stream against the criteria from CreateTrailer and throws on a mismatch.
 * It then loads a header and a 32-bit checksum. Write saves only the header and the checksum.
 */
using System;
using System.IO;

internal class TrailerRecord : Record {
	#region Fields.
	public RecordHeader Payload;
	internal long Checksum;
	#endregion
	
	#region Constructor (s).
	internal TrailerRecord() {
		Payload = new RecordHeader();
	}
	#endregion
	
	#region Methods.
	/// <summary>
	/// The trailer criteria combine flag 15, code 0, int id 61453 and long id 4.
	/// </summary>
	public static MatchCriteria CreateTrailer() {
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(0);
		criteria.AddShortFlag(15);
		criteria.SetShortCode(0);
		criteria.SetIntId(61453);
		criteria.SetLongId(4L);
		return criteria;
	}
	protected override void Read(BinaryReader A_0) {
		if (!MatchCriteria.Matches(CreateTrailer(), A_0)) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
		}
		Payload.Load(A_0);
		Checksum = BinaryHelper.ReadUInt32(A_0);
	}
	protected override void Write(BinaryWriter A_0) {
		Payload.Save(A_0);
		BinaryHelper.WriteUInt32(A_0, Checksum);
	}
	#endregion
}
