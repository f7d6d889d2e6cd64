/*
 * Writes the central directory and end records of a ZIP archive to a stream that already holds the
 * entry data. WriteArchive has each included entry serialize its central directory record into
 * memory, copies that block to the output, and then works out where the directory started from the
 * stream position. It then builds the classic end record, preceded by a Zip64 record and locator
 * when the counts or offsets overflow the classic fields. When the output is a segmented
 * ZipContext, it patches segment numbers into both records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal static class ZipArchiveWriter
{
	public static bool WriteArchive(Stream output, ICollection<SequenceUpdater> entries, uint segmentCount, ArchiveFlag flag, string comment, ArchiveOptions options)
	{
		ZipContext context = output as ZipContext;
		if (context != null)
		{
			// Paired with SetContiguousWrite(false) after the last write.
			context.SetContiguousWrite(true);
		}
		long num = 0L;
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			foreach (SequenceUpdater entry in entries)
			{
				if (entry.IsIncluded())
				{
					entry.WriteCentralDirectoryEntry(memoryStream);
				}
			}
			byte[] array = memoryStream.ToArray();
			output.Write(array, 0, array.Length);
			num = (long)array.Length;
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
		ZipSourceStream sourceStream = output as ZipSourceStream;
		// The position after the directory is the stream end, and num2 is where the directory
		// began. For example, position 1000 after a 200-byte directory gives num2 800, and
		// directorySize works back to 200.
		long position = (sourceStream != null) ? sourceStream.GetComputedPosition() : output.Position;
		long num2 = position - num;
		uint currentSegment = (context != null) ? context.GetCurrentSegment() : 0u;
		long directorySize = position - num2;
		int num3 = CountEntries(entries);
		// Zip64 is used when it is forced, when 65535 or more entries are counted, or when the
		// directory size or start offset exceeds 0xFFFFFFFF. Never with such an archive throws
		// instead.
		bool flag2 = flag == ArchiveFlag.Always || num3 >= 65535 || directorySize > 4294967295L || num2 > 4294967295L;
		byte[] buf;
		if (flag2)
		{
			if (flag == ArchiveFlag.Never)
			{
				throw new CacheErrorBase("");
			}
			byte[] array2 = BuildZip64EndOfCentralDirectory(num2, position, num3, segmentCount);
			buf = BuildEndOfCentralDirectory(num2, position, flag, num3, comment, options);
			// The segment number goes into the Zip64 record's disk fields at bytes 16 and 20, and
			// into the locator, which starts at byte 56, at bytes 60 and 72.
			if (currentSegment != 0u)
			{
				uint segment = context.ComputeSegment(array2.Length + buf.Length);
				int offset = 16;
				Array.Copy(BitConverter.GetBytes(segment), 0, array2, offset, 4);
				offset += 4;
				Array.Copy(BitConverter.GetBytes(segment), 0, array2, offset, 4);
				offset = 60;
				Array.Copy(BitConverter.GetBytes(segment), 0, array2, offset, 4);
				offset += 4;
				offset += 8;
				Array.Copy(BitConverter.GetBytes(segment), 0, array2, offset, 4);
			}
			output.Write(array2, 0, array2.Length);
		}
		else
		{
			buf = BuildEndOfCentralDirectory(num2, position, flag, num3, comment, options);
		}
		if (currentSegment != 0u)
		{
			// The classic record holds its disk numbers as 16-bit fields at bytes 4 and 6, so the
			// segment number is cut to a ushort.
			ushort segmentNumber = (ushort)context.ComputeSegment(buf.Length);
			int offset2 = 4;
			Array.Copy(BitConverter.GetBytes(segmentNumber), 0, buf, offset2, 2);
			offset2 += 2;
			Array.Copy(BitConverter.GetBytes(segmentNumber), 0, buf, offset2, 2);
		}
		output.Write(buf, 0, buf.Length);
		if (context != null)
		{
			context.SetContiguousWrite(false);
		}
		return flag2;
	}

	private static Encoding GetEncoding(ArchiveOptions options, string text)
	{
		// Never and Always give a fixed encoding; any other choice tests whether the default
		// encoding can carry the text.
		switch (options.GetEncodingUsage())
		{
			case EncodingChoice.Never:
				return options.GetDefaultEncoding();
			case EncodingChoice.Always:
				return options.GetAlternateEncoding();
		}
		Encoding encoding = options.GetDefaultEncoding();
		if (text == null)
		{
			return encoding;
		}
		// If encoding and then decoding changes the text, as with a character the default encoding
		// cannot represent, the alternate encoding is returned.
		byte[] bytes = encoding.GetBytes(text);
		string @string = encoding.GetString(bytes, 0, bytes.Length);
		if (!@string.Equals(text))
		{
			return options.GetAlternateEncoding();
		}
		return encoding;
	}

	private static byte[] BuildEndOfCentralDirectory(long sheetOffset, long eofSub, ArchiveFlag mode, int recordCount, string comment, ArchiveOptions options)
	{
		Encoding encoding = GetEncoding(options, comment);
		// The fixed 22 bytes hold the signature, two 16-bit disk numbers, two 16-bit entry counts,
		// the 32-bit directory size and offset, and a 16-bit comment length.
		int num3 = 22;
		byte[] array4 = null;
		short num4 = 0;
		if (comment != null && comment.Length != 0)
		{
			array4 = encoding.GetBytes(comment);
			num4 = (short)array4.Length;
		}
		num3 += num4;
		byte[] array = new byte[num3];
		int num5 = 0;
		byte[] bytes = BitConverter.GetBytes(101010256u);
		Array.Copy(bytes, 0, array, num5, 4);
		num5 += 4;
		array[num5++] = 0;
		array[num5++] = 0;
		array[num5++] = 0;
		array[num5++] = 0;
		// 0xFFFF in both count fields defers to the Zip64 record. Otherwise the same count fills
		// both fields, low byte first, so 300 gives 2C 01.
		if (recordCount >= 65535 || mode == ArchiveFlag.Always)
		{
			for (int i = 0; i < 4; i++)
			{
				array[num5++] = byte.MaxValue;
			}
		}
		else
		{
			array[num5++] = (byte)(recordCount & 255);
			array[num5++] = (byte)((recordCount & 65280) >> 8);
			array[num5++] = (byte)(recordCount & 255);
			array[num5++] = (byte)((recordCount & 65280) >> 8);
		}
		long size = eofSub - sheetOffset;
		// If either value is too large for 32 bits, both size and offset become 0xFFFFFFFF.
		if (size >= 4294967295L || sheetOffset >= 4294967295L)
		{
			for (int i = 0; i < 8; i++)
			{
				array[num5++] = byte.MaxValue;
			}
		}
		else
		{
			array[num5++] = (byte)(size & 255L);
			array[num5++] = (byte)((size & 65280L) >> 8);
			array[num5++] = (byte)((size & 16711680L) >> 16);
			array[num5++] = (byte)((size & 4278190080L) >> 24);
			array[num5++] = (byte)(sheetOffset & 255L);
			array[num5++] = (byte)((sheetOffset & 65280L) >> 8);
			array[num5++] = (byte)((sheetOffset & 16711680L) >> 16);
			array[num5++] = (byte)((sheetOffset & 4278190080L) >> 24);
		}
		if (comment == null || comment.Length == 0)
		{
			array[num5++] = 0;
			array[num5++] = 0;
			return array;
		}
		if (num4 + num5 + 2 > array.Length)
		{
			num4 = (short)(array.Length - num5 - 2);
		}
		// A 3-byte comment gives the length bytes 03 00 and a 25-byte array.
		array[num5++] = (byte)(num4 & 255);
		array[num5++] = (byte)((num4 & 65280) >> 8);
		if (num4 != 0)
		{
			int j = 0;
			while (j < num4 && num5 + j < array.Length)
			{
				array[num5 + j] = array4[j];
				j++;
			}
			num5 += j;
		}
		return array;
	}

	private static byte[] BuildZip64EndOfCentralDirectory(long directoryOffset, long directoryEnd, int entryCount, uint segmentCount)
	{
		// The 76 bytes are a 56-byte Zip64 end record followed by a 20-byte locator.
		byte[] array = new byte[76];
		int num2 = 0;
		byte[] bytes = BitConverter.GetBytes(101075792u);
		Array.Copy(bytes, 0, array, num2, 4);
		num2 += 4;
		// Counts the 44 bytes of the record that follow this size field.
		long value = 44L;
		Array.Copy(BitConverter.GetBytes(value), 0, array, num2, 8);
		num2 += 8;
		array[num2++] = 45;
		array[num2++] = 0;
		array[num2++] = 45;
		array[num2++] = 0;
		int num3;
		for (num3 = 0; num3 < 8; num3++)
		{
			array[num2++] = 0;
		}
		long value2 = entryCount;
		Array.Copy(BitConverter.GetBytes(value2), 0, array, num2, 8);
		num2 += 8;
		Array.Copy(BitConverter.GetBytes(value2), 0, array, num2, 8);
		num2 += 8;
		long value3 = directoryEnd - directoryOffset;
		Array.Copy(BitConverter.GetBytes(value3), 0, array, num2, 8);
		num2 += 8;
		Array.Copy(BitConverter.GetBytes(directoryOffset), 0, array, num2, 8);
		num2 += 8;
		bytes = BitConverter.GetBytes(117853008u);
		Array.Copy(bytes, 0, array, num2, 4);
		num2 += 4;
		// Zero-based index of the last segment; a segmentCount of 0 also yields 0.
		uint value4 = (segmentCount != 0u) ? (segmentCount - 1u) : 0u;
		Array.Copy(BitConverter.GetBytes(value4), 0, array, num2, 4);
		num2 += 4;
		// The locator points at the Zip64 record, which WriteArchive writes at directoryEnd, right
		// after the directory.
		Array.Copy(BitConverter.GetBytes(directoryEnd), 0, array, num2, 8);
		num2 += 8;
		Array.Copy(BitConverter.GetBytes(segmentCount), 0, array, num2, 4);
		num2 += 4;
		return array;
	}

	private static int CountEntries(ICollection<SequenceUpdater> entries)
	{
		int num = 0;
		foreach (SequenceUpdater entry in entries)
		{
			if (entry.IsIncluded())
			{
				num++;
			}
		}
		return num;
	}
}
