namespace WelriTec.Documents
{
	/// <summary>
	/// Where the text after a text-wrapping line break restarts (w:br clear); the binary readers take the number
	/// from the break's character property (0 none, 1 left, 2 right, 3 all).
	/// </summary>
	public enum LineBreakClear
	{
		None = 0,
		Left = 1,
		Right = 2,
		All = 3
	}
}
