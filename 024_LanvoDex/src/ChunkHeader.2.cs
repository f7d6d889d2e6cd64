/*
 * Reads and writes a five-value header in which only the second value, HeaderValue, can vary.
 * ReadContent requires the others to be 0, 64, 0 and 10 in that order and throws at the first
 * mismatch. WriteContent emits the same constants, so a written header reads back.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ChunkHeader : RecordBase
{
	internal int HeaderValue { get; set; }

	protected override void ReadContent(BinaryReader reader)
	{
		if (BinaryHelper.hnj(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}
		HeaderValue = BinaryHelper.hnj(reader);
		if (BinaryHelper.hnj(reader) != 64)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}
		if (BinaryHelper.hnj(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}
		if (BinaryHelper.hnj(reader) != 10)
		{
			throw new Exception(PdfNamedAction.b("", 15));
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, 0);
		BinaryHelper.hnh(writer, HeaderValue);
		BinaryHelper.hnh(writer, 64);
		BinaryHelper.hnh(writer, 0);
		BinaryHelper.hnh(writer, 10);
	}
}
