/// <summary>
/// Matches a box whose outer width is less than or equal to the condition's length value.
/// </summary>
internal class MinOuterWidthCondition : OuterValueCondition
{
	public MinOuterWidthCondition(CssTerm name, CssTerm value)
		: base(name, value)
	{
	}

	public override bool IsMatch(ICssBox box)
	{
		return GetLength().GetValue() >= box.GetOuterSize().Width;
	}
}
