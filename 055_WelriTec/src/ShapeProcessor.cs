/// <summary>
/// Walks the shapes of a border set, taking each shape's children from ShapeChildren.Collect with
/// the owner's format, or with null when the shape has no owner.
/// </summary>
internal class ShapeProcessor : ShapeWalker
{
	internal static void ApplyTo(BorderSet borders)
	{
		ShapeProcessor processor = new ShapeProcessor();
		processor.Accept(borders);
	}

	protected override Shape2[] GetChildren(Shape2 shape)
	{
		Shape2 current = shape;
		ShapeFormat format;
		if (shape.Owner() == null)
		{
			format = null;
		}
		else
		{
			format = shape.Owner().Format();
		}
		return ShapeChildren.Collect(current, format);
	}
}
