/// <summary>
/// Formats a counter index from the rule's symbol list when the index falls in its range, and
/// otherwise delegates to the rule's ResolveAction.
/// </summary>
internal class ConcatenatedList : CounterStyle3
{
	public ConcatenatedList(CounterStyle2 rule) : base(rule)
	{
	}

	public override string Format(int index)
	{
		// With StartValue 1 and three symbols, indices 1 to 3 map to Symbols[0] to Symbols[2]; 0
		// or 4 go to ResolveAction.
		if (index >= this.GetRule().StartValue && index < this.GetRule().Symbols.Count + this.GetRule().StartValue)
		{
			return this.GetRule().Symbols[index - this.GetRule().StartValue];
		}
		return this.GetRule().ResolveAction.Format(index);
	}
}
