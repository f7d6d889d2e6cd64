/*
 * Exception base type derived from ApplicationException, which ObjectFormatException extends. It
 * forwards each of its four constructor shapes directly to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

internal class ObjectParseException : ApplicationException
{
	public ObjectParseException()
	{
	}

	public ObjectParseException(string message)
		: base(message)
	{
	}

	public ObjectParseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public ObjectParseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
