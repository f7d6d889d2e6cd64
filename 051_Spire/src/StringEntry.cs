/// <summary>
/// Pairs a 16-bit code with a text and a byte length. When built from text, the length is two bytes
/// per character plus two, so "abc" gives 8. When built from a length, the text stays empty.
/// Setting Text later leaves ByteLength unchanged.
/// </summary>
internal class StringEntry
{
	private ushort code;

	private uint byteLength;

	private string text = string.Empty;

	public StringEntry(ushort code, uint byteLength)
	{
		this.code = code;
		this.byteLength = byteLength;
	}

	public StringEntry(ushort code, string text)
	{
		this.code = code;
		this.text = text;
		byteLength = (uint)(this.text.Length * 2 + 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort Code()
	{
		return code;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Code(ushort value)
	{
		code = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint ByteLength()
	{
		return byteLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ByteLength(uint value)
	{
		byteLength = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Text(string value)
	{
		text = value;
	}
}
