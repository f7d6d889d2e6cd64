/*
 * Reads and writes a record made of a marker byte that must equal 2, an offset, then a SprmBody
 * built from that offset.
 */
using System;
using System.IO;

internal class TableSprm : RecordBase
{
	private long offset;

	private SprmBody body;

	internal long Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	internal SprmBody Body
	{
		get
		{
			return this.body;
		}
		set
		{
			this.body = value;
		}
	}

	public TableSprm()
	{
		this.body = new SprmBody();
	}

	protected override void Read(BinaryReader A_0)
	{
		int errorIndex = 13;
		// Any other first byte aborts the read with an exception.
		if (2 != (int)A_0.ReadByte())
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.Decrypt("*P\a,oE}?\0+eA|\\;mRVEc+", errorIndex));
		}
		this.Offset = BinaryHelper.ReadUInt32(A_0);
		this.Body = new SprmBody(this.Offset);
		this.Body.ReadFrom(A_0);
	}

	protected override void Write(BinaryWriter A_0)
	{
		int errorIndex = 13;
		// A null Body is rejected before any byte is written, so no partial record reaches the
		// stream.
		if (this.Body == null)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.Decrypt("*P\a,oE}?\0+eA|\\;mRVEc+", errorIndex));
		}
		A_0.Write((byte)2);
		BinaryHelper.Write(A_0, this.Offset);
		this.Body.WriteTo(A_0);
	}
}
