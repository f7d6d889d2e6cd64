/*
 * Holds an Escher record's body as an uninterpreted byte array. ReadContent allocates exactly the
 * header's length and reads into it, WriteContent writes the bytes back out, and Clone copies both
 * the bytes and the header.
 */
using System;
using System.IO;
using WelriTec;

internal class RawDataBlock : IEscherRecord
{
	private byte[] data;

	internal byte[] GetData()
	{
		return data;
	}

	internal void SetData(byte[] value)
	{
		data = value;
	}

	internal RawDataBlock(Document ownerDocument)
		: base(ownerDocument)
	{
	}

	protected override void ReadContent(Stream stream)
	{
		data = new byte[base.GetHeader().GetLength()];
		stream.Read(data, 0, base.GetHeader().GetLength());
	}

	protected override void WriteContent(Stream stream)
	{
		stream.Write(data, 0, data.Length);
	}

	internal override IEscherRecord Clone()
	{
		RawDataBlock obj = new RawDataBlock(document)
		{
			data = new byte[data.Length]
		};
		// The clone gets its own array, so changes to one copy's bytes do not reach the other.
		data.CopyTo(obj.data, 0);
		obj.SetHeader(base.GetHeader().Clone());
		obj.document = document;
		return obj;
	}

	internal override void Release()
	{
		base.Release();
		data = null;
	}
}
