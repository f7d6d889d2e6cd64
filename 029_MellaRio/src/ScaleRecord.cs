/// <summary>
/// Converter options whose format defaults to Scale. The copying constructor sets Scale and then
/// calls CopyFrom.
/// </summary>
internal class ScaleRecord : ConverterOptionsBase
{
	public ScaleRecord()
	{
		format = TokenKind4.Scale;
	}

	public ScaleRecord(TokenKind4 kind)
	{
		format = kind;
	}

	internal ScaleRecord(ConverterOptionsBase options)
	{
		format = TokenKind4.Scale;
		CopyFrom(options);
	}
}
