/*
 * An exception type derived from IntListException, adding only constructors that forward message,
 * inner exception or serialization data.
 */
using System;
using System.Runtime.Serialization;

internal class IntListArgumentException : IntListException
{
	public IntListArgumentException()
	{
	}

	public IntListArgumentException(string A_0)
		: base(A_0)
	{
	}

	public IntListArgumentException(string A_0, Exception A_1)
		: base(A_0, A_1)
	{
	}

	protected IntListArgumentException(SerializationInfo A_0, StreamingContext A_1)
		: base(A_0, A_1)
	{
	}
}
