/*
 * Defines an exception type deriving from ExceptionBase, with four constructors that forward a
 * message, an inner exception or serialization data to the base constructor.
 */
using System;
using System.Runtime.Serialization;

internal class FontParseException : ExceptionBase
{
	public FontParseException()
	{
	}

	public FontParseException(string message)
		: base(message)
	{
	}

	public FontParseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public FontParseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
