/*
 * Adds nothing to MissingOperandException; its four constructors pass the message, inner exception
 * or serialization data straight to the base.
 */
using System;
using System.Runtime.Serialization;

 class ParseException2 : MissingOperandException
 {
	public ParseException2()
	{
	}

	public ParseException2(string message)
		: base(message)
	{
	}

	public ParseException2(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public ParseException2(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
