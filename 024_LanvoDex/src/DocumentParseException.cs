/*
 * A DocumentException subtype with no members of its own; each constructor forwards its arguments
 * unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace
internal class DocumentParseException : DocumentException
{
    // Methods
    public DocumentParseException()
    {
    }

    public DocumentParseException(string message) : base(message)
    {
    }

    public DocumentParseException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public DocumentParseException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
