// Exception the zip archive reader (ZipArchive, ArchiveFile, ZipEntry) throws on broken archive data or a failed CRC check.
using System;

internal class ArchiveException : Exception
{
	public ArchiveException(string message)
		: base(message)
	{
	}
}
