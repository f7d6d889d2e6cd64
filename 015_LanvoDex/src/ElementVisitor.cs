/// <summary>
/// Base visitor whose Visit overloads for PathGeometry2 and PngImage do nothing unless overridden.
/// </summary>
internal abstract class ElementVisitor
{
	internal virtual void Visit(PathGeometry2 element)
	{
	}

	internal virtual void Visit(PngImage element)
	{
	}
}
