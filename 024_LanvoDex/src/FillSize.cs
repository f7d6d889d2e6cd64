/// <summary>
/// Keeps one scale size, which starts at 0, on top of an effect processor built from a parent
/// context.
/// </summary>
internal class FillSize : EffectProcessorBase {
	private ScaleValue size = new ScaleValue(0.0);

	public FillSize(ParentContext A_0)
		: base(A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ScaleValue GetSize()
	{
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSize(ScaleValue A_0)
	{
		size = A_0;
	}
}
