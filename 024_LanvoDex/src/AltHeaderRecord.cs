/*
 * Header record variant whose check requires ykn to be 61463, keeping the base checks on yko, ykl
 * and ykm.
 */
using System;

internal class AltHeaderRecord : HeaderRecord
{
	protected override void ValidateHeader()
	{
		if (Header().yko() != 0 || Header().ykn() != 61463 || Header().ykl() != 0 || Header().ykm() != 8L)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
	}

	public AltHeaderRecord() { }
}
