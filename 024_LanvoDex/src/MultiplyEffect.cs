/// <summary>
/// Scales the ColorWorker component of the input color by the parameter value and keeps the input's
/// alpha in the new color.
/// </summary>
internal class MultiplyEffect: ColorEffect
{
	public override ColorValue Apply(ColorValue A_0)
	{
		ColorWorker worker = new ColorWorker(A_0);
		worker.SetComponent(worker.GetComponent() * GetParameter().GetValue());
		return new ColorValue(A_0.GetAlpha(), worker.GetColor());
	}

	protected override ColorEffect CreateInstance()
	{
		return new MultiplyEffect();
	}
}
