/*
 * Base exception for parsing errors; its four constructors pass message, inner exception or
 * serialization data straight to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

internal class ParsingException : ApplicationException
{
	public ParsingException()
	{
	}

	public ParsingException(string message) : base(message)
	{
	}

	public ParsingException(string message, Exception innerException) : base(message, innerException)
	{
	}

	public ParsingException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
