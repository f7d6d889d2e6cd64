/// <summary>
/// A ReaderException for decode failures; the parameterless form passes a null message.
/// </summary>
internal class DecodeException : ReaderException
{
    internal DecodeException() : base(null) { }

	internal DecodeException(string message)
		: base(message)
	{
	}
}
