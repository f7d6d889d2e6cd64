// Written from its callers: ShapeLayout.2 BuildFillTransformCore (twins ShapeTransformer.2,
// ImageFillMapper, FillBrushFactory, GradientBrushBuilder, ShapeRenderer.3 read the same two members): whether the fill
// turns with the shape, and the box a rectangle covers once turned by the shape's rotation.
using System;
using System.Drawing;

internal partial class ShapeObject
{
	/// <summary>
	/// fillShape, bit 4 of the fill flags (AttributeFlagMap, [MS-ODRAW] Fill Style Boolean Properties; ShapePropertyWriter.3
	/// writes key 0x1BD as fillShape; default true in ShapeAttributes): the fill rotates with the shape.
	/// </summary>
	internal bool IsTextureRotated
	{
		get { return (bool)GetShapeAttr(445); }
	}

	/// <summary>
	/// The axis-aligned box of the rectangle turned about its centre by the shape's rotation (the twins' GetRotatedBounds of
	/// a rectangle and an angle, GradientBrushBuilder passing the shape's Rotation).
	/// </summary>
	internal RectangleF GetRotatedBounds(RectangleF bounds)
	{
		float angle = Rotation;
		if (bounds.IsEmpty)
		{
			return default(RectangleF);
		}
		if (angle % 360f == 0f)
		{
			return bounds;
		}
		double radians = angle * Math.PI / 180.0;
		double cos = Math.Abs(Math.Cos(radians));
		double sin = Math.Abs(Math.Sin(radians));
		float width = (float)(bounds.Width * cos + bounds.Height * sin);
		float height = (float)(bounds.Width * sin + bounds.Height * cos);
		float centerX = bounds.X + bounds.Width / 2f;
		float centerY = bounds.Y + bounds.Height / 2f;
		return new RectangleF(centerX - width / 2f, centerY - height / 2f, width, height);
	}
}
