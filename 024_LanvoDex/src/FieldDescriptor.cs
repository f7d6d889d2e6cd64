/// <summary>
/// Holds a source item, an array of child elements, and a primary and a secondary name, each kept
/// both as LocaleNames and as a string. Every public constructor ends in one of two full
/// constructors. String forms wrap the names in LocaleNames, while LocaleNames forms get their
/// strings from GetLocalizedName. Single-element forms wrap the element in a one-item array, and
/// forms without names use empty strings.
/// </summary>
internal class FieldDescriptor
{
	protected KeyedItem SourceObject;

	protected ChildElement2[] ElementList;

	protected LocaleNames PrimaryKey;

	protected LocaleNames SecondaryKey;

	protected string PrimaryRaw;

	protected string SecondaryRaw;

	public string PrimaryText()
	{
		return PrimaryRaw;
	}

	public LocaleNames PrimaryName()
	{
		return PrimaryKey;
	}

	public string SecondaryText()
	{
		return SecondaryRaw;
	}

	public LocaleNames SecondaryName()
	{
		return SecondaryKey;
	}

	public KeyedItem Source()
	{
		return SourceObject;
	}

	public ChildElement2[] Elements()
	{
		return ElementList;
	}

	/// <summary>
	/// Leaves every field null, for derived types to fill.
	/// </summary>
	protected FieldDescriptor()
	{
	}

	/// <summary>
	/// Builds one ChildElement2 from the text and reader, with empty names.
	/// </summary>
	public FieldDescriptor(KeyedItem source, string text, ByteReader reader)
		: this(source, new ChildElement2(text, reader))
	{
	}

	public FieldDescriptor(KeyedItem source, ByteReader reader)
		: this(source, new ChildElement2(reader))
	{
	}

	public FieldDescriptor(string name, KeyedItem source, string text, ByteReader reader)
		: this(name, source, new ChildElement2(text, reader))
	{
	}

	public FieldDescriptor(KeyedItem source, ChildElement2 element)
		: this(source, new ChildElement2[1] { element })
	{
	}

	/// <summary>
	/// The one name serves as both primary and secondary.
	/// </summary>
	public FieldDescriptor(string name, KeyedItem source, ChildElement2 element)
		: this(name, name, source, new ChildElement2[1] { element })
	{
	}

	public FieldDescriptor(string primary, string secondary, KeyedItem source, ChildElement2 element)
		: this(primary, secondary, source, new ChildElement2[1] { element })
	{
	}

	public FieldDescriptor(KeyedItem source, ChildElement2[] elements)
		: this(string.Empty, string.Empty, source, elements)
	{
	}

	/// <summary>
	/// The strings are kept exactly as passed, and the LocaleNames are built from them.
	/// </summary>
	public FieldDescriptor(string primary, string secondary, KeyedItem source, ChildElement2[] elements)
	{
		PrimaryKey = new LocaleNames(primary);
		PrimaryRaw = primary;
		SecondaryKey = new LocaleNames(secondary);
		SecondaryRaw = secondary;
		SourceObject = source;
		// The array is stored by reference, so later changes by the caller show through
		// Elements().
		ElementList = elements;
	}

	public FieldDescriptor(LocaleNames primary, LocaleNames secondary, KeyedItem source, ChildElement2 element)
		: this(primary, secondary, source, new ChildElement2[1] { element })
	{
	}

	public FieldDescriptor(LocaleNames primary, LocaleNames secondary, KeyedItem source, ChildElement2[] elements)
	{
		PrimaryKey = primary;
		SecondaryKey = secondary;
		// Here the strings are derived from the names rather than passed in.
		PrimaryRaw = primary.GetLocalizedName();
		SecondaryRaw = secondary.GetLocalizedName();
		SourceObject = source;
		ElementList = elements;
	}
}
