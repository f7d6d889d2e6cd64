#pragma warning disable
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// The default member lets the collection be indexed through GetItem.
/// </summary>
internal partial class ShapeCollection2 : CollectionBase
{
	private object owner;

	internal ShapeCollection2(object parent)
	{
		owner = parent;
	}

	[SpecialName]
	public ShapeNode GetItem(int index)
	{
		return (ShapeNode)InnerList[index];
	}

	/// <summary>
	/// Returns the index where the node was stored.
	/// </summary>
	public int Add(ShapeNode node)
	{
		return InnerList.Add(node);
	}

	public ShapeNode AddNew(ShapeData data)
	{
		var node = new ShapeNode(this, data);
		InnerList.Add(node);
		return node;
	}

#if MELLARIO_SHAPENODE_DRAW // draws through ShapeNode.Draw (see ShapeNode.cs); no file calls ApplyToAll.
	/// <summary>
	/// Renders every node in list order with the flag false.
	/// </summary>
	public void ApplyToAll(Canvas context)
	{
		var enumerator = InnerList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				var obj = (ShapeNode)enumerator.Current;
				obj.Draw(context, false);
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				(enumerator as IDisposable).Dispose();
			}
		}
	}
#endif
}
