/*
 * Reuses the base header layout but rejects any embedded record whose second checked value is not
 * 61463.
 */
using LanvoDex.Actions;
using System;

internal class ExtendedHeaderRecord : HeaderRecord
{
	protected override void Validate()
	{
		if (GetRecord().xsc() != 0 || GetRecord().xsa() != 61463 || GetRecord().xrz() != 0 || GetRecord().xsb() != 8L)
		{
			throw new Exception(PdfNamedAction.b("", 18));
		}
	}
}
