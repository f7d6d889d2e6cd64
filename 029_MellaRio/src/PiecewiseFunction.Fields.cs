// Written from their uses: the field half of the partial class PiecewiseFunction (the conditional section
// chooser, src/PiecewiseFunction.cs), held by no folder. The constructor sets the three fields from its arguments (types as
// there); the B twin TextSink.cs:4-6 (out) declares them in this order as cells, rules, fallback.
internal partial class PiecewiseFunction
{
	// The section writers, one per condition.
	private IPtgFactory[] pieces;

	// The condition of each section.
	private ComparisonCriterion[] tests;

	// The writer used when no condition matches.
	private IPtgFactory fallback;
}
