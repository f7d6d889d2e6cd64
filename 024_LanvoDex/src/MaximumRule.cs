/// <summary>
/// Checks a subject's wld().wlk() value against sve() as an upper limit.
/// </summary>
internal class MaximumRule : BoundRule, IValidationRule

{

	public MaximumRule(ValueDescriptor target, ValueDescriptor bound) : base(target, bound)

	{

		if (sve() < 0)

		{

			throw new RuleException(bound);

		}

	}

	

	public override bool __n5feceb66ffc86f38d952786c(Subject subject)

	{

		// Inclusive: a value equal to sve() passes.
		return subject.wld().wlk() <= sve();

	}

}
