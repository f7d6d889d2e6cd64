/*
 * Stream helpers that move bytes through a 4096-byte buffer: CopyStream pumps one stream into
 * another until Read returns zero, ReadStreamBytes returns a stream's content as an array, and
 * ReadFileBytes loads a whole file opened with shared read access.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class StreamUtil
{
	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (destination == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		byte[] buffer = new byte[4096];
		int read = source.Read(buffer, 0, buffer.Length);
		while (read > 0)
		{
			destination.Write(buffer, 0, read);
			read = source.Read(buffer, 0, buffer.Length);
		}
	}

	internal static byte[] ReadStreamBytes(Stream stream, bool close)
	{
		// A nonzero Length sizes the array for one Read after rewinding; a zero Length falls back
		// to chunked reads into a MemoryStream.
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
			if (close)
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
		int read = stream.Read(array, 0, array.Length);
		while (read > 0)
		{
			memoryStream.Write(array, 0, read);
			read = stream.Read(array, 0, array.Length);
		}
		return memoryStream.ToArray();
	}

	internal static byte[] ReadFileBytes(string path)
	{
		byte[] result;
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			// The buffer is sized from the file length cast to int.
			result = new byte[(int)stream.Length];
			stream.Read(result, 0, result.Length);
		}
		return result;
	}
}
