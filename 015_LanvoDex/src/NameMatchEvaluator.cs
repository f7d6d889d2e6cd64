/// <summary>
/// Evaluates to the value of the first item whose name exactly equals the upper-cased text, or NaN
/// when no item matches.
/// </summary>
internal class NameMatchEvaluator : ValueExpression
{
	private string name;

	public NameMatchEvaluator(string text)
	{
		name = text.ToUpper();
	}

	protected internal override double Evaluate(ItemCollection5 items)
	{
		foreach (NamedNumber current in items.Items)
		{
			if (current.Name.Equals(name))
			{
				return current.Value;
			}
		}

		return double.NaN;
	}

	public override string ToString()
	{
		return name;
	}
}
