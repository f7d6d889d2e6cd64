/// <summary>
/// Abstract base that keeps a name given at construction and returns it from both Name and
/// ToString; subclasses supply Label and Kind. Empty builds a new CssParseError with an empty name
/// on each call.
/// </summary>
internal abstract class SourceDescriptor
{
	internal enum SourceType
	{
		Custom = 0,
		Indexed = 1,
		Import = 2,
		User = 3,
		Attributes = 4
	}

	private readonly string name;

	[System.Runtime.CompilerServices.SpecialName]
	public abstract string Label();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract SourceType Kind();

	protected SourceDescriptor(string name)
	{
		this.name = name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return this.name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static SourceDescriptor Empty()
	{
		return new CssParseError(string.Empty);
	}

	public override string ToString()
	{
		return this.name;
	}
}
