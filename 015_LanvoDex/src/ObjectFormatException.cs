/*
 * Exception type derived from ObjectParseException. Each of its four constructors, including the
 * serialization one, forwards its arguments unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

internal class ObjectFormatException : ObjectParseException
{
	public ObjectFormatException()
	{
	}

	public ObjectFormatException(string message)
		: base(message)
	{
	}

	public ObjectFormatException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public ObjectFormatException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
