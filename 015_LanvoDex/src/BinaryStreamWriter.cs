/*
 * Writes values to a wrapped stream in big-endian order, most significant byte first, and each
 * call returns how many bytes it emitted so callers can total record sizes. Position, Length and
 * Seek pass straight through, so they need a seekable stream. Fractional numbers are written as
 * fixed-point values and dates as a 64-bit count of seconds.
 */
using System;
using System.IO;
using System.Text;



	internal class BinaryStreamWriter : IDisposable
	{
		private Stream stream;

		private bool closeOnDispose;

		/// <summary>
		/// Takes ownership of the stream, so disposing this writer closes it.
		/// </summary>
		public BinaryStreamWriter(Stream stream)
			: this(stream, closeOnDispose: true)
		{
		}

		public BinaryStreamWriter(Stream stream, bool closeOnDispose)
		{
			this.stream = stream;
			this.closeOnDispose = closeOnDispose;
		}

		public long Position()
		{
			return stream.Position;
		}

		public void Position(long position)
		{
			stream.Position = position;
		}

		public long Length()
		{
			return stream.Length;
		}

		/// <summary>
		/// True once the position reaches the length; an empty stream gives 0 &gt; -1, so it is at
		/// the end from the start.
		/// </summary>
		public bool EndOfStream()
		{
			bool result = Position() > Length() - 1;
			return result;
		}

		public void Seek(long offset)
		{
			stream.Seek(offset, SeekOrigin.Begin);
		}

		public void WriteByte(byte value)
		{
			stream.WriteByte(value);
		}

		public void Write(byte value)
		{
			WriteByte(value);
		}

		public void Write(byte[] buffer)
		{
			stream.Write(buffer, 0, buffer.Length);
		}

		public void Write(byte[] buffer, int count)
		{
			stream.Write(buffer, 0, count);
		}

		/// <summary>
		/// Encoding.ASCII replaces non-ASCII characters with '?', so the returned count always
		/// equals the text length.
		/// </summary>
		public int Write(string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
			return bytes.Length;
		}

		public int Write(string text, string encodingName)
		{
			byte[] bytes = Encoding.GetEncoding(encodingName).GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
			return bytes.Length;
		}

		public int Write(short value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
			return 2;
		}

		public int WriteUInt16(ushort value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
			return 2;
		}

		/// <summary>
		/// Shifting the unsigned value keeps the sign bit from filling in; 0x01020304 goes out as
		/// 01 02 03 04.
		/// </summary>
		public int Write(int value)
		{
			stream.WriteByte((byte)((uint)value >> 24));
			stream.WriteByte((byte)((uint)value >> 16));
			stream.WriteByte((byte)((uint)value >> 8));
			stream.WriteByte((byte)value);
			return 4;
		}

		public int Write(uint value)
		{
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
			return 4;
		}

		public int Write(long value)
		{
			stream.WriteByte((byte)(value >> 56));
			stream.WriteByte((byte)(value >> 48));
			stream.WriteByte((byte)(value >> 40));
			stream.WriteByte((byte)(value >> 32));
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
			return 8;
		}

		/// <summary>
		/// 16.16 fixed point: the integer part, then the fraction times 65536; 1.25f becomes 00 01
		/// 40 00.
		/// </summary>
		public int Write(float value)
		{
			Write((short)value);
			Write((short)((value - (short)value) * 65536f));
			return 4;
		}

		/// <summary>
		/// 2.14 fixed point in two bytes: 0.5 times 16384 rounds to 8192, written as 20 00.
		/// </summary>
		public int Write(double value)
		{
			Write((short)Math.Round(value * 16384.0));
			return 2;
		}

		internal int Write(DateTime value)
		{
			DateTime dateTime = new DateTime(1904, 1, 1);
			double seconds = (value - dateTime).TotalSeconds;
			Write((long)seconds);
			return 8;
		}

		internal int WriteInt16(short value)
		{
			int result = Write(value);
			return result;
		}

		internal int WriteUInt16Alias(ushort value)
		{
			int result = WriteUInt16(value);
			return result;
		}

		/// <summary>
		/// Explicit implementation, so it runs only through a using block or an IDisposable cast.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (closeOnDispose)
			{
				stream.Close();
			}
		}
	}
