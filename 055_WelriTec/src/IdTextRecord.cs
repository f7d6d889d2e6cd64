/*
 * Pairs an integer id with a string; the stream constructor fills both through BinaryHelper calls
 * in id-then-text order, and Write emits them in that same order, rejecting a null stream.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class IdTextRecord
{
	private int id;

	private string text;

	private BinaryHelper binaryHelper = new BinaryHelper();

	internal int Id
	{
		get
		{
			return id;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
	}

	internal IdTextRecord(Stream stream)
	{
		byte[] array = new byte[4];
		id = binaryHelper.ᜀ(stream, array);
		text = binaryHelper.ᜁ(stream);
	}

	internal IdTextRecord(int id, string text)
	{
		this.id = id;
		this.text = text;
	}

	internal void Write(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		binaryHelper.ᜀ(stream, id);
		binaryHelper.ᜀ(stream, text);
	}
}
