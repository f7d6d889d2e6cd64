/*
 * Concatenates byte arrays and records each end offset, then packs the data, count, offsets and
 * flags into a SearchableTable.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class OffsetWriter
{
	private MemoryStream stream;

	private List<int> offsets = new List<int>();

	private int position;

	private byte flags;

	public OffsetWriter(byte flags)
	{
		this.stream = new MemoryStream();
		this.flags = flags;
	}

	public void Write(byte[] data)
	{
		if (this.offsets.Count == 0)
		{
			this.offsets.Add(0);
		}
		this.stream.Write(data, 0, data.Length);
		this.position += data.Length;
		this.offsets.Add(this.position);
	}

	public SearchableTable Finish()
	{
		SearchableTable table = new SearchableTable();
		this.stream.Close();
		table.Data(this.stream.ToArray());
		// Writes of 3 and 5 bytes give offsets [0,3,8] and so Length 2; with no writes, Length is
		// -1.
		table.Length(this.offsets.Count - 1);
		table.Offsets(this.offsets.ToArray());
		table.Flags(this.flags);
		return table;
	}
}
