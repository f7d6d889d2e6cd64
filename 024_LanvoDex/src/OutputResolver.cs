/// <summary>
/// Holds one CloneableValue as its output and resolves by delegating to it with a null second
/// argument, or yields ElementLayout.Empty when none is set; CreateOutput builds a new resolver
/// holding the output's own CreateOutput result plus the base state, and Attach replaces the
/// output.
/// </summary>
internal class OutputResolver : ValueResolverBase, IResolvable
{
	private CloneableValue output;

	public CloneableValue GetOutput()
	{
		return output;
	}

	public void SetOutput(CloneableValue value)
	{
		output = value;
	}

	protected override ElementLayout ResolveValue(EvaluationContext context)
	{
		if (GetOutput() != null)
		{
			return GetOutput().ResolveValue(context, null);
		}
		return ElementLayout.Empty;
	}

	public override CloneableValue CreateOutput()
	{
		OutputResolver copy = new OutputResolver();
		if (GetOutput() != null)
		{
			copy.SetOutput(GetOutput().CreateOutput());
		}
		base.CopyStateTo(copy);
		return copy;
	}

	public override void Attach(CloneableValue value)
	{
		SetOutput(value);
	}

	public OutputResolver()
	{
	}
}
