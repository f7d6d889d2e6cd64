/*
 * Loads every entry of an archive stream into a registry, copying each entry's bytes into its own
 * content stream. WriteEntries later writes a first entry holding the ASCII mime type, then every
 * registered entry under its path without leading slashes.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

internal class DocumentArchive
{
	private readonly PluginRegistry eno = new PluginRegistry();

	public DocumentArchive()
	{
	}

	public DocumentArchive(string path)
	{
		// The file is closed once Load has copied all entry data into memory.
		using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			this.Load(stream);
		}
	}

	public DocumentArchive(Stream stream)
	{
		this.Load(stream);
	}

	private void Load(Stream stream)
	{
		ArchiveReader reader = new ArchiveReader(stream);
		while (reader.ReadNextEntry())
		{
			ArchiveEntry entry = new ArchiveEntry(ToEntryPath(reader.GetEntryName()));
			eno.Add(entry);
			reader.CopyEntryTo(entry.ContentStream);
			// Rewinds so later readers start at the first byte.
			entry.ContentStream.Position = 0L;
		}
	}

	public PluginRegistry Entries
	{
		get
		{
			return eno;
		}
	}

	public ArchiveEntry Find(string path)
	{
		return eno.Find(path);
	}

	public void WriteEntries(Stream stream, string mimeType)
	{
		ArchiveWriter writer = new ArchiveWriter(stream);
		writer.AddEntry(BookmarkStart.b("", 3), Encoding.ASCII.GetBytes(mimeType));
		foreach (ArchiveEntry entry in eno)
		{
			// Rewound because earlier reads may have left the position at the end.
			entry.ContentStream.Position = 0L;
			writer.AddEntry(TrimLeadingSlash(entry.FilePath), entry.ContentStream);
		}
		writer.Close();
	}

	private static string TrimLeadingSlash(string path)
	{
		string obj = path;
		char[] array = new char[1];
		array[0] = '/';
		// Removes every leading '/', so "//a" becomes "a".
		return obj.TrimStart(array);
	}

	internal static string ToEntryPath(string name)
	{
		return BookmarkStart.b("", 14) + name;
	}
}
