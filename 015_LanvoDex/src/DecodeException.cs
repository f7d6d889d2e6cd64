/*
 * Adds nothing to PassThroughException; its four constructors hand the message, inner exception or
 * serialization data unchanged to the base.
 */
using System;
using System.Runtime.Serialization;

 class DecodeException : PassThroughException
 {
	public DecodeException()
	{
	}

	public DecodeException(string message)
		: base(message)
	{
	}

	public DecodeException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public DecodeException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
