/// <summary>
/// Exception carrying a 16-bit error code fixed at construction, defaulting to NoError (zero) when
/// omitted.
/// </summary>
internal class ErrorCodeException : System.Exception {
	public const ushort NoError = 0;
	private readonly ushort errorCode;
	public ErrorCodeException() : this(NoError)
	{
	}

	public ErrorCodeException(ushort errorCode)
	{
		this.errorCode = errorCode;
	}

	public ushort ErrorCode
	{
		get
		{
			return errorCode;
		}
	}
}
