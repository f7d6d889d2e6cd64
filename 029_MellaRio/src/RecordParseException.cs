/*
 * An exception type that adds no message, data or members.
 */
using System;

internal class RecordParseException : Exception
{
    public RecordParseException()
    {
    }
}
