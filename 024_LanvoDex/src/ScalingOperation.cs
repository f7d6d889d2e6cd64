/// <summary>
/// Multiplies a value of the wrapped input by ᜂ().ᜀ() and returns a new sprḑ built from the result.
/// </summary>
internal class ScalingOperation : sprḋ
{
	public override sprḑ Scale(sprḑ A_0)
	{
		LongitudeWrapper longitude = new LongitudeWrapper(A_0);
		longitude.ᜀ(longitude.ᜃ() * ᜂ().ᜀ());
		return new sprḑ(A_0.ᜁ(), longitude.ᜁ());
	}

	protected override sprḋ CreateInstance()
	{
		return new ScalingOperation();
	}
}
