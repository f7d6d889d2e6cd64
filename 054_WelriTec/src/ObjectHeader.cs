/*
 * Holds a record's size, author, title, offset, depth and index, and moves it to and from a stream
 * through a StreamCodec. The stream constructor reads the fields in the same order that WriteTo
 * writes them: a leading int, then size, author, title, offset, depth and index. WriteTo reserves
 * the leading slot first and goes back to fill it once the author has been written.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

	[CLSCompliant(false)]
	internal class ObjectHeader
	{
		private string _author;

		private string _title;

		/// <summary>
		/// Each numeric field starts at 1, so an instance made with the default constructor writes
		/// 1 for it until a setter changes it.
		/// </summary>
		private int _nSize = 1;

		private int _nOffset = 1;

		private int _nDepth = 1;

		private int _nIndex = 1;

		private StreamCodec _reader = new StreamCodec();

		internal int GetSize()
		{
			return this._nSize;
		}

		internal void SetSize(int value)
		{
			this._nSize = value;
		}

		internal string GetAuthor()
		{
			return this._author;
		}

		internal void SetAuthor(string value)
		{
			this._author = value;
		}

		internal string GetTitle()
		{
			return this._title;
		}

		internal void SetTitle(string value)
		{
			this._title = value;
		}

		internal int GetOffset()
		{
			return this._nOffset;
		}

		internal void SetOffset(int value)
		{
			this._nOffset = value;
		}

		internal int GetDepth()
		{
			return this._nDepth;
		}

		internal void SetDepth(int value)
		{
			this._nDepth = value;
		}

		internal int GetIndex()
		{
			return this._nIndex;
		}

		internal void SetIndex(int value)
		{
			this._nIndex = value;
		}

		/// <summary>
		/// Default ctor.
		/// </summary>
		internal ObjectHeader()
		{

		}

		/// <summary>
		/// Creates an object from a stream of bytes.
		/// </summary>
		/// <param name="stream">The source stream.</param>
		internal ObjectHeader(Stream stream)
		{
			const string ERROR = @"Can't create structure from stream: stream is null.";

			if (stream == null)
				throw new ArgumentNullException(ERROR);

			// One four-byte buffer is passed to every ReadInt call below and reused for each int.
			byte[] bytes = new byte[4];

			// The leading value that WriteTo puts in the reserved slot is read and thrown away,
			// because the size field comes right after it.
			this._reader.ReadInt(stream, bytes);
			this._nSize = this._reader.ReadInt(stream, bytes);
			this._author = this._reader.ReadString(stream);
			this._title = this._reader.ReadString(stream);
			this._nOffset = this._reader.ReadInt(stream, bytes);
			this._nDepth = this._reader.ReadInt(stream, bytes);
			this._nIndex = this._reader.ReadInt(stream, bytes);
		}

		/// <summary>
		/// Writes an instance of the structure to a given stream.
		/// </summary>
		/// <param name="stream">The target stream.</param>
		internal void WriteTo(Stream stream)
		{
			const string ERROR = @"Can't write structure to stream: stream is null.";

			if (stream == null)
				throw new ArgumentNullException(ERROR);

			// Saving the actual position.
			long position = stream.Position;

			// Skipping 4 bytes (for object size, we'll write it later).
			stream.Position += 4;

			this._reader.Write(stream, this._nSize);
			this._reader.Write(stream, this._author);

			// The leading value is the byte count from the start position to the end of the author
			// string. For example, a start at 10 with the author ending at 30 gives 20.
			long lastPosition = stream.Position;

			int nSize = (int)(lastPosition - position);

			stream.Position = position;

			// Writes actual size of the structure.
			this._reader.Write(stream, nSize);

			// Returning to lastPosition makes the remaining fields follow the author instead of
			// overwriting it.
			stream.Position = lastPosition;

			this._reader.Write(stream, this._title);
			this._reader.Write(stream, this._nOffset);
			this._reader.Write(stream, this._nDepth);
			this._reader.Write(stream, this._nIndex);
		}
	}
