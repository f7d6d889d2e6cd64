/*
 * A stream over a StringBuilder that maps each byte to one character of the same numeric value,
 * and maps characters back to bytes when reading. Read, Write and Seek all move one shared
 * position, which stays put after SetLength. Writes overwrite characters in place and append once
 * they pass the end. A builder passed to the constructor is used directly, so the caller sees
 * every write.
 */
using System;
using System.IO;
using System.Text;

internal sealed partial class BufferStream : MessageWriter3 
{ 
	private StringBuilder builder; 
	private int position; 
	/// <summary>
	/// The parameterless constructor starts with a capacity of 16 characters.
	/// </summary>
	public BufferStream() : 
		this(16) 
	{ 
	} 
	public BufferStream(int capacity) 
	{ 
		if (capacity < 0) 
		{ 
			throw new ArgumentOutOfRangeException("capacity"); 
		} 
		this.builder = new StringBuilder(capacity); 
	} 
	public BufferStream(string value) : 
		this(value, 16) 
	{ 
	} 
	public BufferStream(string value, int startIndex, int length, int capacity) 
	{ 
		this.builder = new StringBuilder(value, startIndex, length, capacity); 
	} 
	public BufferStream(StringBuilder builder) 
	{ 
		this.builder = builder; 
	} 
	public override string ToString() 
	{ 
		return this.builder.ToString(); 
	} 
	public override bool CanRead 
	{ 
		get 
		{ 
			// Reading is supported at every position, including the end of the text.
			return true; 
		} 
	} 
	public override bool CanSeek 
	{ 
		get 
		{ 
			return true; 
		} 
	} 
	public override bool CanWrite 
	{ 
		get 
		{ 
			return true; 
		} 
	} 
	public override long Length 
	{ 
		get 
		{ 
			return (long) this.builder.Length; 
		} 
	} 
	public override long Position 
	{ 
		get 
		{ 
			return (long) this.position; 
		} 
		set 
		{ 
			// The bound is Capacity, not Length: with 3 characters and capacity 16, Position = 10
			// is accepted, and a later Write pads indices 3 to 9 with '\0'.
			if (value < 0L || value > this.builder.Capacity) 
			{ 
				throw new ArgumentOutOfRangeException("Position"); 
			} 
			this.position = (int) value; 
		} 
	} 
	public override int Read(byte[] buffer, int offset, int count) 
	{ 
		int num; 
		if (buffer == null) 
		{ 
			throw new ArgumentNullException(); 
		} 
		if (offset < 0) 
		{ 
			throw new ArgumentOutOfRangeException("offset"); 
		} 
		if (count < 0) 
		{ 
			throw new ArgumentOutOfRangeException("count"); 
		} 
		if ((buffer.Length - offset) < count) 
		{ 
			throw new ArgumentException("(buffer.Size - offset) < count"); 
		} 
		// At or past the end, Read returns 0, which signals the end of the stream.
		if (this.position >= this.Length) 
		{ 
			return 0; 
		} 
		num = 0; 
		while ((this.position < this.Length) && (num < count)) 
		{ 
			char ch = this.builder[this.position]; 
			// The cast keeps only the low 8 bits of the character, e.g. 'A' (65) becomes byte 65.
			buffer[offset + num] = (byte) ch; 
			// Moving through the Position setter applies its range check on every byte.
			this.Position += 1L; 
			num += 1; 
		} 
		return num; 
	} 
	public override long Seek(long offset, SeekOrigin origin) 
	{ 
		switch (origin) 
		{ 
			case SeekOrigin.Begin: 
			{ 
				this.Position = offset; 
				break; 
			} 
			case SeekOrigin.Current: 
			{ 
				// Current and End change the field directly, without the setter's check; End with
				// offset -3 on 10 characters puts the position at 7.
				this.position += (int) offset; 
				break; 
			} 
			case SeekOrigin.End: 
			{ 
				this.position = this.builder.Length + ((int) offset); 
				break; 
			} 
		} 
		return this.Position; 
	} 
	public override void SetLength(long value) 
	{ 
		if (value < 0L) 
		{ 
			throw new ArgumentOutOfRangeException("value"); 
		} 
		if (value > this.builder.Capacity) 
		{ 
			throw new ArgumentOutOfRangeException("value"); 
		} 
		// Shrinking drops trailing characters and growing pads with '\0'; the position is not
		// adjusted.
		this.builder.Length = (int) value; 
	} 
	public override void Flush() 
	{ 
		// Nothing is buffered, so there is nothing to flush.
		return; 
	} 
	public override void Write(byte[] buffer, int offset, int count) 
	{ 
		if (buffer == null) 
		{ 
			throw new ArgumentNullException(); 
		} 
		if (offset < 0) 
		{ 
			throw new ArgumentOutOfRangeException("offset"); 
		} 
		if (count < 0) 
		{ 
			throw new ArgumentOutOfRangeException("count"); 
		} 
		if ((buffer.Length - offset) < count) 
		{ 
			throw new ArgumentException("(buffer.Size - offset) < count"); 
		} 
		// Each byte becomes one character of the same value, written at the position; writing
		// past the end pads with '\0' and extends the text. The position then moves forward by count.
		for (int i = 0; i < count; i++) 
		{ 
			char ch = (char) buffer[offset + i]; 
			if (this.position < this.builder.Length) 
			{ 
				this.builder[this.position] = ch; 
			} 
			else 
			{ 
				this.builder.Length = this.position; 
				this.builder.Append(ch); 
			} 
			this.position += 1; 
		} 
	} 
	private Encoding encoding = Encoding.ASCII; 
} 
