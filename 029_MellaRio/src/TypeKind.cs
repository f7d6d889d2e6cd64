/// <summary>
/// Values 0 to 5, with Value0 as default.
/// </summary>
internal enum TypeKind
{
	Value0 = 0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	// the callers' numbered names alias the placeholders of the same number
	Kind0 = Value0,
	Kind1 = Value1,
	Kind3 = Value3,
	Kind4 = Value4,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Arrow = 6,
	ArrowEnd = 7,
	Body = 8,
	Boolean = 9,
	Box = 10,
	Cone = 11,
	ConeToMax = 12,
	Cylinder = 13,
	Date = 14,
	Error = 15,
	Head = 16,
	HeadEnd = 17,
	None = 18,
	Number = 19,
	Pyramid = 20,
	PyramidToMax = 21,
	Text = 22
}
