/*
 * Fills header fields from a reader and builds a SectionDecoder only when the entry count is
 * nonzero.
 */
using System;

internal class SectionHeader
{
	private int flags;

	private ushort entryCount;

	private ushort reserved;

	private SectionDecoder decoder;

	public int Flags
	{
		get
		{
			return flags;
		}
	}

	public void Load(Section section, SectionReader reader)
	{
		reader.gui((long)section.aezr);
		flags = reader.guk();
		entryCount = reader.gun();
		reserved = reader.gun();
		// With zero entries no decoder is created, so Decoder returns null.
		if (entryCount > 0)
		{
			decoder = new SectionDecoder();
			decoder.afhv(section.aezr, entryCount, reader);
		}
	}

	public SectionDecoder Decoder
	{
		get
		{
			return decoder;
		}
	}
}
