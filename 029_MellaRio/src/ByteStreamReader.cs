/*
 * Wraps a MemoryStream and reads blocks and fixed-width numbers from its current position, turning
 * the bytes into values with BitConverter in the machine's byte order. A read that gets fewer
 * bytes than it asked for sets a sticky end flag. That read still returns its value, but every
 * later read throws. ReadDouble and ReadByte instead throw at once on a short read. Seeking moves
 * the stream but leaves the flag as it is.
 */
using System;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ByteStreamReader
{
	internal MemoryStream Stream;
	/// <summary>
	/// Set only by a short read and never cleared, not even by SeekAbsolute or SeekRelative.
	/// </summary>
	private bool reachedEnd;

	internal ByteStreamReader(System.IO.MemoryStream memoryStream)
	{
		this.Stream = memoryStream;
	}

	/// <summary>
	/// True once a read came back short.
	/// </summary>
	internal bool EndOfStream
	{
		get { return this.reachedEnd; }
	}

	internal int ReadBlock(byte[] buffer)
	{
		if (this.reachedEnd)
		{
			throw new Exception(CellsColor.b("Ë□┎✕☏☠☈♙✕㟭㟈", 8));
		}
		int num = this.Stream.Read(buffer, 0, buffer.Length);
		// A 512-byte buffer with 100 bytes left returns 100 and marks the end, so callers must use
		// the returned count rather than the buffer length.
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
			throw new Exception(CellsColor.b("㼯☉✜♞♁㼎㼥㼊㼃☈♙✕㟭㟎㟸⛎⛛⛚", 6));
		}
		byte[] array = new byte[4];
		int num = this.Stream.Read(array, 0, 4);
		// After a short read, the unread bytes of the fresh array stay zero and are decoded
		// together with the bytes that were read.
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
			throw new Exception(CellsColor.b("㼗㼗㼗㼞㼰⚜⚸⚤⚕㮾㮥", 0));
		}
		byte[] array = new byte[4];
		int num = this.Stream.Read(array, 0, 4);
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
			throw new Exception(CellsColor.b("㼨✍☱♖♒⚈ⅲⅡⅳ⽹⽥", 4));
		}
		byte[] array = new byte[8];
		int num = this.Stream.Read(array, 0, 8);
		if (num < 8)
		{
			throw new Exception(CellsColor.b("㼨✍☱♖♒⚈ⅲⅡⅳ⽹⽥", 4));
		}
		return BitConverter.ToDouble(array, 0);
	}

	internal byte ReadByte()
	{
		if (this.reachedEnd)
		{
			throw new Exception(CellsColor.b("□┎✕☏☡☄♅№✠☂♙✕㟭⛍㟤⛍⛍⛈⛇⛈℗℘ℿ", 17));
		}
		int num = this.Stream.ReadByte();
		if (num < 0)
		{
			throw new Exception(CellsColor.b("□┎✕☏☡☄♅№✠☂♙✕㟭⛍㟤⛍⛍⛈⛇⛈℗℘ℿ", 17));
		}
		return (byte)num;
	}

	/// <summary>
	/// Fills only the first two bytes of the caller's array, which must hold at least two, and
	/// decodes from index 0.
	/// </summary>
	internal ushort ReadUInt16(byte[] array)
	{
		if (this.reachedEnd)
		{
			throw new Exception(CellsColor.b("", 3));
		}
		int num = this.Stream.Read(array, 0, 2);
		if (num < 2)
		{
			this.reachedEnd = true;
		}
		return BitConverter.ToUInt16(array, 0);
	}

	internal void SeekAbsolute(int offset)
	{
		this.Stream.Seek(offset, SeekOrigin.Begin);
	}

	internal void SeekRelative(int offset)
	{
		this.Stream.Seek(offset, SeekOrigin.Current);
	}

	internal long Position
	{
		get { return this.Stream.Position; }
	}
}
