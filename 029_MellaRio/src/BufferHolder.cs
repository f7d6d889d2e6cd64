/*
 * Owns a private MemoryStream that starts empty when the holder is constructed.
 */
using System.IO;

internal class BufferHolder
{
	private MemoryStream stream;

	internal BufferHolder()
	{
		stream = new MemoryStream();
	}
}
