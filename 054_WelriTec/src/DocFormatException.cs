/*
 * Exception thrown when binary document data fails a format check.
 */
using System;

internal class DocFormatException : Exception
{
    public DocFormatException()
    {
    }

    public DocFormatException(string message) : base(message)
    {
    }
}
