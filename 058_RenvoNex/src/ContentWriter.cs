/*
 * Abstract base whose subclasses write a MessageModel into a given stream.
 */
using System.IO;

internal abstract class ContentWriter
{
	public abstract void Write(Stream stream, MessageModel message);
}
