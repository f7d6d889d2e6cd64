/*
 * Supplies input either from a file path or from an in-memory byte array, whichever constructor
 * was used. A non-empty file name takes precedence, so the stream and length come from disk;
 * otherwise the supplied array is read.
 */
using System.IO;

internal class FileOrBytesSource : aye
{
	private readonly string fileName;

	private readonly byte[] data;

	public FileOrBytesSource(string fileName)
	{
		this.fileName = fileName;
	}

	public FileOrBytesSource(byte[] data)
	{
		this.data = data;
	}

	public string FileName()
	{
		return fileName;
	}

	public override Stream ᜁ()
	{
		if (!string.IsNullOrEmpty(FileName()))
		{
			return File.OpenRead(FileName());
		}
		return new MemoryStream(data);
	}

	public override int ᜂ()
	{
		if (ᜀ())
		{
			if (string.IsNullOrEmpty(FileName()))
			{
				return data.Length;
			}
			FileInfo fileInfo = new FileInfo(FileName());
			return (int)fileInfo.Length;
		}
		// With neither an existing file nor bytes, the length is reported as zero.
		return 0;
	}

	public override bool ᜀ()
	{
		if (FileName() == null)
		{
			return data != null;
		}
		// A missing file still counts as available when bytes were supplied.
		if (!File.Exists(FileName()))
		{
			return data != null;
		}
		return true;
	}
}
