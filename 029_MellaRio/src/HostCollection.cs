/*
 * Holds the ModelNode children of one owner. Find does not search: each call creates a new
 * ModelNode from the owner and the given value, appends it, and returns it. Add does this for each
 * argument in order.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

internal class HostCollection : CollectionBase, ItemList2
{
	private ModelNode owner;

	internal HostCollection(ModelNode A_0)
	{
		this.owner = A_0;
	}

	public IValueHolder this[int A_0]
	{
		get { return (IValueHolder)this.InnerList[A_0]; }
	}

	internal ModelNode GetHost(int A_0)
	{
		return (ModelNode)this.InnerList[A_0];
	}

	public IValueHolder Find(object A_0)
	{
		ModelNode node = new ModelNode(this.owner, A_0);
		this.InnerList.Add(node);
		return node;
	}

	public void Add(params object[] A_0)
	{
		for (int num = 0; num < A_0.Length; num++)
		{
			this.Find(A_0[num]);
		}
	}
}
