/*
 * Exception type with the standard constructor set: a fixed default message, a custom message, a
 * message with an inner exception, and serialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable()]
internal class MimeParserException : Exception
{
	public MimeParserException() : base("None mime parser error.")
	{
	}
	
	public MimeParserException(string message) : base(message)
	{
	}
	
	protected MimeParserException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
	
	public MimeParserException(string message, Exception inner) : base(message, inner)
	{
	}
}
