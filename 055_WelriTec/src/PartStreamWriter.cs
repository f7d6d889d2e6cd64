/*
 * Writes one document part to an output stream from a table of named entries. WriteToStream picks
 * one of two paths. When the table holds a content entry, that entry is parsed as a package header
 * and its payload is copied out. Otherwise the part name selects a stored memory stream to copy,
 * or a nested table to save as a package. The entry table is state shared by every accessor and
 * can be replaced through SetEntryTable.
 */
using WelriTec;

internal class PartStreamWriter : PartWriterBase
{
	/// <summary>
	/// Entry table, read as a SortedList keyed by entry name; a key that is absent reads back as
	/// null.
	/// </summary>
	private BinaryInput entries;

	internal PartStreamWriter(BinaryInput entries)
		: this(0, entries)
	{
	}

	/// <summary>
	/// The one-argument constructor comes here with a format of 0, and the table is stored before
	/// the base call.
	/// </summary>
	internal PartStreamWriter(int format, BinaryInput entries)
	{
		this.entries = entries;
		base.ᜀ(format);
	}

	/// <summary>
	/// Prefix tests run in order and the first match wins; a name that matches none gets the final
	/// default.
	/// </summary>
	internal override string MapPartName(string partName)
	{
		if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			return BookmarkStart.b("", 14);
		}
		if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			return BookmarkStart.b("", 14);
		}
		if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			return BookmarkStart.b("", 14);
		}
		return BookmarkStart.b("", 14);
	}

	internal override string ResolveExtension(string partName)
	{
		// The mapped name is looked up first, and the prefix tests below run only when the lookup
		// returns the compared value.
		string contentType = ContentTypeResolver.ᜀ(MapPartName(partName));
		if (contentType != BookmarkStart.b("", 15))
		{
			return contentType;
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		if (partName.StartsWith(BookmarkStart.b("", 15)))
		{
			return BookmarkStart.b("", 15);
		}
		// Once every prefix test fails, a table with a content entry yields the lower-cased
		// extension of its package name, so a stored name ending ".XLSX" gives ".xlsx". An empty
		// name gives "".
		if (HasContent())
		{
			return System.IO.Path.GetExtension(ReadPackageName()).ToLower();
		}
		return BookmarkStart.b("", 15);
	}

	internal override void WriteToStream(System.IO.Stream output, string partName)
	{
		if (HasContent())
		{
			WriteEmbedded(output);
		}
		else
		{
			WriteParts(output, partName);
		}
	}

	/// <summary>
	/// Gives "" when the content stream is empty or the header's ᜁ is not 2; the reader rewinds the
	/// stream, so each call parses from offset 0.
	/// </summary>
	internal string ReadPackageName()
	{
		System.IO.BinaryReader reader = CreateReader();
		if (reader == null)
		{
			return "";
		}
		PackageHeader header = new PackageHeader(reader);
		if (header.ᜁ != 2)
		{
			return "";
		}
		return header.ᜂ;
	}

	private void WriteEmbedded(System.IO.Stream output)
	{
		System.IO.BinaryReader reader = CreateReader();
		if (reader == null)
		{
			return;
		}
		PackageHeader header = new PackageHeader(reader);
		if (header.ᜁ != 2)
		{
			// Without the expected header, the raw content is copied from offset 4, skipping its
			// first four bytes.
			ContentStream().Position = 4L;
			ArgumentValidator.ᜀ(ContentStream(), output);
			return;
		}
		// Only a ᜄ of 3 writes anything: ᜆ bytes are read from the position just after the header.
		if (header.ᜄ == 3)
		{
			byte[] buffer = new byte[header.ᜆ];
			reader.Read(buffer, 0, buffer.Length);
			output.Write(buffer, 0, buffer.Length);
		}
	}

	/// <summary>
	/// Returns null for an empty stream so callers can stop; otherwise it rewinds to 0 before
	/// wrapping the stream.
	/// </summary>
	private System.IO.BinaryReader CreateReader()
	{
		if (ContentStream().Length == 0L)
		{
			return null;
		}
		ContentStream().Position = 0L;
		return new System.IO.BinaryReader(ContentStream(), System.Text.Encoding.ASCII);
	}

	private void WriteParts(System.IO.Stream output, string partName)
	{
		System.IO.MemoryStream partStream = null;
		BinaryInput nested = null;
		// BinaryInput is used here as a SortedList, so missing keys give null, not an exception.
		System.Collections.SortedList table = entries;
		if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			System.IO.Stream source = table[BookmarkStart.b("", 14)] as System.IO.MemoryStream;
			StreamCopier.ᜀ(source);
		}
		else if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			partStream = new System.IO.MemoryStream();
			StreamCopier.ᜀ(table[BookmarkStart.b("", 14)] as System.IO.MemoryStream, partStream);
		}
		else if (partName.StartsWith(BookmarkStart.b("", 14)) || partName.StartsWith(BookmarkStart.b("", 14)))
		{
			partStream = table[BookmarkStart.b("", 14)] as System.IO.MemoryStream;
		}
		else if (partName.StartsWith(BookmarkStart.b("", 14)) || partName.StartsWith(BookmarkStart.b("", 14)) || partName.StartsWith(BookmarkStart.b("", 14)))
		{
			partStream = table[BookmarkStart.b("", 14)] as System.IO.MemoryStream;
		}
		else if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			partStream = table[BookmarkStart.b("", 14)] as System.IO.MemoryStream;
		}
		else if (partName.StartsWith(BookmarkStart.b("", 14)))
		{
			partStream = table[BookmarkStart.b("", 14)] as System.IO.MemoryStream;
		}
		else if (partName.StartsWith(BookmarkStart.b("", 14)) || partName.StartsWith(BookmarkStart.b("", 14)))
		{
			nested = table[BookmarkStart.b("", 14)] as BinaryInput;
		}
		// The chosen stream is rewound so it is copied in full, whatever its earlier position.
		if (partStream != null)
		{
			partStream.Position = 0L;
			ArgumentValidator.ᜀ(partStream, output);
			return;
		}
		// When no stream was chosen, including after the first branch, the nested table is saved
		// as a package, or the whole table if there is none.
		SaveEntries(output, nested ?? entries);
	}

	private static void SaveEntries(System.IO.Stream output, BinaryInput source)
	{
		PackageSaver saver = new PackageSaver(source);
		saver.ᜂ(output);
	}

	/// <summary>
	/// Each accessor casts the entry under a fixed key: a missing key gives null, and a value of
	/// another type throws InvalidCastException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal System.IO.MemoryStream BodyStream()
	{
		return (System.IO.MemoryStream)((System.Collections.SortedList)entries)[BookmarkStart.b("", 14)];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.IO.MemoryStream ThumbnailStream()
	{
		return (System.IO.MemoryStream)((System.Collections.SortedList)entries)[BookmarkStart.b("", 5)];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.IO.MemoryStream ContentStream()
	{
		return (System.IO.MemoryStream)((System.Collections.SortedList)entries)[BookmarkStart.b("", 8)];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.IO.MemoryStream StylesStream()
	{
		return (System.IO.MemoryStream)((System.Collections.SortedList)entries)[BookmarkStart.b("", 6)];
	}

	/// <summary>
	/// Chooses between the embedded-content path and the part-selection path in WriteToStream and
	/// ResolveExtension.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasContent()
	{
		return ContentStream() != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BinaryInput EntryTable()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEntryTable(BinaryInput value)
	{
		entries = value;
	}
}
