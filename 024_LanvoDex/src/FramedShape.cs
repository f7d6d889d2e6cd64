/*
 * Wraps an owner, passing itself to the owner on construction, and renders a filled path built
 * from the owner's current rectangle.
 */
using System.Drawing;

internal class FramedShape : sprᬺ
{
	private sprỷ owner;

	private RectangleF frame;

	internal FramedShape(sprỷ A_0)
	{
		this.owner = A_0;
		this.owner.ᜀ(this);
		// Snapshot taken once here; only SetFrame changes it afterward, whereas Bounds queries the
		// owner on every call.
		this.frame = this.owner.ᜅ();
	}

	internal override void Render(sprᰭ A_0)
	{
		base.Render(A_0);
		Path path = Path.ᜂ(this.Bounds());
		path.ᜀ(new Fill(sprḉ.ដ));
		A_0.ᜁ(path);
	}

	internal sprỷ Owner()
	{
		return this.owner;
	}

	internal override RectangleF Bounds()
	{
		return this.owner.ᜅ();
	}

	internal override PointF GetLocation()
	{
		return this.owner.ᜅ().Location;
	}

	internal override void SetLocation(PointF A_0)
	{
	}

	internal override bool IsSelected()
	{
		return false;
	}

	internal RectangleF GetFrame()
	{
		return this.frame;
	}

	internal void SetFrame(RectangleF A_0)
	{
		this.frame = A_0;
	}
}
