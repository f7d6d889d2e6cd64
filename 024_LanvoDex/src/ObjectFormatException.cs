/*
 * A ParseException subclass that adds no members. Each constructor passes its arguments unchanged
 * to the matching base constructor, so handlers catching ParseException also catch it.
 */
using System.Runtime.Serialization;
using System;
internal class ObjectFormatException : ParseException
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
