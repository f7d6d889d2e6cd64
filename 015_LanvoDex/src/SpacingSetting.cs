internal class SpacingSetting : ElementBase2
{
	private ColorSpaceInfo spacing = new ColorSpaceInfo(0d);

	public SpacingSetting(ActionContext context) : base(context)
	{
	}

	/// <summary>
	/// Gets or sets the spacing.
	/// </summary>
	public ColorSpaceInfo Spacing
	{
		get
		{
			return this.spacing;
		}
		set
		{
			this.spacing = value;
		}
	}
}
