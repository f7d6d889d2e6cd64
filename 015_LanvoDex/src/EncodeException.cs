/*
 * Adds nothing to PassThroughException; each of its four constructors forwards its message, inner
 * exception or serialization data to the base as given.
 */
using System;
using System.Runtime.Serialization;

 class EncodeException : PassThroughException
 {
	public EncodeException()
	{
	}

	public EncodeException(string message)
		: base(message)
	{
	}

	public EncodeException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public EncodeException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
