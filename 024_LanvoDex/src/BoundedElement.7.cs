/*
 * Keeps an element's rectangle, starting empty, and draws by passing it to the painter, then
 * drawing each child, then making the painter's closing call.
 */
using System.Drawing;
using LanvoDex;

internal partial class BoundedElement : Element
{
	internal RectangleF Bounds
	{
		get
		{
			return pkg;
		}
		set
		{
			pkg = value;
		}
	}

	internal BoundedElement(Parent parent)
		: base(parent)
	{
		pkg = RectangleF.Empty;
	}

	internal override void Draw(Painter painter)
	{
		painter.__n5feceb66ffc86f38d952786c(hra(), Bounds);
		foreach (Element child in this)
		{
			child.__n5feceb66ffc86f38d952786c(painter);
		}
		painter.__ne7f6c011776e8db7cd330b54();
	}
}
