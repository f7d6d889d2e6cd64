/*
 * Exception raised for CSS parse errors. Each constructor hands its message, inner exception or
 * serialization data unchanged to CssErrorBase.
 */
using System;

internal class CssParseException : CssErrorBase
{
	public CssParseException()
	{
	}

	public CssParseException(string message)
		: base(message)
	{
	}

	public CssParseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public CssParseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
	{
	}
}
