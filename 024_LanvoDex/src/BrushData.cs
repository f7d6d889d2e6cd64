/*
 * Holds a color name and resolves it to a graphics state. An empty name gives the empty state; any
 * other name is parsed as RGB and forced fully opaque. Clone copies the name, then lets CopyTo
 * copy the base state.
 */
using System.Runtime.CompilerServices;

internal partial class BrushData : ColorTransformBase
{
	[SpecialName]
	public string GetColorName()
	{
		// A null name becomes empty here, so Resolve can test Length without a null check.
		if (colorName == null)
		{
			colorName = string.Empty;
		}
		return colorName;
	}

	[SpecialName]
	public void SetColorName(string value)
	{
		colorName = value;
	}

	protected override GraphicsState Resolve(ResolveContext context)
	{
		if (GetColorName().Length == 0)
		{
			return GraphicsState.Empty;
		}
		return ParseColor(GetColorName());
	}

	public override BrushState Clone()
	{
		BrushData brushData = new BrushData();
		brushData.SetColorName(GetColorName());
		CopyTo(brushData);
		return brushData;
	}

	internal static GraphicsState ParseColor(string name)
	{
		// OR-ing with 0xFF000000 sets the alpha byte to 255, whatever the parser returns there.
		int argb = ColorParser.ParseRgb(name) | -16777216;
		return new GraphicsState(argb);
	}

	public BrushData()
	{
	}

	public BrushData(string name)
	{
		SetColorName(name);
	}
}
