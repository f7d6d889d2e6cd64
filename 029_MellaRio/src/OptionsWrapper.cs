/// <summary>
/// Options object that carries a TokenKind4 format, can copy its other settings from another
/// options instance through CopyFrom, and exposes isEnabled as a read-write IsEnabled property.
/// </summary>
internal class OptionsWrapper : ConverterOptionsBase
{
	public OptionsWrapper()
	{
		format = TokenKind4.Default;
	}

	public OptionsWrapper(TokenKind4 format)
	{
		this.format = format;
	}

	internal OptionsWrapper(TokenKind4 format, ConverterOptionsBase source)
	{
		this.format = format;
		CopyFrom(source);
	}

	internal OptionsWrapper(ConverterOptionsBase source)
	{
		format = source.Format;
		CopyFrom(source);
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}
}
