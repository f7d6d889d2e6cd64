/// <summary>
/// Divides the first child's value by the second's, both evaluated against the same collection.
/// </summary>
internal class ScaleRatio : CompositeLayout {
	public ScaleRatio(FontMetric A_0, FontMetric A_1) : base(A_0, A_1) {
	}

	protected internal override double Evaluate(ElementCollection2 A_0) {
		// Double division means a zero divisor yields infinity or NaN rather than throwing.
		return GetFirst().Evaluate(A_0) / GetSecond().Evaluate(A_0);
	}

	public override string Describe() {
		return GetFirst() + "" + GetSecond();
	}
}
