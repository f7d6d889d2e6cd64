/*
 * Reads or copies stream and file content into byte arrays, using either a 4096-byte buffer or a
 * single read sized to the length.
 */
using System;
using System.IO;

internal class StreamHelper2
{
	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		if (destination == null)
		{
			throw new ArgumentNullException();
		}
		byte[] array = new byte[4096];
		int num;
		while ((num = source.Read(array, 0, array.Length)) > 0)
		{
			destination.Write(array, 0, num);
		}
	}

	internal static byte[] ReadStreamBytes(Stream stream, bool closeStream)
	{
		// A stream that reports a nonzero length is read in one call into an array of that size. A
		// zero length falls through to the chunked loop, which collects everything into a
		// MemoryStream until Read returns 0.
		int length = (int)stream.Length;
		byte[] array = null;
		if (length != 0)
		{
			array = new byte[length];
			if (stream.CanSeek)
			{
				stream.Position = 0L;
			}
			stream.Read(array, 0, length);
			if (closeStream)
			{
				stream.Close();
			}
			return array;
		}
		if (stream.CanSeek)
		{
			stream.Position = 0L;
		}
		array = new byte[4096];
		MemoryStream memoryStream = new MemoryStream();
		int num;
		while ((num = stream.Read(array, 0, array.Length)) > 0)
		{
			memoryStream.Write(array, 0, num);
		}
		return memoryStream.ToArray();
	}

	internal static byte[] ReadFileBytes(string path)
	{
		byte[] result;
		// FileShare.Read lets other readers keep the file open while it is read.
		using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			result = new byte[(int)fileStream.Length];
			fileStream.Read(result, 0, result.Length);
		}
		return result;
	}
}
