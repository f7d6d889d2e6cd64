// Names the layouters give the laid-out element's owner, children and bounds (each forwards to the method LayoutElement.cs declares).
internal partial class LayoutElement
{
	internal ElementList GetChildren()
	{
		return Children();
	}

	internal ElementList cvr()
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

	internal IRenderSurface GetOwner()
	{
		return Owner();
	}

	internal IRenderSurface GetEntity()
	{
		return Owner();
	}

	internal IRenderSurface GetWidget()
	{
		return Owner();
	}

	internal IRenderSurface GetSource()
	{
		return Owner();
	}

	internal IRenderSurface skh()
	{
		return Owner();
	}

	internal IRenderSurface cwv()
	{
		return Owner();
	}
}
