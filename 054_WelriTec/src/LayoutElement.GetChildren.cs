// Names the layouters give the laid-out element's owner, children and bounds (each forwards to the method LayoutBlock.cs declares; LayoutElement is LayoutBlock).
internal partial class LayoutBlock
{
	internal ChildItemList GetChildren()
	{
		return Children();
	}

	internal ChildItemList cvr()
	{
		return Children();
	}

	internal System.Drawing.RectangleF GetBounds()
	{
		return Bounds();
	}

	internal System.Drawing.RectangleF sli()
	{
		return Bounds();
	}

	internal System.Drawing.RectangleF cwu()
	{
		return Bounds();
	}

	internal LayoutElement2 GetOwner()
	{
		return Owner();
	}

	internal LayoutElement2 GetEntity()
	{
		return Owner();
	}

	internal LayoutElement2 GetWidget()
	{
		return Owner();
	}

	internal LayoutElement2 GetSource()
	{
		return Owner();
	}

	internal LayoutElement2 skh()
	{
		return Owner();
	}

	internal LayoutElement2 cwv()
	{
		return Owner();
	}
}
