using System;
using Int = System.Int32;
using Char = System.Char;
using Byte = System.Byte;
using String = System.String;
using Boolean = System.Boolean;
using Exception = System.Exception;
using ArgumentException = System.ArgumentException;
using Buffer = System.Buffer;
using Math = System.Math;


/// <summary>
/// Growable byte buffer; bytes past Position in GetBuffer() are unused capacity.
/// </summary>
internal class ByteBuffer2
{
	private Byte[] data;
	private Int position;
	
	internal ByteBuffer2()
		: this(256)
	{
	}
	
	internal ByteBuffer2(Int capacity)
	{
		data = new Byte[capacity];
	}
	
	private void Alloc(Int dataSize)
	{
		if (dataSize <= data.Length - position)
		{
			return;
		}
		// Doubles the capacity, or grows by exactly the request if that is larger: 256 bytes plus
		// a 600-byte write becomes 856, plus a 10-byte write becomes 512.
		Int newSize = (data.Length * 2 > data.Length + dataSize) ? data.Length * 2 : data.Length + dataSize;
		Byte[] array = new Byte[newSize];
		// Only the bytes up to position are copied, since the rest are unwritten.
		Buffer.BlockCopy(data, 0, array, 0, this.position);
		this.data = array;
	}

	internal void WriteByte(Byte value)
	{
		Alloc(1);
		data[position++] = value;
	}

	internal void Write(Byte[] value)
	{
		Write(value, 0, value.Length);
	}

	internal void Write(Byte[] value, Int index, Int count)
	{
		Alloc(count);
		Buffer.BlockCopy(value, index, data, position, count);
		position += count;
	}

	internal void WriteString(String value)
	{
		WriteString(value, 0, value.Length);
	}

	/// <summary>
	/// Each char is narrowed to its low byte, so only characters up to U+00FF are kept intact.
	/// </summary>
	internal void WriteString(String value, Int index, Int count)
	{
		Alloc(count);
		for (int i = 0; i < count; i++)
		{
			char c = value[index + i];
			data[position + i] = (Byte)c;
		}
		position += count;
	}

	internal Int Position
	{
		get { return this.position; }
	}
	
	/// <summary>
	/// Returns the live array, not a copy; a later write that grows the buffer replaces it, so a
	/// previously returned array stops seeing new writes.
	/// </summary>
	internal Byte[] GetBuffer()
	{
		return this.data;
	}
	
	/// <summary>
	/// Keeps the capacity and the old bytes; later writes overwrite them.
	/// </summary>
	internal void Reset()
	{
		this.position = 0;
	}
}
