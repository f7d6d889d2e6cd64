/*
 * Serializable exception type with the three usual constructors and no members of its own.
 */
using System;
[Serializable]
internal class ParseException : Exception
{
    public ParseException()
    {
    }

    public ParseException(string message) : base(message)
    {
    }

    public ParseException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
