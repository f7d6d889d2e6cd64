/// <summary>
/// Base for style sources that carry a string, returned by both Value and ToString. Subclasses
/// supply Identifier and Origin, and CreateEmpty wraps an empty string in EmptyStyleSource.
/// </summary>
internal abstract class StyleSource
{
	private readonly string value;

	protected StyleSource(string value)
	{
		this.value = value;
	}

	public string Value()
	{
		return this.value;
	}

	public abstract string Identifier();

	public static StyleSource CreateEmpty()
	{
		return new EmptyStyleSource(string.Empty);
	}

	public abstract StyleSource.SourceType Origin();

	public override string ToString()
	{
		return this.value;
	}

	internal enum SourceType
	{
		Custom,
		Indexed,
		Import,
		User,
		Attributes
	}
}
