/// <summary>
/// Transforms a ColorValue2 by running it through an Accumulator2, and can produce fresh copies of
/// itself.
/// </summary>
internal class ClonableStage : ColorBase {
	public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 A_0)
	{
		Accumulator2 accumulator = new Accumulator2(A_0);
		accumulator.aiyf(this.ild().aifa());
		// The result keeps the input's aaoa() value but takes the accumulator's output in place of
		// the rest.
		return new ColorValue2(A_0.aaoa(), accumulator.aiyf());
	}

	protected override ColorBase __n4e07408562bedb8b60ce05c1()
	{
		// The class declares no fields, so a new instance is a complete copy.
		return new ClonableStage();
	}
}
