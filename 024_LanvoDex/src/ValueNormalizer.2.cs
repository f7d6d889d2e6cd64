/// <summary>
/// Shifts a measurement's value by 0.5 and wraps results above 1 down by one, so 0.7 becomes 1.2,
/// then 0.2.
/// </summary>
internal class ValueNormalizer : NormalizerBase, INormalizer {

    public override NormalizedValue Normalize(NormalizedValue value) {
		Measurement measurement = new Measurement(value);
		double position = measurement.GetValue() + 0.5;
		// The comparison is strict, so an input of 0.5 gives exactly 1.0 rather than 0.
		if (position > 1d) {
			position--;
		}
		measurement.SetValue(position);
		return measurement.ToNormalizedValue();
	}

    /// <summary>
    /// Returns a new instance each call.
    /// </summary>
    public override INormalizer CreateNew() {
		return new ValueNormalizer();
	}

}
