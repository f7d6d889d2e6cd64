/// <summary>
/// A StyleSource for style text reached through an import, keeping the importing parent source, a
/// media source location and its own location string besides the text. Location returns that stored
/// string and Kind always reports Import. Parent returns the source that did the importing.
/// </summary>
internal class ImportSource : StyleSource
{
#pragma warning disable 169, 649
	private StyleSource parent;
	
	private SourceLocation media;
	
	private string location;
	
	public ImportSource(string text, StyleSource parent, SourceLocation media, string location)
		: base(text)
	{
		this.media = media;
		this.location = location;
		this.parent = parent;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public SourceLocation Media()
	{
		return this.media;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public StyleSource Parent()
	{
		return this.parent;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override string Location()
	{
		return this.location;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override StyleSource.SourceType Kind()
	{
		return StyleSource.SourceType.Import;
	}
}
