// The zip package writer the .xlsx writers name ArchiveWriter: a stream whose entries go into a ZipArchive, written out at the end.
using System;
using System.IO;
using Spire.Compression;

internal class ArchiveWriter : Stream
{
	private Stream output;

	private ZipArchive archive;

	private ZipEntry currentEntry;

	private MemoryStream currentData;

	private ArchiveFlag zip64Option;

	internal ArchiveWriter(Stream output)
	{
		this.output = output;
		this.archive = new ZipArchive();
	}

	internal void aups(CompressionLevel2 level)
	{
		archive.CompressionSetting = (CompressionLevel)level;
	}

	internal void SetCompressionLevel(CompressionLevel2 level)
	{
		aups(level);
	}

	// The ZIP64 choice; the archive writes ZIP64 for no entry either way.
	internal void aups(ArchiveFlag flag)
	{
		zip64Option = flag;
	}

	internal void SetFlag(ArchiveFlag flag)
	{
		aups(flag);
	}

	internal ZipEntry aupw(string name)
	{
		auqo();
		currentData = new MemoryStream();
		currentEntry = archive.AddEntry(name, currentData, true, FileAttributes.Normal);
		return currentEntry;
	}

	internal ZipEntry CreateFile(string name)
	{
		return aupw(name);
	}

	// Closes the entry being written: its data is what was written since aupw.
	// The names the callers of the other rendering (typed PackageWriter3 there) use.
	internal void ausa(CompressionLevel2 level)
	{
		aups(level);
	}

	internal void ausa(ArchiveFlag flag)
	{
		aups(flag);
	}

	internal void SetOption(CompressionLevel2 level)
	{
		aups(level);
	}

	internal void SetOption(ArchiveFlag flag)
	{
		aups(flag);
	}

	internal void SetLevel(CompressionLevel2 level)
	{
		aups(level);
	}

	internal void SetCompression(CompressionLevel2 level)
	{
		aups(level);
	}

	internal void SetCompression(ArchiveFlag flag)
	{
		aups(flag);
	}

	internal ZipEntry ause(string name)
	{
		return aupw(name);
	}

	internal ZipEntry AddEntry(string name)
	{
		return aupw(name);
	}

	internal ZipEntry CreateEntry(string name)
	{
		return aupw(name);
	}

	internal void CloseEntry()
	{
		auqo();
	}

	internal void ausv()
	{
		auqn();
	}

	internal void auqo()
	{
		if (currentEntry == null)
		{
			return;
		}
		currentEntry.SetDataStream(currentData, true);
		currentEntry = null;
		currentData = null;
	}

	internal void auqn()
	{
		auqo();
		archive.SaveToStream(output, false);
		output.Flush();
	}

	internal void Finish()
	{
		auqn();
	}

	public override bool CanRead
	{
		get { return false; }
	}

	public override bool CanSeek
	{
		get { return false; }
	}

	public override bool CanWrite
	{
		get { return true; }
	}

	public override long Length
	{
		get { return currentData == null ? 0L : currentData.Length; }
	}

	public override long Position
	{
		get { return currentData == null ? 0L : currentData.Position; }
		set { throw new NotSupportedException(); }
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		currentData.Write(buffer, offset, count);
	}

	public override void Flush()
	{
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}
}

// Compression levels callers give the package writer, on the zip archive's own scale (Spire.Compression.CompressionLevel).
internal enum CompressionLevel2
{
	NoCompression = 0,
	BestSpeed = 1,
	Normal = 5,
	Best = 9,
	BestCompression = 9,
	// The default level, and the name the deflate-method callers pass (deflate at the default level).
	Default = 5,
	Deflate = 5
}

// Whether the package writer uses ZIP64 records.
internal enum ArchiveFlag
{
	None,
	Default = None,
	Never,
	Always
}
