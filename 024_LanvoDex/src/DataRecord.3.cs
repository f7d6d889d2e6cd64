/*
 * Reads and writes a record laid out as the marker byte 2, a long Value and then an OperandBlock.
 * WriteTo uses the same field order as ReadFrom.
 */
using System;
using System.Web;
using System.IO;
using LanvoDex.Actions;

internal class DataRecord : RecordBase2
{
	private long value;

	private OperandBlock operand;

	internal long Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	internal OperandBlock Operand
	{
		get
		{
			return this.operand;
		}
		set
		{
			this.operand = value;
		}
	}

	public DataRecord()
	{
		this.operand = new OperandBlock();
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		if (2 != A_0.ReadByte())
		{
			throw new Exception(PdfNamedAction.b("", 19));
		}
		this.Value = BinaryCodec.hmx(A_0);
		// The block is created from the Value just read before it parses the rest of the stream,
		// so how it reads its contents depends on that value.
		this.Operand = new OperandBlock(this.Value);
		this.Operand.__n19581e27de7ced00ff1ce50b(A_0);
	}

	protected override void WriteTo(BinaryWriter A_0)
	{
		if (this.Operand == null)
		{
			throw new Exception(PdfNamedAction.b("", 0));
		}
		A_0.Write((byte)2);
		BinaryCodec.hmw(A_0, this.Value);
		this.Operand.__n19581e27de7ced00ff1ce50b(A_0);
	}
}
