/// <summary>
/// Copies a stream through a FilterStream driven by this converter. Subclasses supply the two
/// ApplyFilter directions.
/// </summary>
internal abstract class StreamCopier : IDispatcher
{
	internal bool UseBuffering;

	internal int ReadBufferSize = 4096;

	internal int WriteBufferSize = 4096;

	internal abstract RtfConversionStep ApplyFilter(System.IO.Stream source, ByteSink sink);

	internal abstract RtfConversionStep ApplyFilter(ByteSink source, System.IO.Stream destination);

	public void CopyStream(System.IO.Stream source, System.IO.Stream destination)
	{
		if (destination == null)
		{
			throw new System.ArgumentNullException();
		}
		System.IO.Stream stream = new FilterStream(source, this);
		// Chunks are sized by WriteBufferSize, which must be positive when this copy starts.
		byte[] array = new byte[this.WriteBufferSize];
		while (true)
		{
			// A read of zero marks the end of the filtered input. The destination is flushed only
			// after that, and it is never closed.
			int num = stream.Read(array, 0, array.Length);
			if (num == 0)
			{
				break;
			}
			destination.Write(array, 0, num);
		}
		destination.Flush();
	}

	void IDispatcher.__n5feceb66ffc86f38d952786c(OptionKey key, object value)
	{
		this.OnProcess(key, value);
	}

	/// <summary>
	/// Does nothing by default. Subclasses override it to take options passed through IDispatcher.
	/// </summary>
	internal virtual void OnProcess(OptionKey key, object value)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetReadBufferSize()
	{
		return ReadBufferSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetReadBufferSize(int value)
	{
		ReadBufferSize = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetWriteBufferSize()
	{
		return WriteBufferSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetWriteBufferSize(int value)
	{
		WriteBufferSize = value;
	}
}
