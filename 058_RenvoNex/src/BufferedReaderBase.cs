/*
 * Abstract base for readers that fill a character buffer from a ByteSource: subclasses implement
 * FillBuffer, Read and Skip and set the closed flag and position that the base exposes.
 */
using System;

internal abstract class BufferedReaderBase : IDisposable
{
	protected bool isClosed;

	protected int position;

	protected BufferedReaderBase()
	{
	}

	protected virtual void OnDispose()
	{
	}

	public virtual void Open(ByteSource source)
	{
	}

	void IDisposable.Dispose()
	{
		OnDispose();
		GC.SuppressFinalize(this);
	}

	public abstract bool FillBuffer(ref char[] chars, ref int start, ref int end, ref int count);

	public abstract int Read(int start, int count);

	public abstract void Skip(int count);

	public bool IsClosed()
	{
		return isClosed;
	}

	public int Position()
	{
		return position;
	}
}
