/// <summary>
/// Keeps a name together with four integer settings: start, length, spacing and padding. Each
/// setting starts at -1 and changes only through its own Set method, which stores the value without
/// any check. The name is taken from the constructor, and its empty-string default is always
/// replaced there. Each Get/Set pair is a plain method, marked SpecialName, rather than a C#
/// property.
/// </summary>
internal class CellStyle
{
	private string name = string.Empty;

	private int start = -1;

	private int length = -1;

	private int spacing = -1;

	private int padding = -1;

	public CellStyle(string name)
	{
		this.name = name;
	}

        [System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return this.name;
	}

        [System.Runtime.CompilerServices.SpecialName]
	public void SetName(string value)
	{
		this.name = value;
	}

        [System.Runtime.CompilerServices.SpecialName]
	public int GetStart()
	{
		return this.start;
	}

        [System.Runtime.CompilerServices.SpecialName]
	public void SetStart(int value)
	{
		this.start = value;
	}

        [System.Runtime.CompilerServices.SpecialName]
	public int GetLength()
	{
		return this.length;
	}

        [System.Runtime.CompilerServices.SpecialName]
	public void SetLength(int value)
	{
		this.length = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetSpacing()
	{
		return this.spacing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSpacing(int value)
	{
		this.spacing = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetPadding()
	{
		return this.padding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPadding(int value)
	{
		this.padding = value;
	}
}
