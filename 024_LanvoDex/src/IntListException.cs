/*
 * A base exception type whose constructors only forward message, inner exception or serialization
 * data to Exception.
 */
using System;
using System.Runtime.Serialization;

internal class IntListException : Exception
{
	public IntListException()
	{
	}

	public IntListException(string A_0)
		: base(A_0)
	{
	}

	public IntListException(string A_0, Exception A_1)
		: base(A_0, A_1)
	{
	}

	protected IntListException(SerializationInfo A_0, StreamingContext A_1)
		: base(A_0, A_1)
	{
	}
}
