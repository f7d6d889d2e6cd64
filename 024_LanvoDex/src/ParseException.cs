/*
 * An ApplicationException subclass with the usual four constructors, each forwarding to its base.
 * ObjectFormatException derives from it.
 */
using System.Runtime.Serialization;
using System;
internal class ParseException : ApplicationException
{

	public ParseException()
	{
	}

	public ParseException(string message)
		: base(message)
	{
	}

	public ParseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public ParseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
