internal partial class RgbColor : ColorBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public ColorComponent get_Red()
	{
		return this.red;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Red(ColorComponent A_0)
	{
		this.red = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ColorComponent get_Green()
	{
		return this.green;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Green(ColorComponent A_0)
	{
		this.green = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ColorComponent get_Blue()
	{
		return this.blue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Blue(ColorComponent A_0)
	{
		this.blue = A_0;
	}

	protected override ArgbColor ToColor(ColorContext A_0)
	{
		// Each component's value is multiplied by 255 and rounded, so 0.2 becomes 51 and 1.0
		// becomes 255; nothing here clamps the result.
		int red = MathHelper.Round(this.get_Red().get_Value() * 255d);
		int green = MathHelper.Round(this.get_Green().get_Value() * 255d);
		int blue = MathHelper.Round(this.get_Blue().get_Value() * 255d);
		return new ArgbColor(red, green, blue);
	}

	public override Color Clone()
	{
		// Copies the three component values, then CopyTo carries over the state held by the base
		// class.
		RgbColor copy = new RgbColor();
		copy.set_Red(this.get_Red());
		copy.set_Green(this.get_Green());
		copy.set_Blue(this.get_Blue());
		this.CopyTo(copy);
		return copy;
	}

	public RgbColor()
	{
		// All components start at 0, so a new RgbColor converts to red, green and blue of 0.
		this.blue = new ColorComponent(0d);
		this.green = new ColorComponent(0d);
		this.red = new ColorComponent(0d);
	}
}
