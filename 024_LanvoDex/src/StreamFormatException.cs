/*
 * An IOException subtype, with an optional message, that callers can catch on its own.
 */
using System.IO;

internal class StreamFormatException : IOException
{
    public StreamFormatException()
    {
    }

    public StreamFormatException(string message) : base(message)
    {
    }
}
