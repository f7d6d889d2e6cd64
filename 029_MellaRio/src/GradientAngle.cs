/// <summary>
/// Six levels from 0 to 5; default(GradientAngle) is Level0.
/// </summary>
internal enum GradientAngle
{
	Level0=0x0,
	Level1=0x1,
	Level2=0x2,
	Level3=0x3,
	Level4=0x4,
	Level5=0x5,
	// the callers' numbered names alias the placeholders of the same number
	Value0 = Level0,
	Value1 = Level1,
	Value2 = Level2,
	Value3 = Level3,
	Value4 = Level4,
	Value5 = Level5,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	BottomLeft = 6,
	BottomRight = 7,
	Center = 8,
	TopLeft = 9,
	TopRight = 10
}
