using System.IO;

/// <summary>
/// Base class for content that is written through an output writer.
/// </summary>
internal abstract class ContentSerializer
{
	/// <summary>
	/// Writes the content to a new memory stream.
	/// </summary>
	/// <returns>A memory stream holding the written content</returns>
	internal MemoryStream RenderToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		OutputWriter stream = new OutputWriter(memoryStream);
		WriteContent(stream);
		return memoryStream;
	}

	/// <summary>
	/// Writes the content to the specified writer.
	/// </summary>
	internal abstract void WriteContent(OutputWriter writer);

	/// <summary>
	/// Provides the written content as a byte array
	/// </summary>
	/// <returns>The content as a byte array</returns>
	internal byte[] ToBytes()
	{
		using (MemoryStream memoryStream = RenderToStream())
		{
			return memoryStream.ToArray();
		}
	}
}
