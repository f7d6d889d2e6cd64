internal class DecodeException : ReaderException
{
	internal DecodeException(string message)
		: base(message)
	{
	}
}
