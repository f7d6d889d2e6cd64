/*
 * Exception type for codec failures, with message, inner-exception and serialization constructors
 * passed to the base.
 */
using System;
using System.Runtime.Serialization;
internal class CodecException : Exception
{
	internal CodecException()
	{
	}
	public CodecException(string message) : base(message)
	{
	}
	protected CodecException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
	public CodecException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
