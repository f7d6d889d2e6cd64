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

	public override Stream __n4e07408562bedb8b60ce05c1()
	{
		return new MemoryStream(Content());
	}

	public override int GetSize()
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
