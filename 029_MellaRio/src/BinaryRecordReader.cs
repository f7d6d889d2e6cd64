/*
 * RecordHeaderWriter fills a 12-byte buffer with fixed bytes, a 16-bit value at offset 4 and a
 * flag-dependent byte at offset 8. BinaryRecordReader reads bytes and numbers from a MemoryStream,
 * decoding with BitConverter in the machine's byte order. A short read sets a sticky end flag,
 * after which every read method throws; seeking does not clear it.
 */
using System;
using System.IO;

#pragma warning disable 1591

internal class RecordHeaderWriter : PacketBase
{
    internal RecordHeaderWriter()
	{
		this.Tag(0x856);
		this.Size(12);
		this.data = new byte[12];
	}

	/// <summary>
	/// The value is cast to ushort, so only its low 16 bits are kept; for example, 70000 is stored
	/// as 4464.
	/// </summary>
	internal void WriteHeader(int value, bool flag)
	{
		this.data[0] = 0x56;
		this.data[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.data, 4, 2);
		this.data[6] = 2;
		if (flag)
		{
			this.data[8] = 0xF9;
		}
		else
		{
			this.data[8] = 0xF8;
		}
		this.data[9] = 0x83;
	}
}

internal class BinaryRecordReader
{
	internal MemoryStream stream;

    /// <summary>
    /// This is set only by short reads and is never reset, so once it is true the reader cannot be
    /// reused for reading.
    /// </summary>
    private bool reachedEnd;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetReachedEnd()
	{
		return this.reachedEnd;
    }

	internal BinaryRecordReader(MemoryStream stream)
	{
		this.stream = stream;
	}

	/// <summary>
	/// Returns the number of bytes actually read, and a partial fill still returns normally.
	/// </summary>
	internal int ReadBytes(byte[] buffer)
	{
		if (this.reachedEnd)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		int num = this.stream.Read(buffer, 0, buffer.Length);
		if (num < buffer.Length)
		{
			this.reachedEnd = true;
		}
		return num;
	}

	internal int ReadInt32()
	{
		if (this.reachedEnd)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		byte[] array = new byte[4];
		int num = this.stream.Read(array, 0, 4);
		// On a short read the unread bytes stay zero, so reading only 0x01 0x02 yields 513.
		if (num < 4)
		{
			this.reachedEnd = true;
		}
		return BitConverter.ToInt32(array, 0);
	}

	internal uint ReadUInt32()
	{
		if (this.reachedEnd)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		byte[] array = new byte[4];
		int num = this.stream.Read(array, 0, 4);
		if (num < 4)
		{
			this.reachedEnd = true;
		}
		return BitConverter.ToUInt32(array, 0);
	}

	internal double ReadDouble()
	{
		if (this.reachedEnd)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		byte[] array = new byte[8];
		int num = this.stream.Read(array, 0, 8);
		// Unlike the integer readers, a short read here throws at once instead of setting the end
		// flag.
		if (num < 8)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		return BitConverter.ToDouble(array, 0);
	}

	internal byte ReadByte()
	{
		if (this.reachedEnd)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		int num = this.stream.ReadByte();
		// Stream.ReadByte returns -1 at the end, which throws without setting the end flag.
		if (num < 0)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		return (byte)num;
	}

	internal ushort ReadUInt16(byte[] buffer)
	{
		if (this.reachedEnd)
		{
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		// The buffer must hold at least two bytes, and after a short read its stale bytes go into
		// the result.
		int num = this.stream.Read(buffer, 0, 2);
		if (num < 2)
		{
			this.reachedEnd = true;
		}
		return BitConverter.ToUInt16(buffer, 0);
	}

	internal void SeekTo(int offset)
	{
		this.stream.Seek(offset, SeekOrigin.Begin);
	}

	internal void SkipBytes(int count)
	{
		this.stream.Seek(count, SeekOrigin.Current);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal long GetPosition()
	{
		return this.stream.Position;
	}
}
