using System.Collections;
using System.IO;

using LanvoDex.General.Paper.Base.Zip;

internal class ZipReader
{
	private readonly ZipArchive archive;
	private readonly IEnumerator entries;

	public ZipReader(Stream input)
	{
		this.archive = ZipArchive.pia(input);
		this.entries = ((IEnumerable)this.archive).GetEnumerator();
	}

	public string EntryName()
	{
		return this.CurrentEntry().atoe();
	}

	private ZipEntry CurrentEntry()
	{
		// Valid only after MoveNext has returned true; before that or past the end, Current throws
		// InvalidOperationException.
		return (ZipEntry)this.entries.Current;
	}

	public bool MoveNext()
	{
		return this.entries.MoveNext();
	}

	public MemoryStream ReadEntry()
	{
		MemoryStream memoryStream;
		memoryStream = new MemoryStream();
		this.CopyEntryTo(memoryStream);
		// Rewound so the caller reads the entry from its start.
		memoryStream.Position = 0L;
		return memoryStream;
	}

	public void CopyEntryTo(Stream destination)
	{
		this.CurrentEntry().atpt(destination);
	}
}
