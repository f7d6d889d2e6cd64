/*
 * Exception type derived from AppException; each constructor passes its arguments unchanged to the
 * matching base constructor.
 */
using System;
using System.Runtime.Serialization;

internal class ProcessingException2 : AppException
{
	public ProcessingException2()
	{
	}

	public ProcessingException2(string message)
		: base(message)
	{
	}

	public ProcessingException2(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	/// <summary>
	/// Serialization constructor that rebuilds the exception from stored SerializationInfo data.
	/// </summary>
	public ProcessingException2(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
