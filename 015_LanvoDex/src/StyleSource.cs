/// <summary>
/// Abstract base for a source of style text that stores the text given at construction and returns
/// it from both Text and ToString. Subclasses supply Location and report their SourceType through
/// Kind. CreateEmpty returns a CustomSource over an empty string.
/// </summary>
internal abstract class StyleSource
{
	internal enum SourceType
	{
		Custom, 
		Indexed, 
		Import, 
		User, 
		Attributes
	}

#pragma warning disable 169, 649
	private readonly string text;
	protected StyleSource(string text)
	{
		this.text = text;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		return this.text;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static StyleSource CreateEmpty()
	{
		return new CustomSource(string.Empty);
	}

#pragma warning disable 1591
	public override string ToString()
	{
		return this.text;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public abstract string Location();
	
	[System.Runtime.CompilerServices.SpecialName]
	public abstract StyleSource.SourceType Kind();
}
