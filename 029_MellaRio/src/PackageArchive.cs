// The zip package the .xlsx readers open (PackageArchive): a ZipArchive read from a stream, its entries found by name.
using System;
using System.Collections;
using System.IO;

internal class PackageArchive : IEnumerable
{
	private ZipArchive archive;

	private PackageArchive(ZipArchive archive)
	{
		this.archive = archive;
	}

	internal static PackageArchive faw(Stream stream)
	{
		ZipArchive archive = new ZipArchive();
		archive.LoadFromStream(stream, false);
		return new PackageArchive(archive);
	}

	internal static PackageArchive fromStream(Stream stream)
	{
		return faw(stream);
	}

	internal static PackageArchive Open(Stream stream)
	{
		return faw(stream);
	}

	// The names the callers of the RecordTable6 rendering use (RecordTable6 is a global alias of PackageArchive).
	internal static PackageArchive fdk(Stream stream)
	{
		return faw(stream);
	}

	internal ZipEntry ffk(string name)
	{
		return fcw(name);
	}

	internal ZipEntry GetEntry(string name)
	{
		return fcw(name);
	}

	internal ZipEntry fer(int index)
	{
		return archive[index];
	}

	internal int ffm()
	{
		return archive.Count;
	}

	internal int fdp(string name, bool ignoreCase)
	{
		return fbb(name, ignoreCase);
	}

	internal Stream fer(ZipEntry entry)
	{
		return fcd(entry);
	}

	internal Stream OpenEntry(ZipEntry entry)
	{
		return fcd(entry);
	}

	internal Stream OpenEntryStream(ZipEntry entry)
	{
		return fcd(entry);
	}

	internal Stream GetEntryStream(ZipEntry entry)
	{
		return fcd(entry);
	}

	internal void ffj()
	{
		fcv();
	}

	internal ZipEntry fcw(string name)
	{
		return archive[name];
	}

	internal ZipEntry FindEntry(string name)
	{
		return fcw(name);
	}

	internal int fbb(string name, bool ignoreCase)
	{
		for (int i = 0; i < archive.Count; i++)
		{
			if (string.Compare(archive[i].Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	internal int IndexOf(string name, bool ignoreCase)
	{
		return fbb(name, ignoreCase);
	}

	// A stream of its own over the entry's data, so the caller may close it and the entry be read again.
	internal Stream fcd(ZipEntry entry)
	{
		Stream data = ZipEntry.CopyToMemoryStream(entry.DataStream);
		if (data == null)
		{
			return new MemoryStream();
		}
		data.Position = 0L;
		return data;
	}

	internal Stream GetStreamData(ZipEntry entry)
	{
		return fcd(entry);
	}

	internal Stream OpenStream(ZipEntry entry)
	{
		return fcd(entry);
	}

	public IEnumerator GetEnumerator()
	{
		ArrayList entries = new ArrayList(archive.Count);
		for (int i = 0; i < archive.Count; i++)
		{
			entries.Add(archive[i]);
		}
		return entries.GetEnumerator();
	}

	internal void fcv()
	{
		archive.Dispose();
	}

	internal void Close()
	{
		fcv();
	}
}
