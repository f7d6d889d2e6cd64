/*
 * An exception type derived from IntListException, whose constructors only forward message, inner
 * exception or serialization data to it.
 */
using System;
using System.Runtime.Serialization;

internal class IntListIndexException : IntListException
{
	public IntListIndexException()
	{
	}

	public IntListIndexException(string A_0)
		: base(A_0)
	{
	}

	public IntListIndexException(string A_0, Exception A_1)
		: base(A_0, A_1)
	{
	}

	protected IntListIndexException(SerializationInfo A_0, StreamingContext A_1)
		: base(A_0, A_1)
	{
	}
}
