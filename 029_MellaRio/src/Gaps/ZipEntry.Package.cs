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

	internal DateTime DateModified
	{
		get { return m_dateModified; }
		set { m_dateModified = value; }
	}
}
