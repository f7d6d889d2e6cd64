/// <summary>
/// Overwrites the ColorWorker value with the parameter value and returns a new color that keeps the
/// input's alpha.
/// </summary>
internal class SetComponentEffect: ColorEffect
{
	public override ColorValue Apply(ColorValue A_0)
	{
		ColorWorker worker = new ColorWorker(A_0);
		worker.SetValue(GetParameter().GetValue());
		return new ColorValue(A_0.GetAlpha(), worker.GetColor());
	}

	protected override ColorEffect CreateInstance()
	{
		return new SetComponentEffect();
	}
}
