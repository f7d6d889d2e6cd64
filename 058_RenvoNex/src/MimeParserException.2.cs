/*
 * Exception type for MIME parser errors whose constructors all forward to the base Exception.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal class MimeParserException : Exception
{
	/// <summary>
	/// Without arguments, the message is a fixed default text.
	/// </summary>
	public MimeParserException()
		: base("None mime parser error.")
	{
	}
	public MimeParserException(string message)
		: base(message)
	{
	}
	/// <summary>
	/// Serialization constructor that rebuilds the exception from serialized data.
	/// </summary>
	protected MimeParserException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
	public MimeParserException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
