class ChildCountCondition
	: ChildCountBase, ICondition
{
	#region Construction

	/// <summary>
	/// Initializes a new instance of the ChildCountCondition class.
	/// </summary>
	/// <param name="constraints">The constraints to use.</param>
	/// <param name="value">The value to test.</param>
	public ChildCountCondition(CssValue constraints, CssValue value)
		: base(constraints, value)
	{
		if (tvc() < 0)
		{
			throw new CssParseException(value);
		}
	}

	public ChildCountCondition(CssValue constraints)
		: base(constraints, 0)
	{
	}

	#endregion

	#region Methods

	public override bool __n5feceb66ffc86f38d952786c(LayoutContext context)
	{
		if (tvc() == 0)
		{
			return context.xtj().xts() > tvc();
		}
		return (context.xtj().xts() == tvc());
	}

	#endregion
}
