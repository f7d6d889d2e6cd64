/*
 * Wraps a ShapeModel as a renderable element whose view is a solid fill of the colour that the
 * model resolves from the request.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;

internal class ShapeElement : ElementBase, IShapeSource
{
	public ShapeElement()
	{
	}

	public ShapeElement(ShapeModel content)
	{
		this.content = content;
	}

	public ShapeModel Content
	{
		get
		{
			// Content is created lazily as an spr᳷ on first read, so a ShapeElement built with no
			// model never returns null.
			if (this.content == null)
			{
				this.content = new spr᳷();
			}
			return this.content;
		}
		set
		{
			this.content = value;
		}
	}

	public override sprᩏ BuildView(RenderRequest request)
	{
		ColorConverter result = this.Resolve(request);
		return new ISolidFill(result);
	}

	public override void Attach(ShapeModel model)
	{
		this.Content.__ne22aa5195d3e052c35b9387e(model);
	}

	public override ElementBase Clone()
	{
		ShapeElement copy = new ShapeElement();
		// Only Content is carried over to the clone, through the model's own copy method.
		copy.Content = this.Content.__nb90eea43b1018d208bd0d121();
		return copy;
	}

	public override ColorConverter Resolve(RenderRequest request)
	{
		return this.Content.ᜀ(request.ᜈ(), request.ᜇ());
	}

	private ShapeModel content = null;
}
