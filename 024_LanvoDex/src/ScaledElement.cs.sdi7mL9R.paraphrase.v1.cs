internal partial class ScaledElement : BaseSection
{
	[System.Runtime.CompilerServices.SpecialName]
	public FixedDecimal Scale()
	{
		return asjn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScale(FixedDecimal A_0)
	{
		asjn = A_0;
	}

	/// <summary>
	/// The copy takes the current scale value, which is 1.0 unless SetScale changed it.
	/// </summary>
	public override IValueMeasurer CreateCopy()
	{
		return new ShapeCopy(asjn.Value());
	}

	public ScaledElement()
	{
		asjn = FixedDecimal.FromValue(1.0);
	}
}
