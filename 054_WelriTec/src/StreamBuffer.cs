/*
 * Keeps a private in-memory copy of a stream's bytes, along with name, path, source and hash
 * strings. The constructor takes a snapshot of the input stream, Clone takes a fresh snapshot of
 * this buffer's own stream, and Dispose releases the copy.
 */
using System;
using System.IO;

internal class StreamBuffer : IDisposable
{
	public StreamBuffer(Stream stream)
	{
		// A null stream gives an empty buffer, so Clone after Dispose also yields an empty buffer.
		if (stream == null)
		{
			this.baseStream = new MemoryStream();
			return;
		}
		// Sizes the copy to the full stream length, rewinds the source to zero and loops because
		// Read may return fewer bytes than asked for. If the stream ends early, the rest of the
		// array stays zero.
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		int offset = 0;
		int read;
		while (offset < array.Length && (read = stream.Read(array, offset, array.Length - offset)) > 0)
		{
			offset += read;
		}
		this.baseStream = new MemoryStream(array);
		array = null;
	}

	internal string Path
	{
		get
		{
			return this.path;
		}
		set
		{
			this.path = value;
		}
	}

	internal string Source
	{
		get
		{
			return this.source;
		}
		set
		{
			this.source = value;
		}
	}

	internal Stream BaseStream
	{
		get
		{
			return this.baseStream;
		}
	}

	internal string Hash
	{
		get
		{
			return this.hash;
		}
		set
		{
			this.hash = value;
		}
	}

	internal string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public void Dispose()
	{
		if (this.baseStream != null)
		{
			this.baseStream.Dispose();
			this.baseStream = null;
		}
		this.name = null;
	}

	internal StreamBuffer Clone()
	{
		return new StreamBuffer(this.baseStream)
		{
			Name = this.name
		};
	}

	protected Stream baseStream;

	protected string name;

	protected string path;

	protected string source;

	protected string hash;
}
