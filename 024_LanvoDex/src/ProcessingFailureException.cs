/*
 * Declares a narrower exception under ProcessingException2, so a catch for ProcessingException2
 * also catches it; every constructor hands its arguments to the base.
 */
using System;
using System.Runtime.Serialization;

class ProcessingFailureException : ProcessingException2 
{
    // Methods
    public ProcessingFailureException() 
    {
    }

    public ProcessingFailureException(string message) : base(message)
    {
    }

    public ProcessingFailureException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ProcessingFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
