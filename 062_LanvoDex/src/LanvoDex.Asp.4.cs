/*
 * Declares an exception derived from PdfException; its constructors add no logic and pass their
 * arguments to the matching base constructors.
 */
using System;
using System.Runtime.Serialization;

internal class PdfAspException : PdfException
{
	public PdfAspException()
	{
	}
	public PdfAspException(string message)
		: base(message)
	{
	}
	public PdfAspException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
	public PdfAspException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
