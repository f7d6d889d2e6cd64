/*
 * An IOException subtype that adds no state, with an optional message.
 */
using System.IO;

internal class ContentStreamException : IOException
{
    public ContentStreamException()
    {
    }

    public ContentStreamException(string message)
        : base(message)
    {
    }
}
