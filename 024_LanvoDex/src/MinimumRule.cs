/// <summary>
/// Checks a subject's wld().wlk() value against sve() as a lower limit.
/// </summary>
internal class MinimumRule : BoundRule, IValidationRule

{

	public MinimumRule(ValueDescriptor target, ValueDescriptor bound) : base(target, bound)

	{

		if (sve() < 0)

		{

			throw new RuleException(bound);

		}

	}

	

	public override bool __n5feceb66ffc86f38d952786c(Subject subject)

	{

		// Inclusive: with sve() 3, a value of 3 passes.
		return subject.wld().wlk() >= sve();

	}

}
