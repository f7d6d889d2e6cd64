/*
 * Signals parsing failures, passing the message, inner exception and serialization data through to
 * DocumentException without adding state.
 */
using System;
using System.Runtime.Serialization;

internal class ParsingException : DocumentException
{
	#region Constructors

	public ParsingException()
	{
	}

	public ParsingException(string A_0) : base(A_0)
	{
	}

	public ParsingException(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}

	public ParsingException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
	{
	}

	#endregion
}
