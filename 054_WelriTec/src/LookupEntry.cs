/// <summary>
/// Abstract element that passes an optional name and value to ElementBase and holds two links,
/// details and a parent element.
/// </summary>
internal abstract class LookupEntry : ElementBase
{
	internal LookupEntry()
	{
	}

	internal LookupEntry(string name) : base(name)
	{
	}

	internal LookupEntry(string name, string value) : base(name, value)
	{
	}

	internal Link PrimaryLink;

	internal Link SecondaryLink;

	internal Descriptor Details;

	internal ElementBase Parent;
}
