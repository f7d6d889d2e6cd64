/// <summary>
/// Mode0 is 0, so it is the value of an uninitialized field.
/// </summary>
internal enum Alignment3
{
	Mode0 = 0x0,
	Mode1 = 0x1,
	Mode2 = 0x2,
	// the callers' numbered names alias the placeholders of the same number
	Value0 = Mode0,
	Value1 = Mode1,
	Value2 = Mode2,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Center = 3,
	Far = 4,
	Left = 5,
	Medium = 6,
	Near = 7,
	Short = 8
}
