/*
 * Writes named entries to an archive on the output stream through an ArchiveWriter. AddEntry
 * copies a source in 1 KB chunks, then flushes and calls auqo. Finish flushes and calls auqn once
 * the entries are written.
 */
using System;
using System.IO;

internal class ArchiveBuilder
{
	private readonly PackageArchive package;

	private readonly ArchiveWriter writer;

    internal ArchiveBuilder(Stream output)
	{
		writer = new ArchiveWriter(output);
		writer.aups(default(ArchiveFlag));
	}

    internal void AddEntry(string name, Stream source)
	{
		int num;
		byte[] array;

		ZipEntry entry = writer.aupw(name);
		entry.fgm(DateTime.Now);
		array = new byte[1024];
		// Read returns 0 at end of stream, and that empty chunk is still passed to Write before
		// the loop stops.
		do
		{
			num = source.Read(array, 0, array.Length);
			writer.Write(array, 0, num);
		}
		while (num > 0);
		writer.Flush();
		writer.auqo();
	}

	public void Finish()
	{
		writer.Flush();
        writer.auqn();
	}

	public void SetCompressionLevel(int level)
	{
		writer.aups((CompressionLevel2)level);
	}

}
