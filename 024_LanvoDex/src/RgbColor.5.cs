internal partial class RgbColor : sprṮ
{
	[System.Runtime.CompilerServices.SpecialName]
	public ComponentValue Red()
	{
		return blue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Red(ComponentValue A_0)
	{
		blue = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ComponentValue Green()
	{
		return green;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Green(ComponentValue A_0)
	{
		green = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ComponentValue Blue()
	{
		return red;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Blue(ComponentValue A_0)
	{
		red = A_0;
	}

	protected override spr᷌ Apply(RenderContext A_0)
	{
		// Each component's ᜁ() value is scaled by 255 before ColorMath.ᜂ turns it into an int, so
		// 0.5 becomes 127.5 first.
		int r = ColorMath.ᜂ(Red().ᜁ() * 255.0);
		int g = ColorMath.ᜂ(Green().ᜁ() * 255.0);
		int b = ColorMath.ᜂ(Blue().ᜁ() * 255.0);
		return new spr᷌(r, g, b);
	}

	public override ColorScheme Clone()
	{
		// Copies all three components into a new instance through the setters, then hands the copy
		// to the inherited ᜀ.
		RgbColor copy = new RgbColor();
		copy.Red(Red());
		copy.Green(Green());
		copy.Blue(Blue());
		ᜀ(copy);
		return copy;
	}

	public RgbColor()
	{
		// Every component starts at 0.0, so Apply on a fresh instance has a value to read for each
		// of the three.
		red = new ComponentValue(0.0);
		green = new ComponentValue(0.0);
		blue = new ComponentValue(0.0);
	}
}
