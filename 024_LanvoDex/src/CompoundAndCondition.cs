/// <summary>
/// Holds when both conditions pass; each is checked through __n785f3ec7eb32f30b90cd0fcf, and the
/// right one is tested only when the left passes. ToString joins the two with " and ".
/// </summary>
class CompoundAndCondition
	: ConditionBase, ICondition
{
	public CompoundAndCondition(ICondition left, ICondition right)
	{
		tvd = left;
		tve = right;
	}

	public override bool __n5feceb66ffc86f38d952786c(LayoutContext context)
	{
		return tvd.__n785f3ec7eb32f30b90cd0fcf(context) && tve.__n785f3ec7eb32f30b90cd0fcf(context);
	}

	public override string ToString()
	{
		return string.Concat(tvd, " and ", tve);
	}
}
