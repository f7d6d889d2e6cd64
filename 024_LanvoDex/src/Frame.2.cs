/// <summary>
/// Chart element storing a width and a height as scaled values, each readable and replaceable
/// through paired accessors.
/// </summary>
internal class Frame : ChartElementBase {
	/// <summary>
	/// Both dimensions start at a scaled value of zero, so an unset frame has no extent.
	/// </summary>
	private ScaledValue width = new ScaledValue(0.0);

	private ScaledValue height = new ScaledValue(0.0);

	public Frame(ChartHost host) : base(host)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ScaledValue Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Width(ScaledValue value)
	{
		width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ScaledValue Height()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Height(ScaledValue value)
	{
		height = value;
	}
}
