/// <summary>
/// Inverts a color by subtracting three of its four components from 255, and clones itself as a new
/// instance.
/// </summary>
internal class InvertColorFilter : CssNodeBase, IClonableNode
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		// The aavi value passes through unchanged; for example, 200 from aavj becomes 55.
		return new ArgbColor(color.aavi(), 255 - color.aavj(), 255 - color.aavk(), 255 - color.aavl());
	}

	public override IClonableNode __n4e07408562bedb8b60ce05c1()
	{
		// The class holds no fields, so a new instance is a complete copy.
		return new InvertColorFilter();
	}
}
