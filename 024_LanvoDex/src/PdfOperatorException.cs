/*
 * Defines an exception derived from PdfException whose four constructors each pass their arguments
 * unchanged to the matching base constructor, adding no state.
 */
using System;

internal class PdfOperatorException : PdfException
{
    public PdfOperatorException()
    {
    }

    public PdfOperatorException(string message) : base(message)
    {
    }

    public PdfOperatorException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public PdfOperatorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
