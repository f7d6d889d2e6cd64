/// <summary>
/// Evaluates both operands against the context and returns left minus right; Describe joins the
/// operands with "EMC" between them.
/// </summary>
internal class SubtractOperator : sprỉ
{
	public SubtractOperator(kf left, kf right) : base(left, right)
	{
	}

	protected internal override double Difference(sprἤ context)
	{
		return this.ᜁ().ᜀ(context) - this.ᜂ().ᜀ(context);
	}

	public override string Describe()
	{
		return this.ᜁ() + "EMC" + this.ᜂ();
	}
}
