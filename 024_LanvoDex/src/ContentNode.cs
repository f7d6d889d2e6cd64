/// <summary>
/// Collects content items and child descriptors in the order they are added, returns them as new
/// typed arrays, and keeps one NamedActionDescriptor that both constructors link back to this node
/// and that GetRegistry returns.
/// </summary>
internal class ContentNode : ElementBase
{
	private NamedActionDescriptor descriptor;

	private System.Collections.ArrayList items = new System.Collections.ArrayList();

	private System.Collections.ArrayList children = new System.Collections.ArrayList();

	internal ContentNode(string name, string value)
	{
		descriptor = new NamedActionDescriptor(name, value);
		// This descriptor constructor takes no owner, so SetOwner links it back to this node.
		descriptor.SetOwner(this);
	}

	internal ContentNode(string name)
	{
		descriptor = new NamedActionDescriptor(name, this);
	}

	internal void AddItem(ContentItem item)
	{
		items.Add(item);
	}

	internal void AddChild(NamedActionDescriptor child)
	{
		children.Add(child);
	}

	public IContentItem[] GetItems()
	{
		// ToArray builds a new array on each call, so changing the returned array leaves the
		// stored list as it was.
		return (IContentItem[])items.ToArray(typeof(IContentItem));
	}

	IContentItem[] ElementBase.GetItems()
	{
		return this.GetItems();
	}

	public IChildElement[] GetChildren()
	{
		return (IChildElement[])children.ToArray(typeof(IChildElement));
	}

	IChildElement[] ElementBase.GetChildren()
	{
		return this.GetChildren();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static NamedActionDescriptor GetRegistry(ContentNode node)
	{
		return node.descriptor;
	}
}
