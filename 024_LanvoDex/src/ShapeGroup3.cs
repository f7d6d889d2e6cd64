/*
 * Builds a layout that starts with a white, page-sized rectangle and then adds each child's built
 * tree in the order AddChild received them. After the children are built, it calls Restore twice
 * on the current transform.
 */
using System.Collections;
using System.Drawing;

internal class ShapeGroup3 : PdfDocument2
{
	private GraphicElement context;

	private readonly ArrayList children = new ArrayList();

	public override TreeNode Build(RenderContext2 renderContext)
	{
		LayoutElement2 layout = new LayoutElement2();
		AddBackground(layout, renderContext.GetPageSize());
		foreach (PdfDocument2 child in children)
		{
			layout.Add3(child.Build(renderContext));
		}
		renderContext.GetTransforms().GetCurrent().Restore();
		renderContext.GetTransforms().GetCurrent().Restore();
		return layout;
	}

	private static void AddBackground(LayoutElement2 layout, SizeF size)
	{
		// Converts the page size from points to EMU, so the rectangle covers the whole page from
		// the origin.
		LineShape shape = LineShape.FromRectangle(new RectangleF(0f, 0f, UnitConverter.PointsToEmu(size.Width), UnitConverter.PointsToEmu(size.Height)));
		shape.SetFill(new ChildInfo(ArgbColor.White));
		layout.Add3(shape);
	}

	public override GraphicElement Context()
	{
		// Creates the graphic element on the first request and returns that same instance on every
		// later call.
		if (context == null)
		{
			context = new GraphicElement();
		}
		return context;
	}

	internal void AddChild(PdfDocument2 child)
	{
		children.Add(child);
	}
}
