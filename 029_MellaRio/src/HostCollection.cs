using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class HostCollection : CollectionBase, ItemList2
{
	private ModelNode owner;

	internal HostCollection(ModelNode A_0)
	{
		this.owner = A_0;
	}

	[SpecialName]
	public IValueHolder __n5feceb66ffc86f38d952786c(int A_0)
	{
		return (IValueHolder)this.InnerList[A_0];
	}

	internal ModelNode GetHost(int A_0)
	{
		return (ModelNode)this.InnerList[A_0];
	}

	public IValueHolder __n5feceb66ffc86f38d952786c(object A_0)
	{
		ModelNode node = new ModelNode(this.owner, A_0);
		this.InnerList.Add(node);
		return node;
	}

	public void __n5feceb66ffc86f38d952786c(params object[] A_0)
	{
		for (int num = 0; num < A_0.Length; num++)
		{
			this.__n5feceb66ffc86f38d952786c(A_0[num]);
		}
	}
}
