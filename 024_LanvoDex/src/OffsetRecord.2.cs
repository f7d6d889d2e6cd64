/*
 * Reads and writes a record made of the marker byte 2, an offset and a payload. ReadFrom rejects
 * any other marker, builds the payload from the offset and lets the payload read its own bytes;
 * WriteTo emits the same three parts in the same order.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class OffsetRecord : Node
{
	[System.Runtime.CompilerServices.SpecialName]
	internal long GetOffset()
	{
		return this.anos;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOffset(long A_0)
	{
		this.anos = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PayloadValue GetPayload()
	{
		return this.anot;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPayload(PayloadValue A_0)
	{
		this.anot = A_0;
	}

	public OffsetRecord()
	{
		this.anot = new PayloadValue();
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		int zErrorId = 7;
		if (A_0.ReadByte() != 2)
		{
			throw new Exception(PdfNamedAction.b("", zErrorId));
		}
		this.SetOffset(BinaryHelper.hxh(A_0));
		// The payload is constructed from the offset just read, so the offset has to be set before
		// this line.
		this.SetPayload(new PayloadValue(this.GetOffset()));
		this.GetPayload().__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void WriteTo(BinaryWriter A_0)
	{
		int zErrorId = 19;
		if (this.GetPayload() == null)
		{
			throw new Exception(PdfNamedAction.b("", zErrorId));
		}
		A_0.Write((byte)2);
		BinaryHelper.hxg(A_0, this.GetOffset());
		this.GetPayload().__n06de973bb45531d52cdbd483(A_0);
	}
}
