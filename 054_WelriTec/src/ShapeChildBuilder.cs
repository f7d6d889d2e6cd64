/// <summary>
/// Visitor that, once CreateFor attaches it to a RenderContext, builds a rendered path's children
/// with LineEndRenderer.Create, passing the path's ChildPathBuilder when the path's source object
/// exists and null otherwise.
/// </summary>
internal class ShapeChildBuilder : StackedSplitVisitor
{
	// Methods
	internal static void CreateFor(RenderContext context)
	{
		ShapeChildBuilder builder = new ShapeChildBuilder();
		builder.AttachTo(context);
	}

	protected override GraphicsPath2[] BuildChildren(GraphicsPath2 renderedPath)
	{
		ChildPathBuilder childBuilder;
		if (renderedPath.__n1253e9373e781b7500266caa() == null)
		{
			childBuilder = null;
		}
		else
		{
			childBuilder = renderedPath.__n1253e9373e781b7500266caa().__nf5ca38f748a1d6eaf726b8a4();
		}
		return LineEndRenderer.Create(renderedPath, childBuilder);
	}

	public ShapeChildBuilder()
	{
	}
}
