/*
 * Forms a chain of graphics states. Save clones the node, links the clone as this node's child and
 * points the clone's parent back to this node. Restore follows that parent link back. Change
 * handlers are combined into one delegate without locks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

internal abstract class LayerNode : IGraphicsState
{
	private IGraphicsState child;

	private IGraphicsState parent;

	private readonly LanvoDex.General.Render.ViewLayer.LayerType layerType;

	private ChangeHandler changed;

	public abstract object Clone();

	public abstract void Dispose();

	protected LayerNode(LanvoDex.General.Render.ViewLayer.LayerType type)
	{
		child = null;
		parent = null;
		layerType = type;
	}

	[SpecialName]
	public IGraphicsState GetChildLink()
	{
		return child;
	}

	[SpecialName]
	public IGraphicsState GetParentLink()
	{
		return parent;
	}

	[SpecialName]
	protected LanvoDex.General.Render.ViewLayer.LayerType GetLayerType()
	{
		return layerType;
	}

	[SpecialName]
	public bool IsClipped()
	{
		return child != null;
	}

	[SpecialName]
	public bool IsVisible()
	{
		return parent != null;
	}

	/// <summary>
	/// Each call replaces the previous child link, so a node keeps only its latest clone. Clone
	/// must return a LayerNode, or the casts throw.
	/// </summary>
	public IGraphicsState Save()
	{
		child = (LayerNode)Clone();
		((LayerNode)child).parent = this;
		return GetChildLink();
	}

	public IGraphicsState Restore()
	{
		// On a node that no Save created, the parent link is null.
		return GetParentLink();
	}

	[SpecialName]
	public void AddChanged(ChangeHandler handler)
	{
		// Compare-and-swap loop: if another thread changed the delegate in the meantime, it
		// retries with the fresh value so no update is lost.
		ChangeHandler current = changed;
		ChangeHandler comparand;
		do
		{
			comparand = current;
			ChangeHandler combined = (ChangeHandler)Delegate.Combine(comparand, handler);
			current = Interlocked.CompareExchange(ref changed, combined, comparand);
		}
		while (current != comparand);
	}

	[SpecialName]
	public void RemoveChanged(ChangeHandler handler)
	{
		ChangeHandler current = changed;
		ChangeHandler comparand;
		do
		{
			comparand = current;
			ChangeHandler removed = (ChangeHandler)Delegate.Remove(comparand, handler);
			current = Interlocked.CompareExchange(ref changed, removed, comparand);
		}
		while (current != comparand);
	}
}
