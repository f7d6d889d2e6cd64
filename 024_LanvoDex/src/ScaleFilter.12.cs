/// <summary>
/// Multiplies a measure's magnitude by the filter parameter's value and returns a new measure in
/// the input's unit.
/// </summary>
internal class ScaleFilter : FilterBase {
	public override Measure Apply(Measure input) {
		Accumulator result = new Accumulator(input);
		// For example, magnitude 3 with parameter value 2 becomes 6.
		result.SetMagnitude(result.GetMagnitude() * GetParameter().GetValue());
		return new Measure(input.GetUnit(), result.GetComponents());
	}

	protected override FilterBase Create() {
		return new ScaleFilter();
	}
}
