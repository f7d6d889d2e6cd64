/// <summary>
/// Returns a copy of the color that keeps its first component and subtracts each of the other three
/// from 255.
/// </summary>
internal class InvertTransform : ColorFilterBase, IColorFilter {
	public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 color)
	{
		return new ColorValue2(color.aaoa(), 255 - color.aaob(), 255 - color.aaoc(), 255 - color.aaod());
	}

	public override IColorFilter __n4e07408562bedb8b60ce05c1()
	{
		return new InvertTransform();
	}
}
