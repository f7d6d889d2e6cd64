/*
 * Exception type derived from SpecializedAppException whose constructors pass their arguments
 * unchanged to the base.
 */
using System;
using System.Runtime.Serialization;

internal class ParseException3 : SpecializedAppException
{
	public ParseException3()
	{
	}

	public ParseException3(string message) : base(message)
	{
	}

	public ParseException3(string message, Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// Rebuilds the exception from serialized data.
	/// </summary>
	public ParseException3(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
