// The members the .xlsx package readers and writers call on a zip entry, under the names their renderings use.
using System;

internal partial class ZipEntry
{
	private DateTime m_dateModified = DateTime.Now;

	internal string fgz()
	{
		return Name;
	}

	internal string FileName()
	{
		return Name;
	}

	internal string GetArchivePath()
	{
		return Name;
	}

	internal System.IO.Stream Data()
	{
		return DataStream;
	}

	internal string Handler
	{
		get { return Name; }
	}

	internal long fgn()
	{
		return UncompressedSize;
	}

	internal long GetLength()
	{
		return UncompressedSize;
	}

	internal long Length
	{
		get { return UncompressedSize; }
	}

	internal bool fhp()
	{
		return IsDirectory;
	}

	internal bool IsStorage
	{
		get { return IsDirectory; }
	}

	internal void fgm(DateTime value)
	{
		m_dateModified = value;
	}

	// The names the callers of the ArchiveEntry rendering use (ArchiveEntry is a global alias of ZipEntry).
	internal string fjn()
	{
		return Name;
	}

	internal string GetName()
	{
		return Name;
	}

	internal long fjb()
	{
		return UncompressedSize;
	}

	internal long Size()
	{
		return UncompressedSize;
	}

	internal bool fkd()
	{
		return IsDirectory;
	}

	internal bool gym()
	{
		return IsDirectory;
	}

	internal void fja(DateTime value)
	{
		fgm(value);
	}

	internal void gwr(DateTime value)
	{
		fgm(value);
	}

	internal void SetDateTime(DateTime value)
	{
		fgm(value);
	}

	internal void SetLastModified(DateTime value)
	{
		fgm(value);
	}

	internal DateTime DateModified
	{
		get { return m_dateModified; }
		set { m_dateModified = value; }
	}
}
