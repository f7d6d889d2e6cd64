/*
 * Exception for stream read failures, offering constructors for a message, a message with an inner
 * exception, and serialization.
 */
using System;
using System.Linq;

internal class StreamReadException : Exception
{
    private const string InsufficientBytesMessage = "Was unable to read sufficient bytes from the stream";

    internal StreamReadException(string A_0)
        : base(A_0)
    {
    }

    internal StreamReadException(string A_0, Exception A_1)
        : base(A_0, A_1)
    {
    }

	/// <summary>
	/// Used when an instance is rebuilt from serialized data.
	/// </summary>
	internal StreamReadException(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1)
        : base(A_0, A_1)
    {
    }
}
