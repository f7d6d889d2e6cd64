/// <summary>
/// Matches a box whose width is less than or equal to the condition's length value.
/// </summary>
internal class MinWidthCondition : WidthEqualCondition
{
	public MinWidthCondition(CssTerm name, CssTerm value)
		: base(name, value)
	{
	}

	public override bool IsMatch(ICssBox box)
	{
		return GetLength().GetValue() >= box.GetSize().Width;
	}
}
