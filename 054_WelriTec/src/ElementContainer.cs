using WelriTec.Documents;
using System.Collections;

/// <summary>
/// Represents an abstract stack client.
/// </summary>
internal abstract class ElementContainer : ElementBase2
{
	private readonly System.Collections.ArrayList nodes = new System.Collections.ArrayList();

	private ElementNode currentNode;

	protected abstract Border2[] GetChildElements(Border2 element);

	protected void AcceptVisitor(IElementVisitor visitor)
	{
		((Document2)visitor).__n5feceb66ffc86f38d952786c((ElementBase2)this);
	}

	/// <summary>
	/// Begins a new node in document tree.
	/// </summary>
	public override void Enter(IElementVisitor visitor)
	{
		ElementNode node = new ElementNode(visitor, GetDepth());
		nodes.Add((object)node);
		currentNode = node;
	}

	/// <summary>
	/// Closes current node, returns to the parent one.
	/// </summary>
	/// <param name="visitor"></param>
	public override void Exit(IElementVisitor visitor)
	{
		currentNode.czt(IsQualified());
		int count = nodes.Count;
		nodes.RemoveAt(count - 1);
		if (count - 1 > 0)
		{
			currentNode = (ElementNode)nodes[count - 2];
		}
	}

	public override void AddElement(Border2 element)
	{
		Border2[] children = GetChildElements(element);
		currentNode.czt(element, children);
	}

	protected virtual int GetDepth()
	{
		return 1;
	}

	protected virtual bool IsQualified()
	{
		return false;
	}
}
