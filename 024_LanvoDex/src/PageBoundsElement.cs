/*
 * Turns the owner host's page area into an element. It attaches itself to the host, reports the
 * host's live bounds and origin, hides itself from visibility checks, and draws those bounds as an
 * Outline-filled rectangle after the base group's content.
 */
using System.Drawing;

internal partial class PageBoundsElement
	: ElementGroup
{
	internal PageBoundsElement(ElementHost layerStream)
	{
		this.owner = layerStream;
		owner.Attach(this);
		this.bounds = owner.GetBounds();
	}

	internal override void Draw(Canvas canvas)
	{
		base.Draw(canvas);
		RectangleElement rectangle = RectangleElement.FromRectangle(Bounds);
		rectangle.SetFill(new SolidFill(Argb.Outline));
		canvas.AddElement(rectangle);
	}

	internal ElementHost Owner
	{
		get
		{
			return owner;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return owner.GetBounds();
		}
	}

	internal override PointF Origin
	{
		get
		{
			return owner.GetBounds().Location;
		}
		set
		{
		}
	}

	internal override bool IsVisible
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Frame holds the bounds captured in the constructor, not the live Bounds.
	/// </summary>
	internal RectangleF Frame
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}
}
