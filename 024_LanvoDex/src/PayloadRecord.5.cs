/*
 * Reads and writes a payload entry framed as a marker byte 2, an id, then the Payload's own
 * serialized body; Read replaces the empty Payload made by the constructor.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal partial class PayloadRecord : RecordBase
{
	internal long Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	internal Payload Data
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	public PayloadRecord()
	{
		this.data = new Payload();
	}

	protected override void Read(BinaryReader reader)
	{
		int num = 5;
		// Any marker other than 2 aborts the read before the id is consumed.
		if (2 != reader.ReadByte())
		{
			throw new Exception(PdfNamedAction.b("", num));
		}
		this.Id = BinaryHelper.hui(reader);
		this.Data = new Payload(this.Id);
		this.Data.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		int num = 2;
		if (this.Data == null)
		{
			throw new Exception(PdfNamedAction.b("", num));
		}
		writer.Write((byte)2);
		// The marker and id are written in the same order Read expects them.
		BinaryHelper.huh(writer, this.Id);
		this.Data.__n06de973bb45531d52cdbd483(writer);
	}
}
