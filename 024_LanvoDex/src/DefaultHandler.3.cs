/// <summary>
/// Resolves and evaluates by asking the target for its resolver, making a copy of it and delegating
/// to that copy, and returns Outcome.Empty or ElementLayout.Empty when the copy is null; Apply
/// ignores its value and CreateCopy returns a new instance.
/// </summary>
internal class DefaultHandler : Resolver, IResolvable
{
	public override Outcome Resolve(ResolveTarget target)
	{
		Resolver resolver = target.GetResolver().CreateCopy();
		if (resolver == null)
		{
			return Outcome.Empty();
		}
		return resolver.Resolve(target);
	}

	public override void Apply(CloneableValue value)
	{
	}

	public override Resolver CreateCopy()
	{
		return new DefaultHandler();
	}

	public override ElementLayout Evaluate(ResolveTarget target)
	{
		Resolver resolver = target.GetResolver().CreateCopy();
		if (resolver == null)
		{
			return ElementLayout.Empty;
		}
		return resolver.Evaluate(target);
	}

	public DefaultHandler()
	{
	}
}
