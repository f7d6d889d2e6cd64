/*
 * Finishes a ZIP archive at the stream's current position. It writes central-directory headers for
 * qualifying entries, then the end-of-central-directory record. A ZIP64 end record and locator
 * come first when ZIP64 is forced, or when counts, sizes or offsets overflow the classic fields.
 * Only entries whose fkl() is true are written, and CountEntries applies the same test, so the
 * header loop and the count stay in step. For segmented ArchiveState output, values from kgd are
 * patched into disk-number fields before writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal static class ZipArchiveWriter
{
	/// <summary>
	/// Returns whether ZIP64 records were written. Headers are buffered in memory first, so the
	/// directory's byte size is known before the end records are built.
	/// </summary>
	public static bool WriteZipArchive(Stream output, ICollection<ArchiveEntry> entries, uint diskCount, TrendType2 zip64Mode, string comment, ObjectAdapter adapter)
	{
		ArchiveState archiveState = output as ArchiveState;
		if (archiveState != null)
		{
			archiveState.kge(true);
		}
		long directorySize = 0L;
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			foreach (ArchiveEntry item in entries)
			{
				if (item.fkl())
				{
					item.WriteHeader(memoryStream);
				}
			}
			byte[] array = memoryStream.ToArray();
			output.Write(array, 0, array.Length);
			directorySize = array.Length;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		SegmentStream segmentStream = output as SegmentStream;
		// A SegmentStream reports its position through arfv() rather than Position. For example, a
		// position of 5000 after a 300-byte directory gives a directory start of 4700.
		long position = (segmentStream != null) ? segmentStream.arfv() : output.Position;
		long directoryStart = position - directorySize;
		uint segment = (archiveState != null) ? archiveState.kgf() : 0u;
		long size = position - directoryStart;
		int entryCount = CountEntries(entries);
		// ZIP64 is used when the mode is Always, there are 65535 or more entries, or the directory
		// size or start offset exceeds 0xFFFFFFFF.
		bool useZip64 = zip64Mode == TrendType2.Always || entryCount >= 65535 || size > 4294967295L || directoryStart > 4294967295L;
		byte[] endRecord;
		if (!useZip64)
		{
			endRecord = BuildEndOfCentralDirectory(directoryStart, position, zip64Mode, entryCount, comment, adapter);
		}
		else
		{
			// With ZIP64 required but the mode Never, an exception is thrown in both branches;
			// only its message depends on the calling method's declaring type.
			if (zip64Mode == TrendType2.Never)
			{
				StackFrame stackFrame = new StackFrame(1);
				if (stackFrame.GetMethod().DeclaringType != typeof(RecordTable6))
				{
					throw new ReaderException("The method should be called only from the ReadLocalFileHeader()");
				}
				throw new ReaderException("Internal error");
			}
			byte[] zip64Record = BuildZip64EndOfCentralDirectory(directoryStart, position, entryCount, diskCount);
			endRecord = BuildEndOfCentralDirectory(directoryStart, position, zip64Mode, entryCount, comment, adapter);
			// For segmented output, kgd's result fills the disk-number fields at offsets 16 and 20
			// of the ZIP64 record and at 60 and 72 of the locator after it.
			if (segment != 0)
			{
				uint value = archiveState.kgd(zip64Record.Length + endRecord.Length);
				Array.Copy(BitConverter.GetBytes(value), 0, zip64Record, 16, 4);
				Array.Copy(BitConverter.GetBytes(value), 0, zip64Record, 20, 4);
				Array.Copy(BitConverter.GetBytes(value), 0, zip64Record, 60, 4);
				Array.Copy(BitConverter.GetBytes(value), 0, zip64Record, 72, 4);
			}
			// The ZIP64 record and locator must be written before the classic end record.
			output.Write(zip64Record, 0, zip64Record.Length);
		}
		if (segment != 0)
		{
			// The classic record's two 16-bit disk fields at offsets 4 and 6 get kgd's result,
			// truncated to ushort.
			ushort diskNumber = (ushort)archiveState.kgd(endRecord.Length);
			Array.Copy(BitConverter.GetBytes(diskNumber), 0, endRecord, 4, 2);
			Array.Copy(BitConverter.GetBytes(diskNumber), 0, endRecord, 6, 2);
		}
		output.Write(endRecord, 0, endRecord.Length);
		if (archiveState != null)
		{
			archiveState.kge(false);
		}
		return useZip64;
	}

	private static Encoding SelectEncoding(ObjectAdapter adapter, string text)
	{
		// Never returns the default encoding and Always returns GetEncoding(). Any other value
		// keeps the default only if the text survives an encode/decode round trip.
		switch (adapter.GetColor())
		{
			case OptionFlags.Never:
				return adapter.GetDefaultEncoding();
			case OptionFlags.Always:
				return adapter.GetEncoding();
		}
		Encoding result = adapter.GetDefaultEncoding();
		if (text != null)
		{
			byte[] bytes = result.GetBytes(text);
			string @string = result.GetString(bytes, 0, bytes.Length);
			// If the default encoding cannot represent a character, the decoded string differs
			// from the original, and the alternate encoding is used.
			if (!@string.Equals(text))
			{
				return adapter.GetEncoding();
			}
		}
		return result;
	}

	private static byte[] BuildEndOfCentralDirectory(long directoryStart, long directoryEnd, TrendType2 zip64Mode, int entryCount, string comment, ObjectAdapter adapter)
	{
		Encoding encoding = SelectEncoding(adapter, comment);
		// The record has 22 fixed bytes, and the comment bytes are appended after them.
		int length = 22;
		byte[] commentBytes = null;
		short commentLength = 0;
		if (!string.IsNullOrEmpty(comment))
		{
			commentBytes = encoding.GetBytes(comment);
			commentLength = (short)commentBytes.Length;
		}
		length += commentLength;
		byte[] array = new byte[length];
		int offset = 0;
		byte[] bytes = BitConverter.GetBytes(101010256u);
		Array.Copy(bytes, 0, array, offset, 4);
		offset += 4;
		// These are the two 16-bit disk-number fields, left zero here and patched by the caller
		// for segmented output.
		array[offset++] = 0;
		array[offset++] = 0;
		array[offset++] = 0;
		array[offset++] = 0;
		// Saturating both counts to 0xFFFF tells readers to take the real count from the ZIP64
		// record.
		if (entryCount >= 65535 || zip64Mode == TrendType2.Always)
		{
			for (int i = 0; i < 4; i++)
			{
				array[offset++] = 255;
			}
		}
		else
		{
			// Entries on this disk and total entries, both little-endian; for example, 300 entries
			// gives 2C 01 twice.
			array[offset++] = (byte)(entryCount & 0xFF);
			array[offset++] = (byte)((entryCount & 0xFF00) >> 8);
			array[offset++] = (byte)(entryCount & 0xFF);
			array[offset++] = (byte)((entryCount & 0xFF00) >> 8);
		}
		long size = directoryEnd - directoryStart;
		// Size and start offset each become 0xFFFFFFFF, so the ZIP64 values apply.
		if (size >= 4294967295L || directoryStart >= 4294967295L)
		{
			for (int i = 0; i < 8; i++)
			{
				array[offset++] = 255;
			}
		}
		else
		{
			array[offset++] = (byte)(size & 0xFF);
			array[offset++] = (byte)((size & 0xFF00) >> 8);
			array[offset++] = (byte)((size & 0xFF0000) >> 16);
			array[offset++] = (byte)((size & 0xFF000000u) >> 24);
			array[offset++] = (byte)(directoryStart & 0xFF);
			array[offset++] = (byte)((directoryStart & 0xFF00) >> 8);
			array[offset++] = (byte)((directoryStart & 0xFF0000) >> 16);
			array[offset++] = (byte)((directoryStart & 0xFF000000u) >> 24);
		}
		if (string.IsNullOrEmpty(comment))
		{
			// A zero comment length ends the record at exactly 22 bytes.
			array[offset++] = 0;
			array[offset++] = 0;
			return array;
		}
		if (commentLength + offset + 2 > array.Length)
		{
			commentLength = (short)(array.Length - offset - 2);
		}
		// For example, a 2-byte comment gives a 24-byte array, with 02 00 at offsets 20–21 and the
		// comment bytes at 22–23.
		array[offset++] = (byte)(commentLength & 0xFF);
		array[offset++] = (byte)((commentLength & 0xFF00) >> 8);
		if (commentLength == 0)
		{
			return array;
		}
		int copied = 0;
		while (copied < commentLength && offset + copied < array.Length)
		{
			array[offset + copied] = commentBytes[copied];
			copied++;
		}
		offset += copied;
		return array;
	}

	private static byte[] BuildZip64EndOfCentralDirectory(long directoryStart, long directoryEnd, int entryCount, uint diskCount)
	{
		// A 56-byte ZIP64 end record followed by a 20-byte locator that starts at offset 56.
		byte[] array = new byte[76];
		int offset = 0;
		byte[] bytes = BitConverter.GetBytes(101075792u);
		Array.Copy(bytes, 0, array, offset, 4);
		offset += 4;
		// The size field counts the bytes after itself: 56 minus the 12 bytes of signature and
		// size.
		long recordSize = 44L;
		Array.Copy(BitConverter.GetBytes(recordSize), 0, array, offset, 8);
		offset += 8;
		array[offset++] = 45;
		array[offset++] = 0;
		array[offset++] = 45;
		array[offset++] = 0;
		// Both 32-bit disk-number fields start at zero and are patched by the caller for segmented
		// output.
		for (int i = 0; i < 8; i++)
		{
			array[offset++] = 0;
		}
		long count = entryCount;
		Array.Copy(BitConverter.GetBytes(count), 0, array, offset, 8);
		offset += 8;
		Array.Copy(BitConverter.GetBytes(count), 0, array, offset, 8);
		offset += 8;
		long size = directoryEnd - directoryStart;
		Array.Copy(BitConverter.GetBytes(size), 0, array, offset, 8);
		offset += 8;
		Array.Copy(BitConverter.GetBytes(directoryStart), 0, array, offset, 8);
		offset += 8;
		bytes = BitConverter.GetBytes(117853008u);
		Array.Copy(bytes, 0, array, offset, 4);
		offset += 4;
		uint diskNumber = 0u;
		// A disk count of zero stays 0 instead of wrapping below zero; for example, 3 disks gives
		// 2.
		if (diskCount != 0)
		{
			diskNumber = diskCount - 1;
		}
		Array.Copy(BitConverter.GetBytes(diskNumber), 0, array, offset, 4);
		offset += 4;
		// The ZIP64 record is written where the directory ends, so directoryEnd is that record's
		// offset.
		Array.Copy(BitConverter.GetBytes(directoryEnd), 0, array, offset, 8);
		offset += 8;
		Array.Copy(BitConverter.GetBytes(diskCount), 0, array, offset, 4);
		return array;
	}

	/// <summary>
	/// Uses the same fkl() test as the header loop, so the count equals the number of headers
	/// written.
	/// </summary>
	private static int CountEntries(ICollection<ArchiveEntry> entries)
	{
		int count = 0;
		foreach (ArchiveEntry item in entries)
		{
			if (item.fkl())
			{
				count++;
			}
		}
		return count;
	}
}
