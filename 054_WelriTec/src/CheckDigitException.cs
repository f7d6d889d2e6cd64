/*
 * An internal exception type with no members of its own; each constructor passes its arguments to
 * System.Exception.
 */
using System.Runtime.Serialization;

internal class CheckDigitException : System.Exception
{
	public CheckDigitException()
	{
	}

	public CheckDigitException(string message)
		: base(message)
	{
	}

	public CheckDigitException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}

	/// <summary>
	/// Deserialization constructor: System.Exception restores the exception's state from info.
	/// </summary>
	internal CheckDigitException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
