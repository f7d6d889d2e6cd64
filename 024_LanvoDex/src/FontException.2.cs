/*
 * Defines a font-specific exception whose constructors pass their arguments straight to
 * ExceptionBase and add no state of their own.
 */
using System;
using System.Runtime.Serialization;

internal class FontException : ExceptionBase
{
    public FontException()
    {
    }

    public FontException(string message)
        : base(message)
    {
    }

    public FontException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds an exception from serialized data by handing info and context to the base
    /// constructor.
    /// </summary>
    public FontException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
