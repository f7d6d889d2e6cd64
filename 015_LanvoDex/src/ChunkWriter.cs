/*
 * Concatenates byte chunks into one buffer and tracks each chunk's cumulative end offset, then
 * packs the buffer, chunk count, offsets and flag byte into a SymbolRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 

internal class ChunkWriter
{
	private System.IO.MemoryStream stream;

	private int length;

	private byte flags;

	private System.Collections.Generic.List<int> offsets;

	public ChunkWriter(byte flags)
	{
		offsets = new System.Collections.Generic.List<int>();
		stream = new System.IO.MemoryStream();
		this.flags = flags;
	}

	public void Write(byte[] data)
	{
		if (offsets.Count == 0)
		{
			offsets.Add(0);
		}
		stream.Write(data, 0, data.Length);
		length += data.Length;
		// Writes of 3 then 5 bytes leave offsets [0, 3, 8], so Build reports a count of 2.
		offsets.Add(length);
	}

	public SymbolRecord Build()
	{
		SymbolRecord result = new SymbolRecord();
		stream.Close();
		result.Buffer(stream.ToArray());
		result.Count(offsets.Count - 1);
		result.Values(offsets.ToArray());
		result.Flags(flags);
		return result;
	}
}
