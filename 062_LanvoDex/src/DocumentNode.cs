/*
 * Decides, each time a visitor passes, whether this content group's children are visited, by
 * testing its layout rectangle against the visitor's Owner region. A null rectangle always visits.
 * Full containment visits once. No overlap skips the children. Partial overlap splits the node
 * into tiles, tracked by Depth (the tile count) and Index. After a final visit, or a skip, the
 * parent transform is set to null. Clone copies the parent transform and handle into the clone,
 * while Clone3 shares them.
 */
using System;

internal class DocumentNode : ContentGroup, IHandleOwner
{
	private TransformMatrix parent;

	private LayoutRectangle state;

	private NodeSettings settings;

	private PathGeometry2 handle;

	[System.Runtime.CompilerServices.SpecialName]
	public NodeSettings GetSettings()
	{
		return settings;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSettings(NodeSettings value)
	{
		settings = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LayoutRectangle GetState()
	{
		return state;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetState(LayoutRectangle value)
	{
		state = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TransformMatrix GetParent()
	{
		return parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetParent(TransformMatrix value)
	{
		parent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PathGeometry2 GetHandle()
	{
		return this.handle;
	}

	PathGeometry2 IHandleOwner.GetHandle()
	{
		return this.GetHandle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHandle(PathGeometry2 value)
	{
		this.handle = value;
	}

	public override void Accept(ElementVisitor visitor)
	{
		// With no layout rectangle there is nothing to test, so the children are always visited
		// and the parent transform is kept.
		if (this.GetState() == null)
		{
			visitor.Enter(this);
			base.Accept(visitor);
			visitor.Exit(this);
			return;
		}

		if (this.GetState().Contains(visitor.Owner))
		{
			visitor.Enter(this);
			base.Accept(visitor);
			visitor.Exit(this);
			if (TransformMatrix.NotEqual(this.GetParent(), null))
			{
				this.SetParent(null);
			}
			return;
		}

		// A node entirely outside the region skips its children, and the node itself gets no Enter
		// or Exit call.
		if (!this.GetState().Intersects(visitor.Owner))
		{
			if (TransformMatrix.NotEqual(this.GetParent(), null))
			{
				this.SetParent(null);
			}
			return;
		}

		// Depth 0 means tiling has not been worked out yet. For example, a count of 3 sets Depth 3
		// and Index 1 and adds the node to visitor.Pages, while a count of 0 or 1 is stored as a
		// single tile.
		if (this.GetState().Depth == 0)
		{
			int tileCount = this.GetState().CountTiles(visitor.Owner);
			if (tileCount <= 1)
			{
				this.GetState().Depth = 1;
				this.GetState().Index = 1;
			}
			else
			{
				this.GetState().Depth = tileCount;
				this.GetState().Index = 1;
				visitor.Pages.Add(this);
			}
		}

		visitor.Enter(this);
		base.Accept(visitor);
		visitor.Exit(this);
		// While tiles remain, the parent transform is kept. With Depth 3 and Index 1 this returns
		// early, and Index is not advanced here.
		if (this.GetState().Depth > this.GetState().Index)
		{
			return;
		}
		if (TransformMatrix.NotEqual(this.GetParent(), null))
		{
			this.SetParent(null);
		}
	}

	/// <summary>
	/// A shallow copy whose parent transform and handle are the same objects as this node's.
	/// </summary>
	public DocumentNode Clone3()
	{
		return (DocumentNode)this.MemberwiseClone();
	}

	public override PageElement Clone()
	{
		DocumentNode documentNode = (DocumentNode)base.Clone();
		// Each non-null reference is replaced by its own Clone result, so changing the copy's
		// transform or handle does not go through this node.
		if (TransformMatrix.NotEqual(this.GetParent(), null))
		{
			documentNode.SetParent(this.GetParent().Clone());
		}
		if (this.GetHandle() != null)
		{
			documentNode.SetHandle((PathGeometry2)this.GetHandle().Clone());
		}
		return documentNode;
	}
}
