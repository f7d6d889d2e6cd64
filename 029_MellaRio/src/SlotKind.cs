/// <summary>
/// Values run from 0 to 15 in declaration order. A default-initialised field holds Value0, so
/// inserting a member above it renumbers the members after it.
/// </summary>
internal enum SlotKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	Value9,
	Value10,
	Value11,
	Value12,
	Value13,
	Value14,
	Value15,
	// The formula value kinds under the names the formula engine gives them, where the code numbers them: kind 0
	// is the error (FormulaHelpers' vector and table readers test a range for kind 0 and return its first cell as
	// the ErrorToken; the twin FormulaEvaluator5.2 readers do the same with an ErrorPtg).
	Error = Value0
}
