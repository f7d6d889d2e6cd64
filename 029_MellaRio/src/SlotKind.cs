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
	Error = Value0,
	// The other formula-kind names: no code table numbers them (the kinds are kept in memory only, never written),
	// so each has its own number from 1000 up.
	Text = 1000,
	Number = 1001,
	Boolean = 1002,
	Area = 1003,
	Array = 1004,
	Function = 1005,
	Name = 1006,
	Reference = 1007,
	Extended = 1008,
	Composite = 1009,
	Binary = 1010,
	Range = 1011,
	Area3D = 1012,
	Region = 1013,
	Default = 1014,
	Column = 1015,
	CellRange = 1016,
	// Names the twins give to the same kind: the operator node's kind is the one IndexedReference/DefinedNameReference
	// read as Binary (casting to OperatorNode/Node); the area reference's kind (AreaReferenceToken, AreaPtg2) the one
	// they read as Area; FormulaParser6 reads DefinedNameReference's kind as DefinedName (twin FormulaDecoder2.5: Name);
	// Cell.ParseFormula reads ArrayConstant's kind (Function) as tkExtern.
	Operator = Binary,
	apfl = Area,
	DefinedName = Name,
	tkExtern = Function
}
