/// <summary>
/// Wraps a FileStream that is opened either in the constructor or lazily on the first call to Read,
/// ReadByte, Seek, SetLength, Unlock, Write or WriteByte. Those methods go through EnsureOpen,
/// while the properties, Close, Flush and Lock use the stream directly and so need it opened first.
/// Dispose closes and drops the stream, whereas Close only closes it.
/// </summary>
internal class FileAccessor : System.IDisposable
{
	private System.IO.FileStream _stream;
	private string _path;
	private System.IO.FileMode _fileMode;
	/// <summary>
	/// True opens the file in the constructor; false defers opening to EnsureOpen.
	/// </summary>
	private bool _openOnCreate;
	/// <summary>
	/// Reads the stream without EnsureOpen, so in deferred mode an earlier I/O call must have
	/// opened the file.
	/// </summary>
	public bool CanRead
	{
		get
		{
			return this._stream.CanRead;
		}
	}
	public bool CanWrite
	{
		get
		{
			return this._stream.CanWrite;
		}
	}
	public bool CanSeek
	{
		get
		{
			return this._stream.CanSeek;
		}
	}
	public long Length
	{
		get
		{
			return this._stream.Length;
		}
	}
	public string Name
	{
		get
		{
			return this._stream.Name;
		}
	}
	public long Position
	{
		get
		{
			return this._stream.Position;
		}
		set
		{
			this._stream.Position = value;
		}
	}
	public FileAccessor(string path, System.IO.FileMode fileMode, bool openOnCreate)
	{
		this._path = path;
		this._fileMode = fileMode;
		this._openOnCreate = openOnCreate;
		if (this._openOnCreate)
		{
			this._stream = new System.IO.FileStream(this._path, this._fileMode);
		}
		
	}
	/// <summary>
	/// Opens only when the stream is null in deferred mode, so after Close the closed stream stays
	/// assigned and is not reopened, while after Dispose the next I/O call opens the file again.
	/// </summary>
	private void EnsureOpen()
	{
		if (!this._openOnCreate && this._stream == null)
		{
			this._stream = new System.IO.FileStream(this._path, this._fileMode);
		}
	}
	public void Close()
	{
		this._stream.Close();
	}
	public void Dispose()
	{
		if (this._stream != null)
		{
			this._stream.Close();
			this._stream = null;
		}
	}
	public void Flush()
	{
		this._stream.Flush();
	}
	public void Lock(long position, long length)
	{
		this._stream.Lock(position, length);
	}
	public int Read([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] buffer, int offset, int count)
	{
		this.EnsureOpen();
		return this._stream.Read(buffer, offset, count);
	}
	public int ReadByte()
	{
		this.EnsureOpen();
		return this._stream.ReadByte();
	}
	public long Seek(long offset, System.IO.SeekOrigin origin)
	{
		this.EnsureOpen();
		return this._stream.Seek(offset, origin);
	}
	public void SetLength(long length)
	{
		this.EnsureOpen();
		this._stream.SetLength(length);
	}
	public void Unlock(long position, long length)
	{
		this.EnsureOpen();
		this._stream.Unlock(position, length);
	}
	public void Write(byte[] buffer, int offset, int count)
	{
		this.EnsureOpen();
		this._stream.Write(buffer, offset, count);
	}
	public void WriteByte(byte value)
	{
		this.EnsureOpen();
		this._stream.WriteByte(value);
	}
}
