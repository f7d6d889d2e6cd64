/*
 * Reads and writes a record made of a first byte that must be 2, a 32-bit unsigned offset and a
 * DataBlock. Read throws on any other first byte, and Write throws when no data block is set.
 */
using System;
using System.IO;

using LanvoDex.Actions;

internal partial class ObjectRecord : RecordBase
{
	internal long GetOffset()
	{
		return offset;
	}

	internal void SetOffset(long A_0)
	{
		this.offset = A_0;
	}

	internal DataBlock GetData()
	{
		return data;
	}

	internal void SetData(DataBlock A_0)
	{
		this.data = A_0;
	}

	public ObjectRecord()
	{
		this.data = new DataBlock();
	}

	protected override void Read(BinaryReader A_0)
	{
		int num = 10;
		if (2 != A_0.ReadByte())
		{
			throw new Exception(PdfNamedAction.DecryptString("蔾ऀ", num));
		}
		SetOffset(BinaryHelper.ReadUInt32(A_0));
		// The block is created with the offset before it reads its own bytes.
		SetData(new DataBlock(GetOffset()));
		GetData().ReadFrom(A_0);
	}

	protected override void Write(BinaryWriter A_0)
	{
		int num = 9;
		if (GetData() == null)
		{
			throw new Exception(PdfNamedAction.DecryptString("蠾ऀ", num));
		}
		A_0.Write((byte)2);
		BinaryHelper.Write(A_0, GetOffset());
		GetData().WriteTo(A_0);
	}
}
