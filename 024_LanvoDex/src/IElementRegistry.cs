/// <summary>
/// Contract for registering and removing named element descriptors and testing queries against
/// them.
/// </summary>
internal interface IElementRegistry
{
	void Register(string name, ElementDescriptor descriptor, bool flag);

	bool Contains(ElementQuery query);

	void Unregister(string name, ElementDescriptor descriptor, bool flag);
}
