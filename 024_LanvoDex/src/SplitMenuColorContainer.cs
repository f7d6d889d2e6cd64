/*
 * Reads and writes a record whose header has version 0, instance 4, record type 61726 and length
 * 16, followed by exactly four ColorEntry values. The header is checked on read and rebuilt from
 * the template on write.
 */
using System;
using System.Collections;
using System.IO;

internal partial class SplitMenuColorContainer : Record
{
	public OfficeArtRecordHeader Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}
	public ArrayList Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}
	public static HeaderTemplate CreateDefaultHeader()
	{
		HeaderTemplate template = new HeaderTemplate();
		template.SetVersion(0);
		template.SetInstance((short)4);
		template.SetRecordType(61726);
		template.SetLength(16L);
		return template;
	}
	protected override void ReadBody(BinaryReader reader)
	{
		if (!HeaderTemplate.Matches(SplitMenuColorContainer.CreateDefaultHeader(), reader))
		{
			throw new Exception("'OfficeArtSplitMenuColorContainer' structure is not valid");
		}
		Header.Read(reader);
		{
			ColorEntry entry;
			int i = 0;
			// Four entries are always read, whatever the header holds. They are appended to
			// whatever the list already contains.
			while (i < 4)
			{
				entry = new ColorEntry();
				entry.Read(reader);
				Entries.Add(entry);
				i = i + 1;
			}
		}
	}
	protected override void WriteBody(BinaryWriter writer)
	{
		this.Header = SplitMenuColorContainer.CreateDefaultHeader().ToRecordHeader();
		Header.Write(writer);
		// Entries must hold at least four ColorEntry items. Fewer makes the ArrayList indexer
		// throw, and any beyond the fourth are not written.
		for (int i = 0; i < 4; i++)
		{
			((ColorEntry)Entries[i]).Write(writer);
		}
	}
	public SplitMenuColorContainer()
	{
		header = new OfficeArtRecordHeader();
		entries = new ArrayList();
	}
}
