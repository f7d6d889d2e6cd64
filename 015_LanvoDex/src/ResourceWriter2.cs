internal partial class ResourceWriter2
{
	/// <summary>
	/// Together with lastIndex, remembers the most recently resolved name so that repeated lookups
	/// of that name skip the item search.
	/// </summary>
	private string lastName;

	private int lastIndex;

	public ResourceWriter2()
	{
		items = new ItemCollection2();
		entries = new EntryList2();
		lastName = "";
		lastIndex = -1;
	}

	public void WriteOffsets(DocumentArchive archive)
	{
		// The item table is always read; the entry table is read only when its recorded length is
		// nonzero.
		archive.BaseReader().BaseStream.Seek(archive.Model().ItemTableOffset, System.IO.SeekOrigin.Begin);
		items.Load(archive.BaseReader());
		if (archive.Model().EntryTableLength != 0L)
		{
			archive.BaseReader().BaseStream.Seek(archive.Model().EntryTableOffset, System.IO.SeekOrigin.Begin);
			entries.Load(archive.BaseReader());
		}
	}

	public bool HasName(string name)
	{
		return lastName == name;
	}

	public int RegisterName(string name, string data)
	{
		if (HasName(name))
		{
			return lastIndex;
		}
		int num = items.IndexOfName(name);
		if (num != -1)
		{
			lastName = name;
			lastIndex = num;
			return num;
		}
		// A new record's index comes straight from Add, and the lastName cache is not updated on
		// this path.
		FontRecord2 record = FontRecord2.CreateDefault();
		record.EncodeName(data);
		record.FaceName(name);
		return items.Items().Add(record);
	}

	public int WriteEntry(FontMetrics font)
	{
		int num4 = 4;
		if (HasName(font.Typeface().GetFamilyName()))
		{
			return lastIndex;
		}
		int num = items.IndexOfName(font.Typeface().GetFamilyName());
		if (num == -1)
		{
			System.IO.Stream memoryStream = new System.IO.MemoryStream();
			System.IO.Stream v = font.Typeface().GetFontFile().OpenStream();
			try
			{
				ResourceTable obj = FontCodec.ParseFontFile(v, (uint)v.Length);
				// When the font file cannot be parsed, a fallback name is registered instead and
				// no entry is written.
				if (obj == null)
				{
					return RegisterName(LanvoDex.Actions.PdfNamedAction.b("", num4), "");
				}
				num = items.Add3(obj);
				FlagsRecord record = new FlagsRecord();
				record.IsReadOnly(obj.Mode == 1);
				record.IsHidden(obj.Seed > 500u);
				record.Length(4294967295L);
				record.Level((short)num);
				System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);
				// Entry data is the serialized table followed by the whole font file, copied after
				// rewinding the source; the result is rewound so readers start at its beginning.
				obj.WriteTo(writer);
				v.Seek(0L, System.IO.SeekOrigin.Begin);
				DataUtilities.CopyStream(v, memoryStream);
				memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
				record.Data = memoryStream;
				entries.Entries().Add(record);
			}
			finally
			{
				if (v != null)
				{
					((System.IDisposable)v).Dispose();
				}
			}
		}
		lastName = font.Typeface().GetFamilyName();
		lastIndex = num;
		return num;
	}

	public void WriteHeader(DocumentArchive archive)
	{
		// Items are recorded first, then entries are serialized to the temp writer before being
		// recorded.
		archive.RecordEntry(items);
		entries.WriteEntries(archive.TempWriter());
		archive.RecordEntry(entries);
	}
}
