internal partial class RgbColor2 : ItemGroup
{
	public ColorComponentValue GetRed()
	{
		return this.aboz;
	}

	public void SetRed(ColorComponentValue value)
	{
		this.aboz = value;
	}

	public ColorComponentValue GetGreen()
	{
		return this.aboy;
	}

	public void SetGreen(ColorComponentValue value)
	{
		this.aboy = value;
	}

	public ColorComponentValue GetBlue()
	{
		return this.abox;
	}

	public void SetBlue(ColorComponentValue value)
	{
		this.abox = value;
	}

	protected override ArgbColor ComputeInitial(IThemeResolver resolver)
	{
		// Each component Value is multiplied by 255 and rounded, so 1.0 gives 255 and 0.2 gives
		// 51; no alpha argument is passed to ArgbColor here.
		int red = MathUtil.RoundToInt(this.GetRed().Value * 255.0);
		int green = MathUtil.RoundToInt(this.GetGreen().Value * 255.0);
		int blue = MathUtil.RoundToInt(this.GetBlue().Value * 255.0);
		return new ArgbColor(red, green, blue);
	}

	public override IColorScheme Clone()
	{
		// The clone receives the same ColorComponentValue objects as the source rather than new
		// ones, and CopyItemsTo is then run with the new instance.
		RgbColor2 rgbColor = new RgbColor2();
		rgbColor.SetRed(this.GetRed());
		rgbColor.SetGreen(this.GetGreen());
		rgbColor.SetBlue(this.GetBlue());
		this.CopyItemsTo(rgbColor);
		return rgbColor;
	}

	/// <summary>
	/// Red is held in aboz, green in aboy and blue in abox.
	/// </summary>
	private ColorComponentValue aboz, aboy, abox;

	/// <summary>
	/// All three components start at 0.0, so ComputeInitial can read Value without a null check.
	/// </summary>
	public RgbColor2()
	{
		this.abox = new ColorComponentValue(0.0);
		this.aboy = new ColorComponentValue(0.0);
		this.aboz = new ColorComponentValue(0.0);
	}
}
