/*
 * Reads a record that must begin with the signature built by CreateSignature, followed by the
 * Payload and four trailer bytes; Write emits the Payload and then the saved trailer.
 */
using System;

internal class sprḣ : spr័
{
	internal sprỪ Payload;
	/// <summary>
	/// Starts as four zero bytes, so Write has a full trailer even before any Read.
	/// </summary>
	private byte[] trailer = new byte[4];
	public sprḣ()
	{
		Payload = new sprỪ();
	}
	public static MatchCriteria CreateSignature()
	{
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(0);
		criteria.SetShortCode((short)0);
		criteria.SetIntId(61457);
		criteria.SetLongId(4L);
		return criteria;
	}
	protected override void Read(System.IO.BinaryReader A_0)
	{
		// A header that fails the signature check throws before any Payload bytes are read.
		if (!MatchCriteria.Matches(CreateSignature(), A_0))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("㵰㱲㗴あ愶㥸〺戼ㅾ㙀İ㝂㍄搆ᕈഊ", 15));
		}
		Payload.ᜉ(A_0);
		trailer = A_0.ReadBytes(4);
	}
	protected override void Write(System.IO.BinaryWriter A_0)
	{
		Payload.ᜉ(A_0);
		A_0.Write(trailer);
	}
}
