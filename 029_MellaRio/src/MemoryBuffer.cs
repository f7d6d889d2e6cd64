/*
 * Wraps a MemoryStream created at construction; nothing shown here reads or writes it.
 */
using System.IO;

internal class MemoryBuffer
{
	private MemoryStream stream;

	internal MemoryBuffer()
	{
		stream = new MemoryStream();
	}
}
