/// <summary>
/// Matches a box whose width is greater than or equal to the condition's length value.
/// </summary>
internal class MaxWidthCondition : WidthEqualCondition
{
	public MaxWidthCondition(CssTerm name, CssTerm value)
		: base(name, value)
	{
	}

	public override bool IsMatch(ICssBox box)
	{
		return GetLength().GetValue() <= box.GetSize().Width;
	}
}
