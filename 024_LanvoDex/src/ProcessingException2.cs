/*
 * Declares an exception under ExceptionBase2; each constructor forwards its message, inner
 * exception or serialization data to the base.
 */
using System;
using System.Runtime.Serialization;

class ProcessingException2 : ExceptionBase2 
{
    // Methods

    public ProcessingException2() 
    {
    }

    public ProcessingException2(string message) : base(message)
    {
    }

    public ProcessingException2(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ProcessingException2(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
