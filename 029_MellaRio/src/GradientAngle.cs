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
}
