/*
 * A layout element with a given width, height and dpi that stores the ElementContainer passed in
 * and returns it from Parent.
 */
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal class ContainerBlock : LayoutElement, IElement
{
	private ElementContainer container;

	/// <summary>
	/// Uses a dpi of 96.
	/// </summary>
	public ContainerBlock(int width, int height, ElementContainer container)
		: this(width, height, 96, container)
	{
	}

	public ContainerBlock(int width, int height, int dpi, ElementContainer container)
		: base(width, height, dpi)
	{
		this.container = container;
	}

	public ElementContainer Parent()
	{
		return container;
	}
}
