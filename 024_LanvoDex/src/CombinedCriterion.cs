/// <summary>
/// Matches a property context only when both checks pass, and describes itself by joining the two
/// parts' texts.
/// </summary>
internal class CombinedCriterion : CriterionBase
{
	public CombinedCriterion(ValueHelper left, ValueHelper right) : base(left, right)
	{
	}

	internal override bool Matches(PropertyContext context)
	{
		// Non-short-circuit & runs the second check even when the first fails.
		return twp().jib(context) & two().jib(context);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Describe()
	{
		// Joined with no separator.
		return twp().ToString() + two().ToString();
	}
}
