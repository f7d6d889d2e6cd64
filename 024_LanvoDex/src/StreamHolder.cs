/*
 * Declares a static field of the class's own type and an in-memory stream field.
 */
using System.IO;

internal partial class StreamHolder
{
	private static StreamHolder instance;

	private MemoryStream stream;
}
