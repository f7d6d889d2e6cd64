/// <summary>
/// Keeps an ordered list of child nodes plus a Matrix4x4, and lets a visitor walk the children in
/// insertion order through each child's Accept2. DeepClone copies this node member-wise, then gives
/// the copy a new list holding a clone of each child.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal abstract class ContainerNode : Node
{
	private Matrix4x4 parent;

	private System.Collections.ArrayList children = new System.Collections.ArrayList();

	[System.Runtime.CompilerServices.SpecialName]
	public Node Item(int index)
	{
		return (Node)children[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return children.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Matrix4x4 Parent()
	{
		return parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Parent(Matrix4x4 value)
	{
		parent = value;
	}

	public override void Accept(GeometryVisitor visitor)
	{
		for (int num = 0; num < Count(); num++)
		{
			Item(num).Accept2(visitor);
		}
	}

	public override Node DeepClone()
	{
		// MemberwiseClone copies every field, including the children list reference. That
		// reference is replaced below, so adding to the clone does not change the original's list.
		ContainerNode clone = (ContainerNode)MemberwiseClone();
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < children.Count; i++)
		{
			Node child = (Node)children[i];
			arrayList.Insert(i, child.DeepClone());
		}
		clone.children = arrayList;
		return clone;
	}

	public int Add(Node node)
	{
		return children.Add(node);
	}
}
