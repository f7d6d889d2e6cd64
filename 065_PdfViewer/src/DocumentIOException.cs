/*
 * Defines an IOException subtype, constructible with or without a message.
 */
using System.IO;

internal class DocumentIOException : IOException
{
	public DocumentIOException()
	{
	}
	public DocumentIOException(string message) : base(message)
	{
	}
}
