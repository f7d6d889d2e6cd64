/*
 * An exception type derived from PdfErrorBase that adds no members. It offers the parameterless,
 * message, message with inner exception, and serialization constructors, each passing its
 * arguments to the base.
 */
using System;

using System.Runtime.Serialization;

internal class PdfParseException : PdfErrorBase
{
	public PdfParseException()
	{
	}
	public PdfParseException(string message) : base(message)
	{
	}
	public PdfParseException(string message, System.Exception innerException) : base(message, innerException)
	{
	}
	public PdfParseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}
}
