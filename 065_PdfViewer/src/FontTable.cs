/*
 * Ties a table object to a named entry: if the source's bhn map holds the tag, that entry is
 * reused, otherwise a new one is made, and either way the entry's Data points back to the table.
 * Clone gives the copy its own fresh entry. ComputeChecksum sums the data as big-endian 32-bit
 * words.
 */
using System;

internal class FontTable : Spire.PdfViewer.SL.Misc.ICloneable
{
	internal ByteReader store;
	public TagEntry entry;
	private string tagName;
	public FontTable(ByteReader source, string tag)
	{
		store = source;
		tagName = tag;
		if (source == null || !source.bhn.ContainsKey(tag))
		{
			entry = new TagEntry(tag);
			entry.Data = this;
			return;
		}

		entry = source.bhn[tag];
		entry.Data = this;
	}
	public object Clone()
	{
		return CloneCore();
	}
	protected virtual FontTable CloneCore()
	{
		// MemberwiseClone is shallow, so the copy shares entry and store with this table. The copy
		// is then given its own entry.
		FontTable copy = (FontTable)this.MemberwiseClone();
		copy.entry = new TagEntry(tagName);
		copy.entry.Flags = 0;
		copy.entry.Data = copy;
		return copy;
	}

	public ByteReader Store()
	{
		return store;
	}
	public virtual void SyncState()
	{
	}
	public virtual void WriteTo(FourCcWriter writer)
	{
	}
	public static uint ComputeChecksum(byte[] data)
	{
		uint sum0 = 0;
		uint sum1 = 0;
		uint sum2 = 0;
		uint sum3 = 0;
		int length = data.Length;
		for (int index = 0; index < length; index += 4)
		{
			sum0 += data[index];
			sum1 += data[index + 1];
			sum2 += data[index + 2];
			sum3 += data[index + 3];
		}
		// Shifting each lane sum once gives the same result as adding every four-byte word,
		// because uint addition wraps modulo 2^32.
		return (sum0 << 24) + (sum1 << 16) + (sum2 << 8) + sum3;
	}
}
