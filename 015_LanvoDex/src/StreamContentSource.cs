/*
 * Serves a held byte array as a fresh MemoryStream on each OpenStream; a null array counts as
 * unavailable and gives Length 0, while OpenStream then throws from MemoryStream.
 */
using System.IO;

internal class StreamContentSource : StreamSource
{
	private readonly byte[] content;

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Content()
	{
		return content;
	}

	public StreamContentSource(byte[] content)
	{
		this.content = content;
	}

	public override Stream OpenStream()
	{
		return new MemoryStream(Content());
	}

	public override long Length()
	{
		if (!IsAvailable())
		{
			return 0;
		}
		return Content().Length;
	}

	public override bool IsAvailable()
	{
		return Content() != null;
	}
}
