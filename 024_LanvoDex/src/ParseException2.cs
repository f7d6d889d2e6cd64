/*
 * An exception type derived from CmapException whose four constructors pass their arguments to the
 * base, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

internal class ParseException2 : CmapException
{
    public ParseException2()
    {
    }

    public ParseException2(string message) : base(message)
    {
    }

    public ParseException2(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ParseException2(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
