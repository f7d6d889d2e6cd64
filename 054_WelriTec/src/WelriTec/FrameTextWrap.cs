namespace WelriTec
{
	/// <summary>
	/// How text wraps around a text frame (w:framePr wrap); the binary readers take the number from the frame's
	/// wrap property (0 auto, 1 not beside, 2 around, 3 none, 4 tight, 5 through).
	/// </summary>
	public enum FrameTextWrap
	{
		Auto = 0,
		NotBeside = 1,
		Around = 2,
		None = 3,
		Tight = 4,
		Through = 5
	}
}
