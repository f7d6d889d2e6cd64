/*
 * Exception with the four usual constructor forms, each forwarding to ExceptionBase; the
 * serialization form lets instances be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

internal class ProcessingException : ExceptionBase
{
	public ProcessingException()
	{
	}

	public ProcessingException(string message) : base(message)
	{
	}

	public ProcessingException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	public ProcessingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}
}
