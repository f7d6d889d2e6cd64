/*
 * Exception for processing failures. Each constructor passes its message, inner exception or
 * serialization data straight to ExceptionBase and adds no state.
 */
using System;
using System.Runtime.Serialization;

internal class ProcessingException : ExceptionBase
{
    public ProcessingException()
    { 
    }

    public ProcessingException(String message)
        : base(message)
    {
 
    }

    public ProcessingException(String message, Exception inner) 
        : base(message, inner)
    { 
    }

    /// <summary>
    /// Used when an instance is rebuilt from serialized data.
    /// </summary>
    public ProcessingException(SerializationInfo info, 
        StreamingContext context)
        : base(info, context)
    { 
    }
}
