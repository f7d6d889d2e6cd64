/*
 * Reads and writes a fixed record of five values. Only the second value, Code, is free. Reading
 * throws unless the other four values are 0, 64, 0 and 10 in that order, and writing emits those
 * same constants around Code.
 */
using LanvoDex;
using System;
using System.IO;

internal class ChunkRecord : RecordBase
{
	private int code;

	internal int Code
	{
		get
		{
			return this.code;
		}
		set
		{
			this.code = value;
		}
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		int num = BinaryHelper.hwi(reader);
		if (num != 0)
		{
			throw new Exception("");
		}
		this.code = BinaryHelper.hwi(reader);
		int num2 = BinaryHelper.hwi(reader);
		if (num2 != 64)
		{
			throw new Exception("");
		}
		int num3 = BinaryHelper.hwi(reader);
		if (num3 != 0)
		{
			throw new Exception("");
		}
		int num4 = BinaryHelper.hwi(reader);
		if (num4 != 10)
		{
			throw new Exception("");
		}
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		BinaryHelper.hwg(writer, 0);
		BinaryHelper.hwg(writer, this.code);
		BinaryHelper.hwg(writer, 64);
		BinaryHelper.hwg(writer, 0);
		BinaryHelper.hwg(writer, 10);
	}
}
