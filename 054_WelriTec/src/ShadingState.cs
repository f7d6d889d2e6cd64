/// <summary>
/// Holds flags, a color index, a symbol and an image name; Reset clears these and sets colorIndex
/// to NoColorIndex (-1), while CreateDefault sets isDefault and colorIndex 0.
/// </summary>
internal class ShadingState
{
	internal ShadingState()
	{
		this.Reset();
	}

	internal void Reset()
	{
		this.isDefault = false;
		this.hasFill = false;
		this.hasPattern = false;
		this.isCustom = false;
		this.colorIndex = -1;
		this.symbol = '\0';
		this.imageName = null;
	}

	internal static ShadingState CreateDefault()
	{
		return new ShadingState
		{
			isDefault = true,
			colorIndex = 0
		};
	}

	internal const int NoColorIndex = -1;

	internal bool isDefault;

	internal bool hasFill;

	internal bool hasPattern;

	internal bool isCustom;

	internal int colorIndex;

	internal char symbol;

	internal string imageName;
}
