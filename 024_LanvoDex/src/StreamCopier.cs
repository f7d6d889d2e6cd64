/*
 * Copies one stream into another through a buffered wrapper in 4096-byte blocks.
 */
using System.IO;

internal class StreamCopier
{
	public void CopyStream(Stream source, Stream destination, int options, params object[] args)
	{
		// Both streams are rewound, so both must support seeking. Writing starts at the beginning
		// of the destination.
		source.Seek(0L, SeekOrigin.Begin);
		destination.Seek(0L, SeekOrigin.Begin);
		using (Stream buffered = this.OpenBuffered(source, options, args))
		{
			byte[] buffer = new byte[BufferSize];
			int count;
			while ((count = buffered.Read(buffer, 0, buffer.Length)) > 0)
			{
				destination.Write(buffer, 0, count);
			}
		}
	}

	public Stream OpenBuffered(Stream source, int options, params object[] args)
	{
		source.Seek(0L, SeekOrigin.Begin);
		StreamWrapper wrapper = new StreamWrapper(source);
		wrapper.nul();
		return new BufferedStream(wrapper, BufferSize);
	}

	/// <summary>
	/// The flag is static, so every instance reports the same value.
	/// </summary>
	public bool GetReady()
	{
		return StreamCopier.IsReady;
	}

	private const int BufferSize = 4096;

	internal static bool IsReady = true;
}
