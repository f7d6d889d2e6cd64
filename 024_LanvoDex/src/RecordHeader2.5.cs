using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordHeader2 : RecordBase
{
	private int value;

	internal int Value() => this.value;

	internal void Value(int value)
	{
		this.value = value;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (BinaryHelper.hth(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("", 1));
		}
		this.value = BinaryHelper.hth(reader);
		if (BinaryHelper.hth(reader) != 64)
		{
			throw new Exception(PdfNamedAction.b("", 1));
		}
		if (BinaryHelper.hth(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("", 1));
		}
		if (BinaryHelper.hth(reader) != 10)
		{
			throw new Exception(PdfNamedAction.b("", 1));
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, 0);
		BinaryHelper.htf(writer, this.value);
		BinaryHelper.htf(writer, 64);
		BinaryHelper.htf(writer, 0);
		BinaryHelper.htf(writer, 10);
	}
}
