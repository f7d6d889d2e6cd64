/*
 * Defines an ApplicationException type for layout failures, plus a derived type that any handler
 * catching the base type also catches.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal class LayoutException : ApplicationException
{
	private const string DefaultMessage = "Incorrect layouting process";

	public LayoutException(string message) : base(message)
	{
	}

	public LayoutException(string message, Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// Serialization constructor that rebuilds the exception from SerializationInfo when the
	/// serializable instance is deserialized.
	/// </summary>
	public LayoutException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}

internal class FatalLayoutException : LayoutException
{
	private const string FatalMessage = "Fatal error";

	public FatalLayoutException(string message) : base(message)
	{
	}

	public FatalLayoutException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
