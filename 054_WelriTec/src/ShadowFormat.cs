// Written from their callers (src/ShapeObject.cs Shadow/Anchor/OleData, which only make them): the views
// the shape hands out over its own drawing properties. No built file calls a member of them yet.
using WelriTec.Fields.Shape;

internal class ShadowFormat
{
	private readonly ShapeBase shape;

	internal ShadowFormat(ShapeBase shape)
	{
		this.shape = shape;
	}
}

internal class AnchorFormat
{
	private readonly ShapeBase shape;

	internal AnchorFormat(ShapeBase shape)
	{
		this.shape = shape;
	}
}

// Made only when key 1983 is set on the shape.
internal class SignatureView
{
	private readonly ShapeBase shape;

	internal SignatureView(ShapeBase shape)
	{
		this.shape = shape;
	}
}
