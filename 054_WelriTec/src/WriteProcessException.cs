/*
 * Exception whose parameterless and inner-exception constructors use the fixed message "Incorrect
 * writes process".
 */
using System;
using System.Runtime.Serialization;

internal class WriteProcessException : Exception
{
	private const string DefaultMessage = "Incorrect writes process";

	internal WriteProcessException() : base("Incorrect writes process")
	{
	}

	internal WriteProcessException(Exception innerException) : this("Incorrect writes process", innerException)
	{
	}

	internal WriteProcessException(string message) : base(message)
	{
	}

	internal WriteProcessException(string message, Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// Rebuilds the exception from serialized data through the base constructor.
	/// </summary>
	internal WriteProcessException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
