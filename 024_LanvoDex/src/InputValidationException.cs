/*
 * Declares an exception under ExceptionBase whose constructors pass message, inner exception or
 * serialization data straight to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

class InputValidationException : ExceptionBase
 {
    // Methods
    public InputValidationException() 
    {
    }

    public InputValidationException(string message) : base(message)
    {
    }

    public InputValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public InputValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

}
