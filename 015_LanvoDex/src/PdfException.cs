/*
 * Defines an exception deriving from PassThroughException. Its message, inner-exception and
 * serialization constructors pass their arguments to the matching base constructors.
 */
using System;
using System.Runtime.Serialization;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class PdfException : PassThroughException
{
    public PdfException()
    {
    }

    public PdfException(string message) : base(message)
    {
    }

    public PdfException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public PdfException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
