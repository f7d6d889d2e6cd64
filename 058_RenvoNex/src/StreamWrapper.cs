/*
 * Forwards every Stream member to one held stream, so subclasses override only the calls they need
 * to change, as AsciiStream does for writes. The held stream is set by the constructor or replaced
 * through SetBaseStream, and GetBaseStream exposes it.
 */
using System;
using System.IO;

/// <summary>
/// Wraps a stream and forwards all calls to it.
/// </summary>
internal class StreamWrapper : StreamCopier2
{
	private Stream source;

	/// <summary>
	/// Leaves the held stream null, so SetBaseStream must be called before any Stream member, each
	/// of which dereferences it.
	/// </summary>
	internal StreamWrapper()
	{
	}

	internal StreamWrapper(Stream source)
	{
		this.source = source;
	}

	internal Stream GetBaseStream()
	{
		return source;
	}

	internal void SetBaseStream(Stream value)
	{
		// The using captures the old stream on entry, so it is disposed after the new one is
		// stored; a null old stream is skipped.
		using (source)
		{
			source = value;
		}
	}

	#region Stream implementation
	public override bool CanRead
	{
		get
		{
			return source.CanRead;
		}
		
	}
	public override bool CanSeek
	{
		get
		{
			return source.CanSeek;
		}
		
	}
	public override bool CanWrite
	{
		get
		{
			return source.CanWrite;
		}
	}
	public override long Length
	{
		get
		{
			return source.Length;
		}	
	}
	public override long Position
	{
		get
		{
			return source.Position;
		}
		set
		{
			source.Position = value;
		}
	}
	public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
	{
		return source.BeginRead(buffer, offset, count, callback, state);
	}
	public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
	{
		return source.BeginWrite(buffer, offset, count, callback, state);
	}
	/// <summary>
	/// Closing the wrapper also closes the held stream.
	/// </summary>
	public override void Close()
	{
		source.Close();
	}
	public override int EndRead(IAsyncResult result)
	{
		return source.EndRead(result);
	}
	public override void EndWrite(IAsyncResult asyncResult)
	{
		source.EndWrite(asyncResult);
	}
	public override void Flush()
	{
		source.Flush();
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		return source.Read(buffer, offset, count);
	}
	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		return source.Seek(offset, origin);
	}
	public override void SetLength(long value)
	{
		source.SetLength(value);
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		source.Write(buffer, offset, count);
	}
	#endregion //Stream implementation
}
