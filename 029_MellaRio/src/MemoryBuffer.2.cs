/*
 * Holds one empty MemoryStream, created when the buffer is constructed.
 */
using System.IO;

internal class MemoryBuffer
{
	private MemoryStream memstream;
	internal MemoryBuffer()
	{
		this.memstream = new MemoryStream();
	}
}
