internal partial class NumericValue : NumericBase
{
	public NumericValue(int value)
	{
		pyd = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	protected int Value()
	{
		return pyd;
	}
	protected internal override double __n5feceb66ffc86f38d952786c(RenderContext2 context)
	{
		return pyd;
	}
	public override string __n5feceb66ffc86f38d952786c()
	{
		return Value().ToString();
	}
}
