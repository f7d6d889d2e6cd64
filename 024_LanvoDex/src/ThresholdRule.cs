/// <summary>
/// Checks wld().wlk() against sve(): a zero sve() requires a positive value, otherwise an exact
/// match.
/// </summary>
internal class ThresholdRule : BoundRule, IValidationRule

{

	public ThresholdRule(ValueDescriptor target, ValueDescriptor bound) : base(target, bound)

	{

		if (sve() < 0)

		{

			throw new RuleException(bound);

		}

	}


	/// <summary>
	/// A zero bound selects the positive-only check.
	/// </summary>
	public ThresholdRule(ValueDescriptor target) : base(target, 0)

	{

	}

	

	public override bool __n5feceb66ffc86f38d952786c(Subject subject)

	{

		if (sve() == 0)

		{

			return subject.wld().wlk() > sve();

		}

		// With sve() 3, a value of 4 fails.
		return subject.wld().wlk() == sve();

	}

}
