/// <summary>
/// ComputeBounds adds a value taken from this instance to the helper's value and returns a new sprṹ
/// built from that sum; CreateClone returns a fresh instance, since the class has no fields.
/// </summary>
internal class ComputedMeasure : sprṴ
{
	public override sprṹ ComputeBounds(sprṹ value)
	{
		MeasureHelper helper = new MeasureHelper(value);
		helper.ᜁ(helper.ᜀ() + this.ᜂ().ᜀ());
		return new sprṹ(value.ᜁ(), helper.ᜁ());
	}

	protected override sprṴ CreateClone()
	{
		return new ComputedMeasure();
	}
}
