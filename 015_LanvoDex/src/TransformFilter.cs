/// <summary>
/// A color effect that adds the parameters' offset to a brush's level and returns a new brush of
/// the same kind with the resulting color; copies are fresh filters.
/// </summary>
class TransformFilter : ColorEffectBase
{
	public override Brush2 Apply(Brush2 brush)
	{
		ColorChannels channels = new ColorChannels(brush);
		channels.SetLevel(channels.GetLevel() + GetParameters().GetOffset());
		return new Brush2(brush.GetKind(), channels.GetColor());
	}

	protected override ColorEffectBase CreateCopy()
	{
		return new TransformFilter();
	}
}
