/// <summary>
/// Accumulate wraps value in a new sprṹ whose first argument adds a 255-scaled term; Create makes
/// fresh instances.
/// </summary>
internal class ScaledAccumulator : sprṴ
{
	public override sprṹ Accumulate(sprṹ value)
	{
		return new sprṹ(value.ᜁ() + spr᳷.ᜂ(255.0 * ᜂ().ᜀ()), value);
	}

	protected override sprṴ Create()
	{
		return new ScaledAccumulator();
	}
}
