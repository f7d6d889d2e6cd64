/*
 * Declares an exception type over ExceptionBase2 whose four constructors pass message, inner
 * exception or serialization data unchanged to the matching base constructors.
 */
using System;
using System.Runtime.Serialization;

internal class ProcessingException : ExceptionBase2
{
    public ProcessingException()
    {
    }

    public ProcessingException(string message) : base(message)
    {
    }

    public ProcessingException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ProcessingException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
