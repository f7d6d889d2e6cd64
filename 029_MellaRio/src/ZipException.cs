// Written from its callers (ZipArchive.cs, ZipEntry.cs): the error of a damaged zip archive (a short read, no
// end of central directory record, a wrong entry header or CRC), with or without a message.
using System;

internal class ZipException : Exception
{
	public ZipException()
	{
	}

	public ZipException(string message)
		: base(message)
	{
	}
}
